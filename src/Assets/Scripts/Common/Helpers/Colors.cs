/*
 * Shared named colors held as static readonly fields, so callers reuse one value instead of
 * building a Color each time.
 */
using UnityEngine;

public static class Colors
{
	public static readonly Color gameOrange = new Color(1f, 0.576f, 0.118f);
	public static readonly Color white = new Color(1f, 1f, 1f);
	public static readonly Color darkGray = new Color(0.25f, 0.25f, 0.25f);
	public static readonly Color purple = new Color(0.557f, 0.267f, 0.678f);
}
