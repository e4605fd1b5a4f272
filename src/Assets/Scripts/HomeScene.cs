/*
 * Fills the home screen with random traffic in an endless loop. Each round waits for a lane that
 * has gone half a second without a new car, then adds a random car prefab if the lane is empty or
 * holds fewer than four cars. It then waits up to one second and starts the next round as a new
 * coroutine.
 */
using UnityEngine;
using System.Collections;

public class HomeScene : MonoBehaviour
{
    public GameObject[] cars;
    public RoadLane[] lanes;

    void Start()
    {
        CreateTraffic();
    }

    #region CORE

    void CreateTraffic()
    {
        StartCoroutine(CreateTrafficCoroutine());
    }

    IEnumerator CreateTrafficCoroutine()
    {
        int laneId = Random.Range(0, lanes.Length);
        
        // A new lane is rolled every frame until one passes the gap check, so no single lane is
        // waited on.
        while (Time.time - lanes[laneId].lastAddedTime < 0.5f) // Trafiğe en erken bu kadar süre arayla araba girsin
        {
            laneId = Random.Range(0, lanes.Length);
            yield return new WaitForEndOfFrame();
        }
        
        if (lanes[laneId].state == RoadLaneState.Empty || lanes[laneId].cars.Count < 4)
        {
            int carid = Random.Range(0, cars.Length);

            GameObject obj = Instantiate(cars[carid]) as GameObject;
            TrafficCar car = obj.GetComponent<TrafficCar>();

            car.transform.parent = transform;

            obj.SetActive(true);

            car.lane = lanes[laneId];

            // Emergency vehicles drive at 60 instead of 30.
            float speed = 30;
            if (car.vehicleType == VehicleTypes.Emergency)
            {
                speed *= 2;
            }
            car.Drive(speed);
            car.lane.cars.Add(car);
            car.lane.lastAddedTime = Time.time;
        }

        yield return new WaitForSeconds(Random.Range(0f, 1f));

        CreateTraffic();
    }

    #endregion
}
