/*
 * Moves a passenger by its state each frame. On the station it walks to goingPos when one is set,
 * and on the car it rides as a child of the taxi. At home it walks to goingPos four times faster
 * and is destroyed there. On a pathway it walks the points in order and is destroyed after the
 * last one. At a point named Crossing plus a group number, it asks GameManager to stop that
 * group's lanes and waits until they are all red.
 */
using UnityEngine;

namespace Core
{
	/// <summary>
	/// Yolcu: otobüsten iner, istasyonda sıraya girer, taksiye biner, evde iner ya da yaya yolundan karşıya geçer.
	/// </summary>
	public class People : MonoBehaviour
	{
		public float speed = 0.5f;
		public int prize;
		public float walkSpeed = 2f;		//yaya yolunda yürüme hızı
		[HideInInspector]
		public Transform goingPos;
		[HideInInspector]
		public PeopleStates state = PeopleStates.OnStation;

		private Transform[] path;
		private int pathIndex;
		private int crossingGroup = -1;

		public void GoStation()
		{
			state = PeopleStates.OnStation;
		}

		public void Embus()
		{
			state = PeopleStates.OnCar;
			// Being parented under carTransform is what CarController counts as a taken seat.
			transform.parent = CarController.ins.carTransform;
			transform.localPosition = Vector3.zero;
		}

		public void Descend()
		{
			state = PeopleStates.OneHome;
			transform.parent = null;
		}

		//yaya yolunun noktaları sırayla izlenir; "Crossing<grup>" adlı noktada o grubun şeritleri durdurulur
		public void GoPathWay(GameObject pathWay)
		{
			state = PeopleStates.OnPathWay;
			path = new Transform[pathWay.transform.childCount];
			for (int i = 0; i < path.Length; i++)
			{
				path[i] = pathWay.transform.GetChild(i);
			}
			pathIndex = 0;
		}

		private void Update()
		{
			switch (state)
			{
			case PeopleStates.OnStation:
				if (goingPos != null)
				{
					Walk(goingPos.position, speed);
				}
				break;
			case PeopleStates.OneHome:
				// goingPos must be set before this state runs, since it is read without a null
				// check.
				if (Walk(goingPos.position, speed * 4f))
				{
					Destroy(gameObject);
				}
				break;
			case PeopleStates.OnPathWay:
				if (Walk(path[pathIndex].position, walkSpeed))
				{
					string point = path[pathIndex].name;
					// The index advances before the end check, so a Crossing name on the last
					// point is never acted on.
					pathIndex++;
					if (pathIndex >= path.Length)
					{
						Destroy(gameObject);
					}
					else if (point.StartsWith("Crossing"))
					{
						// The suffix must be an integer: "Crossing2" gives group 2.
						crossingGroup = int.Parse(point.Substring("Crossing".Length));
						state = PeopleStates.LightWaiting;
						GameManager.ins.StopLanes(crossingGroup);
					}
				}
				break;
			case PeopleStates.LightWaiting:
				if (LanesRed())
				{
					state = PeopleStates.OnPathWay;
				}
				break;
			}
		}

		private bool LanesRed()
		{
			foreach (RoadLane lane in GameManager.ins.lanes)
			{
				// A group with no lanes counts as red at once.
				if (lane.groupId == crossingGroup && lane.light != LaneState.RedLight)
				{
					return false;
				}
			}
			return true;
		}

		private bool Walk(Vector3 to, float walk)
		{
			transform.position = Vector3.MoveTowards(transform.position, to, walk * Time.deltaTime);
			return Vector3.Distance(transform.position, to) < 0.01f;
		}
	}
}
