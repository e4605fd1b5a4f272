/*
 * Drives a traffic vehicle from one end of its lane to the other, holding at the stop line while
 * the light is not open (tow trucks excepted). On arrival it leaves the lane's car list, marks the
 * lane Empty if it was the last car, and destroys itself. While driving, it watches the player's
 * car for one near miss and reports a crash on touching it, flagged when the vehicle is an
 * emergency one.
 */
using UnityEngine;

/// <summary>
/// Trafikteki araç: şeridin bir ucundan öbür ucuna gider, sonra yok olur.
/// </summary>
public class TrafficCar : MonoBehaviour
{
	public VehicleTypes vehicleType;
	public float nearmissDistance = 3.5f;
	[HideInInspector]
	public RoadLane lane;

	private float speed;
	private Vector3 target;
	private bool crashed;
	private bool nearmissed;
	private float closest = float.MaxValue;

	public void Drive(float speed)
	{
		this.speed = speed;
		// lane must be set before Drive; rightToLeft picks which end is the start and which the
		// target.
		transform.position = lane.rightToLeft ? lane.rightPos.position : lane.leftPos.position;
		target = lane.rightToLeft ? lane.leftPos.position : lane.rightPos.position;
		lane.state = RoadLaneState.Busy;
		if (audio != null && SoundManager.ins != null && SoundManager.ins.sounds)
		{
			audio.Play();
		}
	}

	public void StopSound()
	{
		if (audio != null)
		{
			audio.Stop();
		}
	}

	private void Update()
	{
		if (lane == null || speed <= 0f)
		{
			return;
		}
		// Half the given speed per second: 20 gives 10 units per second.
		float step = speed * 0.5f * Time.deltaTime;
		Vector3 next = Vector3.MoveTowards(transform.position, target, step);
		if (lane.light != LaneState.Open && vehicleType != VehicleTypes.Tow)
		{
			//kırmızıda durma çizgisini geçme
			Vector3 line = lane.stopLine;
			// Only a move that would cross the line from the near side is cancelled, so the car
			// holds up to one step short of it, while a car already past the line keeps going.
			if (Before(transform.position, line) && !Before(next, line))
			{
				next = transform.position;
			}
		}
		transform.position = next;
		if (Vector3.Distance(transform.position, target) < 0.01f)
		{
			lane.cars.Remove(this);
			if (lane.cars.Count == 0)
			{
				lane.state = RoadLaneState.Empty;
			}
			Destroy(gameObject);
			return;
		}
		CheckNearmiss();
	}

	private bool Before(Vector3 position, Vector3 line)
	{
		return lane.rightToLeft ? position.x >= line.x : position.x <= line.x;
	}

	private void CheckNearmiss()
	{
		if (GameManager.ins == null || CarController.ins == null || crashed || nearmissed || vehicleType == VehicleTypes.Tow)
		{
			return;
		}
		float distance = Vector3.Distance(transform.position, CarController.ins.transform.position);
		// The closest approach is tracked, and a near miss counts once the distance grows past
		// nearmissDistance after dipping under it: closest 2, then distance 4 with the limit at
		// 3.5.
		if (distance < closest)
		{
			closest = distance;
		}
		else if (closest < nearmissDistance && distance > nearmissDistance && !MainManager.gameEnded)
		{
			//dokunmadan yakından geçti
			nearmissed = true;
			GameManager.ins.Nearmiss();
		}
	}

	private void OnTriggerEnter(Collider other)
	{
		if (other.tag == "Car" && !crashed && GameManager.ins != null && other.GetComponent<CarController>() == CarController.ins)
		{
			crashed = true;
			// Zero speed stops Update through its early return, and crashed ends both near-miss
			// checks and any further crash reports.
			speed = 0f;
			GameManager.ins.Crash(vehicleType == VehicleTypes.Emergency);
		}
	}
}
