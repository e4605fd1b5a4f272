using UnityEngine;

public class CarController : MonoBehaviour
{
	public int speed;
	public int capacity;
	public int price;
	public string product;
	public bool locked;
	public Transform carTransform;
	public Transform hookPos;
	[HideInInspector]
	public bool driving;
	[HideInInspector]
	public bool caught;
	[HideInInspector]
	public int currentLane = -1;

	public static CarController ins;

	public bool avaiable
	{
		get { return UserPrefs.GetBool(name.Replace("(Clone)", string.Empty) + "_Avaiable", !locked); }
	}

	public void UnlockCar()
	{
		UserPrefs.SetBool(name.Replace("(Clone)", string.Empty) + "_Avaiable", true);
	}

	public void InitForGame()
	{
	}

	public void Gas(bool gas)
	{
	}

	public void Break(bool isBreaking)
	{
	}

	public void NitroMode()
	{
	}
}
