/*
 * Moves the player's taxi around the loop of points under GameManager.carPos while gas is held and
 * neither brake, tow nor game end stops it. It calls into GameManager when passing the Station and
 * Home points, when a stop on a lane should bring the tow truck, and when touching a bonus.
 * InitForGame must run first; until then points is null and Update does nothing. Unlock state for
 * garage cars lives in UserPrefs.
 */
using UnityEngine;
using Core;

/// <summary>
/// Oyuncunun taksisi (garajdaki ve Cars/ altındaki arabalar da): gaza basılınca döngüdeki noktaları sırayla izler.
/// </summary>
public class CarController : MonoBehaviour
{
	public int speed;
	public int capacity;
	public int price;
	public string product;
	public bool locked;
	public Transform carTransform;
	public Transform hookPos;
	public float nitroTime = 3f;
	[HideInInspector]
	public bool driving;
	[HideInInspector]
	public bool caught;
	[HideInInspector]
	public int currentLane = -1;

	private Transform[] points;
	private int target;
	private bool gas;
	private bool breaking;
	private float nitroEnd = -1f;
	private bool stoppedThisLap = true;

	private static CarController _ins;

	//oyundaki araba: sahnenin kökündeki araba (garaj ve vitrindekiler bir nesnenin altında durur)
	public static CarController ins
	{
		get
		{
			// A cached car that has since been given a parent is dropped and searched for again;
			// with no car at the scene root this returns null.
			if (_ins == null || _ins.transform.parent != null)
			{
				_ins = System.Array.Find((CarController[])FindObjectsOfType(typeof(CarController)), c => c.transform.parent == null);
			}
			return _ins;
		}
	}

	public bool avaiable
	{
		// Before any save, a car counts as available unless it is marked locked in the inspector.
		get { return UserPrefs.GetBool(CarName + "_Avaiable", !locked); }
	}

	private string CarName
	{
		// Stripping "(Clone)" lets a spawned copy share its prefab's saved key.
		get { return name.Replace("(Clone)", string.Empty); }
	}

	public void UnlockCar()
	{
		UserPrefs.SetBool(CarName + "_Avaiable", true);
	}

	public void InitForGame()
	{
		Transform loop = GameManager.ins.carPos.transform;
		points = new Transform[loop.childCount];
		for (int i = 0; i < points.Length; i++)
		{
			points[i] = loop.GetChild(i);
		}
		transform.position = points[0].position;
		// Starts at point 0 heading for point 1; with a single point, the modulo keeps target at
		// 0.
		target = 1 % points.Length;
		driving = gas = breaking = caught = false;
		stoppedThisLap = true;
		currentLane = -1;
		CarBalloon.ins.Reset();
	}

	public void Gas(bool gas)
	{
		this.gas = gas;
	}

	public void Break(bool isBreaking)
	{
		breaking = isBreaking;
	}

	public void NitroMode()
	{
		nitroEnd = Time.time + nitroTime;
		SoundManager.ins.PlayFromPool(AudioType.NITRO);
	}

	private void Update()
	{
		if (points == null)
		{
			return;
		}
		bool moving = gas && !breaking && !caught && !MainManager.gameEnded && Time.deltaTime > 0f;
		if (moving)
		{
			// Speed is quartered and doubled during nitro: speed 20 gives 5 units per second, or
			// 10 with nitro.
			float step = speed * 0.25f * (Time.time < nitroEnd ? 2f : 1f) * Time.deltaTime;
			// One frame's step may pass several points: the distance to each reached point is
			// taken off and the rest carries on toward the next, so a fast car or slow frame skips
			// no Arrive call.
			while (step > 0f)
			{
				float distance = Vector3.Distance(transform.position, points[target].position);
				transform.position = Vector3.MoveTowards(transform.position, points[target].position, step);
				step -= distance;
				if (step >= 0f)
				{
					Arrive(points[target]);
					target = (target + 1) % points.Length;
				}
			}
		}
		// Recomputed every frame, even when standing still; if lanes overlap, the last matching
		// index wins.
		currentLane = -1;
		for (int i = 0; i < GameManager.ins.lanes.Length; i++)
		{
			if (GameManager.ins.lanes[i].Contains(transform.position))
			{
				currentLane = i;
			}
		}
		// driving is cleared below, so this runs only on the first still frame after driving, and
		// it makes the current lap not count as non-stop.
		if (driving && !moving && !MainManager.gamePaused)
		{
			//durdu: şeritte durduysa çekici gelir
			stoppedThisLap = true;
			if (currentLane > -1)
			{
				GameManager.ins.CallTow();
			}
		}
		// While paused and still, driving keeps its value, so a pause alone is no stop; standing
		// still after resuming still counts as one.
		if (moving || !MainManager.gamePaused)
		{
			driving = moving;
		}
	}

	private void Arrive(Transform point)
	{
		if (point.name == "Station")
		{
			// Free seats are capacity minus the People already parented under carTransform.
			GameManager.ins.Load(capacity - carTransform.GetComponentsInChildren<People>().Length);
		}
		else if (point.name == "Home")
		{
			GameManager.ins.Goal();
			// stoppedThisLap starts true, so the first arrival at Home never pays NonStop; later
			// laps pay it only with no stop since the previous Home.
			if (!stoppedThisLap)
			{
				GameManager.ins.NonStop();
			}
			stoppedThisLap = false;
		}
	}

	private void OnTriggerEnter(Collider other)
	{
		Bonus bonus = other.GetComponent<Bonus>();
		// Only the in-game car collects bonuses, and none after the game has ended.
		if (bonus != null && this == ins && !MainManager.gameEnded)
		{
			GameManager.ins.GetBonus(bonus.type);
			Destroy(bonus.gameObject);
		}
	}
}
