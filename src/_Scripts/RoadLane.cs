using UnityEngine;
using System.Collections.Generic;

public enum RoadLaneState
{
	Empty,
	Busy
}

/// <summary>
/// Bir şerit: trafik leftPos ile rightPos arasında akar. Kırmızı ışıkta araçlar durma çizgisinde bekler.
/// </summary>
public class RoadLane : MonoBehaviour
{
	public int groupId;
	public bool rightToLeft;
	public Transform leftPos;
	public Transform rightPos;
	public float width = 3f;		//aracın bu şeritte sayılacağı genişlik
	public float redTime = 6f;
	[HideInInspector]
	public RoadLaneState state;
	[HideInInspector]
	public LaneState light;
	[HideInInspector]
	public List<TrafficCar> cars;
	[HideInInspector]
	public float lastAddedTime = -100f;

	//trafiğin kırmızıda beklediği nokta: şeridin girişinden dörtte bir içeride
	public Vector3 stopLine
	{
		get
		{
			Vector3 from = rightToLeft ? rightPos.position : leftPos.position;
			Vector3 to = rightToLeft ? leftPos.position : rightPos.position;
			return from + (to - from) * 0.25f;
		}
	}

	public bool Contains(Vector3 position)
	{
		return Mathf.Abs(position.z - transform.position.z) < width / 2f
			&& position.x >= leftPos.position.x && position.x <= rightPos.position.x;
	}

	public void LightGreen()
	{
		CancelInvoke();
		light = LaneState.Open;
	}

	public void StopLane()
	{
		if (light == LaneState.Open)
		{
			light = LaneState.YellowLight;
			Invoke("LightRed", 1f);
		}
		else if (light == LaneState.RedLight)
		{
			CancelInvoke("LightGreen");
			Invoke("LightGreen", redTime);
		}
	}

	private void LightRed()
	{
		light = LaneState.RedLight;
		Invoke("LightGreen", redTime);
	}
}
