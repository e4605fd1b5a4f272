using UnityEngine;

public class CarBalloon : MonoBehaviour
{
	[HideInInspector]
	public bool state;

	public static CarBalloon ins;

	public void Show(int count)
	{
	}

	public void Hide()
	{
	}

	public void Reset()
	{
	}
}
