/*
 * Keeps a running passenger count for the balloon: Show adds to it and shows it, Hide and Reset
 * zero it and hide the balloon, and state tells whether it is showing.
 */
using UnityEngine;

/// <summary>
/// Arabanın üstündeki balon: arabadaki yolcu sayısını gösterir.
/// </summary>
public class CarBalloon : MonoBehaviour
{
	public GameObject balloon;
	public UILabel label;
	[HideInInspector]
	public bool state;

	private int count;

	private static CarBalloon _ins;
	public static CarBalloon ins { get { if (_ins == null) { _ins = FindObjectOfType<CarBalloon>(); } return _ins; } }

	public void Show(int count)
	{
		// The count accumulates: Show(2) then Show(3) displays 5.
		this.count += count;
		label.text = this.count.ToString();
		balloon.SetActive(true);
		state = true;
	}

	public void Hide()
	{
		Reset();
	}

	public void Reset()
	{
		count = 0;
		label.text = string.Empty;
		balloon.SetActive(false);
		state = false;
	}
}
