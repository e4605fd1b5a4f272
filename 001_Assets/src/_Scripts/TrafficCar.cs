using UnityEngine;

public class TrafficCar : MonoBehaviour
{
	public VehicleTypes vehicleType;
	[HideInInspector]
	public RoadLane lane;

	public void Drive(float speed)
	{
	}

	public void StopSound()
	{
	}
}
