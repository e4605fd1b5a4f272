/*
 * Runs one round of the game: it spawns the chosen car, then keeps timed loops going that send the
 * bus, spawn traffic cars and bonuses, and move waiting passengers. Start fills the slot arrays
 * and schedules every loop with Invoke. Each loop schedules its next pass only at its own end. The
 * stationPeoples list is shared state: AddPeople, Load and SendToPathWay change it, and each
 * change is followed by RefreshPeopleQueue so passengers walk to their queue slots. Goal raises
 * MainManager.difficulty, which raises traffic speed and shortens the bonus and pathway waits.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Core;

/// <summary>
/// Oyunda istasyona yolcu denk geldiğinde, otobüs istasyona gönderiliyor.
/// </summary>
public class GameManager : MonoBehaviour
{
	public Transform homePos;
	public Animation crashAnim;
	[HideInInspector]
	public List<People> stationPeoples;			//Oyundaki istasyonda bekleyen peoples değişkeni oyunun devamı süresince listelenecek.
	[HideInInspector]
	public Transform[] busPosList;
	public AudioSource ambianceSound;
	public AudioClip goalSound;
	public AudioClip bonusSound;
	public AudioClip doorSound;

	public GameObject carPos;
	public GameObject busPos;
	public GameObject queuePos;
	public GameObject pathWayLeft;
	public GameObject pathWayRight;
	public GameObject tow;

	private int goal;
	private float ambulanceTimer;

	public GameObject[] bonus;
	private Transform[] bonusPosList;
	private Transform[] queuePosList;
	public GameObject[] cars;
	public RoadLane[] lanes;
	[HideInInspector]
	public int nearmissCount;
	[HideInInspector]
	public int nitroCount;
	[HideInInspector]
	public int nonStopCount;
	public AudioClip[] crashSounds;
	public AudioClip[] screamSounds;

	private float trafficRate = 0.5f;

	/// <summary>
	/// Cached instance behind the ins property, found with FindObjectOfType on first access.
	/// </summary>
	private static GameManager _ins;

	//aktif örnegini cagirmak icin
	public static GameManager ins
	{
		get
		{
			if (_ins == null)
			{
				_ins = FindObjectOfType<GameManager>();
			}
			return _ins;
		}
	}

	/// <summary>
	/// Loads the car prefab from Resources under "Cars/" plus the chosen name, and skips this when
	/// no car name is set.
	/// </summary>
	private void Awake()
	{
		if (MenuManager.ins.currentCarName != string.Empty)
		{
			Instantiate(Resources.Load("Cars/" + MenuManager.ins.currentCarName));
		}
	}

	private void Start()
	{
		CarController.ins.InitForGame();

		if (SoundManager.ins.sounds)
		{
			ambianceSound.Play();
		}
		stationPeoples = new List<People>();
		for (int i = 0; i < lanes.Length; i++)
		{
			lanes[i].LightGreen();
		}
		busPosList = new Transform[busPos.transform.childCount];
		for (int i = 0; i < busPosList.Length; i++)
		{
			busPosList[i] = busPos.transform.GetChild(i);
		}
		queuePosList = new Transform[queuePos.transform.childCount];
		for (int i = 0; i < queuePosList.Length; i++)
		{
			queuePosList[i] = queuePos.transform.GetChild(i);
		}


		// Only children of carPos named "Stop" become bonus spawn points, so they are counted
		// first to size the array. bonusPosList stays unassigned when there are none.
		int stopPointsCount = 0;
		for (int i = 0; i < carPos.transform.childCount; i++)
		{
			if (carPos.transform.GetChild(i).name == "Stop")
			{
				stopPointsCount++;
			}
		}

		if (stopPointsCount > 0)
		{
			int count = 0;
			bonusPosList = new Transform[stopPointsCount];
			for (int i = 0; i < carPos.transform.childCount; i++)
			{
				if (carPos.transform.GetChild(i).name == "Stop")
				{
					bonusPosList[count] = carPos.transform.GetChild(i);
					count++;
				}
			}
		}

		if (!UserPrefs.GetBool("TutorialShowed", false))
		{
			MenuManager.ins.ShowTutorial();
		}

		Invoke("CreateBonus", Random.Range(1f, 5f));
		Invoke("CallBus", 0.1f);

		if (MainManager.currentMap != Maps.Airport)
		{
			Invoke("SendToPathWay", Random.Range(10f, 30f));
		}
		CreateTraffic();

		MainManager.launchCount++;
		MenuManager.ins.ChangePage(Pages.Game);
		CyraRex.Analytics.LogScreen("Oyun " + MainManager.currentMap);
		CyraRex.Analytics.LogEvent("Arabalar", "Oynandı", MenuManager.ins.currentCarName);
	}

	/// <summary>
	/// Picks one of the first five waiting passengers, or fewer if the queue is shorter. It sends
	/// them to a random side path and repacks the queue. With an empty list, Random.Range(0, 0)
	/// gives 0, the index check fails and nothing moves.
	/// </summary>
	private void SendToPathWay()
	{
		int count = 5;
		if (count > stationPeoples.Count)
		{
			count = stationPeoples.Count;
		}
		int index = Random.Range(0, count);

		if (index < stationPeoples.Count && stationPeoples[index])
		{
			People transferedPeople = stationPeoples[index];
			// Integer Random.Range excludes 100, so 49 of the 100 values choose the left path.
			if (Random.Range(0, 100) > 50)
			{
				transferedPeople.GoPathWay(pathWayLeft);
			}
			else
			{
				transferedPeople.GoPathWay(pathWayRight);
			}
			stationPeoples.Remove(transferedPeople);
			RefreshPeopleQueue();
		}
		// Reschedules itself. At difficulty 2 the next call comes 20 to 35 seconds later.
		Invoke("SendToPathWay", Random.Range(20f, 20f + 30f / MainManager.difficulty));
	}

	public void StopLanes(int groupId)
	{
		for (int i = 0; i < lanes.Length; i++)
		{
			if (lanes[i].groupId == groupId)
			{
				lanes[i].StopLane();
			}
		}
	}

	/// <summary>
	/// Moves up to count passengers from the front of the queue into the vehicle, and asks for the
	/// bus again once the remaining queue fits within the car's capacity.
	/// </summary>
	public void Load(int count)
	{
		bool isLoaded = false;
		if (count > stationPeoples.Count)
		{
			count = stationPeoples.Count;
		}
		for (int i = 0; i < count; i++)
		{
			People transferedPeople = stationPeoples[0];
			stationPeoples.Remove(transferedPeople);
			transferedPeople.Embus();

			isLoaded = true;
		}

		if (isLoaded)
		{
			CarBalloon.ins.Show(count);
			if (SoundManager.ins.sounds)
			{
				audio.PlayOneShot(doorSound);
			}
			RefreshPeopleQueue();
		}
		if (stationPeoples.Count <= CarController.ins.capacity)
		{
			CallBus();
		}
	}

	/// <summary>
	/// Unloads every passenger parented under the car. Score is one per passenger and coins are the
	/// sum of their prizes. An empty car does nothing.
	/// </summary>
	public void Goal()  //yolcuların carda inmesi icin fonk
	{
		People[] peoples = CarController.ins.carTransform.GetComponentsInChildren<People>();
		if (peoples != null && peoples.Length > 0)
		{
			int score = 0;
			int prize = 0;
			for (int i = 0; i < peoples.Length; i++)
			{
				//yolcularin ineceği yer
				peoples[i].goingPos = homePos;
				peoples[i].Descend();

				//carbaloondaki musteri para
				prize += peoples[i].prize;
				score += 1;
			}
			goal++;
			// Difficulty rises when goals reach its square. From 1 the first goal gives 2, the
			// fourth gives 3 and the ninth gives 4. The traffic delay goes 0.5, 0.35, 0.2 and is
			// clamped at 0.05.
			if (goal == MainManager.difficulty * MainManager.difficulty)
			{
				MainManager.difficulty++;
				trafficRate -= 0.15f;
				if (trafficRate < 0.05f)
				{
					trafficRate = 0.05f;
				}
			}
			MenuManager.ins.AddScore(score);
			MenuManager.ins.AddCoin(prize);
			if (CarBalloon.ins.state)
			{
				SoundManager.ins.PlayFromPool(AudioType.GAME_OVER);
				CarBalloon.ins.Hide();
			}
			if (SoundManager.ins.sounds)
			{
				audio.PlayOneShot(goalSound);
			}
		}
	}

	/// <summary>
	/// Every call at or above a threshold calls UnlockAchievement again. It is not called only
	/// once.
	/// </summary>
	public void Nearmiss()
	{
		nearmissCount++;
		MenuManager.ins.AddCoin(1);
		if (nearmissCount >= 10)
		{
			PlayCenter.UnlockAchievement("ACHIEVEMENT_ID_NEARMISS_10");
		}
		if (nearmissCount >= 50)
		{
			PlayCenter.UnlockAchievement("ACHIEVEMENT_ID_NEARMISS_50");
		}
		if (nearmissCount >= 100)
		{
			PlayCenter.UnlockAchievement("ACHIEVEMENT_ID_NEARMISS_100");
		}
	}

	public void NonStop()
	{
		nonStopCount++;
		if (nonStopCount >= 1)
		{
			PlayCenter.UnlockAchievement("ACHIEVEMENT_ID_NONSTOP_1");
		}
		if (nonStopCount >= 3)
		{
			PlayCenter.UnlockAchievement("ACHIEVEMENT_ID_NONSTOP_3");
		}
		if (nonStopCount >= 6)
		{
			PlayCenter.UnlockAchievement("ACHIEVEMENT_ID_NONSTOP_6");
		}
	}

	private void CallBus()
	{
		if (!MainManager.gameEnded)
		{
			BusController.ins.GoStation();
		}
	}

	/// <summary>
	/// The coroutine is started by name so that StopCoroutine with the same name can cancel a
	/// pending tow before a new one starts.
	/// </summary>
	public void CallTow()
	{
		if (!MainManager.gameEnded)
		{
			StopCoroutine("CallTowCoroutine");
			StartCoroutine("CallTowCoroutine");
		}
	}

	private IEnumerator CallTowCoroutine()
	{
		// A lane below zero means the car is on no lane, so no tow is sent.
		if (CarController.ins.currentLane <= -1)
		{
			yield break;
		}
		int index = CarController.ins.currentLane;
		float speed = 10f + MainManager.difficulty * 5f;
		// Waits for a gap on the car's lane. At difficulty 2 the speed is 20, so 1.2 s must pass
		// since the lane's last car. The tow then drives at double speed, 40.
		while (Time.time - lanes[index].lastAddedTime < 2f - speed / 25f)
		{
			yield return new WaitForEndOfFrame();
		}

		TrafficCar car = ((GameObject)Instantiate(tow)).GetComponent<TrafficCar>();
		car.gameObject.SetActive(true);
		car.lane = lanes[index];
		car.Drive(speed * 2);
		car.lane.cars.Add(car);
		car.lane.lastAddedTime = Time.time;
	}

	private void CreateTraffic()
	{
		if (!MainManager.gameEnded)
		{
			StartCoroutine(CreateTrafficCoroutine());
		}
	}

	/// <summary>
	/// The lane is re-rolled each frame until one has gone 3 - speed/25 seconds without a new car.
	/// A car spawns only if that lane is empty or holds fewer than two cars. Then the loop waits
	/// trafficRate and starts a fresh coroutine.
	/// </summary>
	private IEnumerator CreateTrafficCoroutine()
	{
		int index = Random.Range(0, lanes.Length);
		float speed = 10f + MainManager.difficulty * 5f + Random.Range(-2f, 2f);
		while (Time.time - lanes[index].lastAddedTime < 3f - speed / 25f)
		{
			index = Random.Range(0, lanes.Length);
			yield return new WaitForEndOfFrame();
		}
		if (lanes[index].state == RoadLaneState.Empty || lanes[index].cars.Count < 2)
		{
			int number = Random.Range(0, cars.Length);
			// On the airport map, lanes 0 to 2 draw prefabs from index 14 up, lanes above 4 draw
			// from 0 to 13, and lanes 3 and 4 draw from 7 to 19.
			if (MainManager.currentMap == Maps.Airport)
			{
				if (index < 3)
				{
					number = Random.Range(14, cars.Length);
				}
				else if (index > 4)
				{
					number = Random.Range(0, 14);
				}
				else
				{
					number = Random.Range(7, 20);
				}
			}
			if (cars[number].GetComponent<TrafficCar>().vehicleType == VehicleTypes.Emergency)
			{
				// Emergency vehicles are limited to one per 5 seconds. A blocked roll starts a new
				// pass at once, without the trafficRate wait.
				if (Time.time - ambulanceTimer < 5f)
				{
					CreateTraffic();
					yield break;
				}
				else
				{
					ambulanceTimer = Time.time;
				}
			}
			TrafficCar car = ((GameObject)Instantiate(cars[number])).GetComponent<TrafficCar>();
			car.gameObject.SetActive(true);
			car.lane = lanes[index];
			if (car.vehicleType == VehicleTypes.Emergency)
			{
				speed *= 2;
			}
			car.Drive(speed);
			car.lane.cars.Add(car);
			car.lane.lastAddedTime = Time.time;
		}
		yield return new WaitForSeconds(trafficRate);
		CreateTraffic();
	}

	private void CreateBonus()
	{
		StartCoroutine(CreateBonusCoroutine());
	}

	/// <summary>
	/// Retries each frame until it finds a stop point with no bonus child that is at least 10 units
	/// from the car. The new bonus is parented there at zero offset, so that point counts as taken
	/// while the bonus exists.
	/// </summary>
	private IEnumerator CreateBonusCoroutine()
	{
		int number = Random.Range(0, bonusPosList.Length);
		while (bonusPosList[number].childCount > 0 || Vector3.Distance(bonusPosList[number].position, CarController.ins.carTransform.position) < 10f)
		{
			number = Random.Range(0, bonusPosList.Length);
			yield return new WaitForEndOfFrame();
		}
		var newBonus = (GameObject)Instantiate(bonus[Random.Range(0, bonus.Length)]);
		newBonus.transform.parent = bonusPosList[number];
		newBonus.transform.localPosition = Vector3.zero;
		// At difficulty 2 the next bonus comes after 3 to 10 seconds.
		yield return new WaitForSeconds(Random.Range(3f, 20f / MainManager.difficulty));
		CreateBonus();
	}

	public void GetBonus(BonusTypes type)
	{
		switch (type)
		{
			case BonusTypes.TrafficLight:
				for (int i = 0; i < lanes.Length; i++)
				{
					lanes[i].StopLane();
				}
				break;
			case BonusTypes.Nitro:
				nitroCount++;
				CarController.ins.NitroMode();
				break;
			case BonusTypes.Coin:
				MenuManager.ins.AddCoin(20);
				break;
		}
		if (SoundManager.ins.sounds)
		{
			audio.PlayOneShot(bonusSound);
		}
	}

	public void AddPeople(People people)
	{
		stationPeoples.Add(people);
		RefreshPeopleQueue();
	}

	/// <summary>
	/// Passengers take queue slots in list order. Anyone past the last slot is sent to the last
	/// slot, so several can stand there.
	/// </summary>
	private void RefreshPeopleQueue()
	{
		for (int i = 0; i < stationPeoples.Count; i++)
		{
			if (i < queuePosList.Length)
			{
				stationPeoples[i].goingPos = queuePosList[i];
			}
			else
			{
				stationPeoples[i].goingPos = queuePosList[queuePosList.Length - 1];
			}
			stationPeoples[i].speed = 0.5f;
			stationPeoples[i].GoStation();
		}
	}

	/// <summary>
	/// The 10 coin penalty applies only to emergency crashes during active, unpaused play. The
	/// camera shake, sounds and GameContinue run for every crash.
	/// </summary>
	public void Crash(bool isEmergency)
	{
		if (!MainManager.gameEnded && !MainManager.gamePaused && isEmergency)
		{
			MenuManager.ins.AddCoin(-10);
		}
		crashAnim.Play("CameraCrash");
		if (SoundManager.ins.sounds)
		{
			audio.PlayOneShot(crashSounds[Random.Range(0, crashSounds.Length)]);
			audio.PlayOneShot(screamSounds[Random.Range(0, screamSounds.Length)]);
		}
		MenuManager.ins.GameContinue();
	}
	void OnApplicationPause(bool state)
	{
		Debug.Log("sasa--GameManager--OnApplicationPuase:" + state);
	}
}
