using UnityEngine;
using System.Collections.Generic;

public enum RoadLaneState
{
	Empty,
	Busy
}

public class RoadLane : MonoBehaviour
{
	public int groupId;
	public bool rightToLeft;
	public Transform leftPos;
	public Transform rightPos;
	[HideInInspector]
	public RoadLaneState state;
	[HideInInspector]
	public List<TrafficCar> cars;
	[HideInInspector]
	public float lastAddedTime;

	public void LightGreen()
	{
	}

	public void StopLane()
	{
	}
}
