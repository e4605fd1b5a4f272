/*
 * Runs the bus along GameManager's busPosList as a coroutine. The bus jumps to the first point and
 * moves point by point at speed. At each point named Station it pauses and spawns a random number
 * of passengers from the peoples prefabs, handing each to GameManager.AddPeople, then drives on to
 * the end of the list.
 */
using UnityEngine;
using System.Collections;

namespace Core
{
	/// <summary>
	/// Otobüs: GameManager.busPos noktalarından istasyona gelir, birkaç yolcu indirir ve gider.
	/// </summary>
	public class BusController : MonoBehaviour
	{
		public GameObject[] peoples;
		public float speed = 15f;
		public int minPeople = 2;
		public int maxPeople = 5;

		private bool going;

		private static BusController _ins;
		public static BusController ins { get { if (_ins == null) { _ins = FindObjectOfType<BusController>(); } return _ins; } }

		public void GoStation()
		{
			// While a trip runs, further calls are ignored; going is cleared only when the
			// coroutine passes the last point.
			if (!going)
			{
				going = true;
				StartCoroutine(GoStationCoroutine());
			}
		}

		private IEnumerator GoStationCoroutine()
		{
			Transform[] points = GameManager.ins.busPosList;
			transform.position = points[0].position;
			for (int i = 1; i < points.Length; i++)
			{
				while (Vector3.Distance(transform.position, points[i].position) > 0.01f)
				{
					transform.position = Vector3.MoveTowards(transform.position, points[i].position, speed * Time.deltaTime);
					yield return null;
				}
				if (points[i].name == "Station")
				{
					yield return new WaitForSeconds(0.5f);
					// Random.Range's int maximum is exclusive, hence the +1: with 2 and 5 the
					// count is 2 to 5.
					int count = Random.Range(minPeople, maxPeople + 1);
					for (int j = 0; j < count; j++)
					{
						GameObject people = (GameObject)Instantiate(peoples[Random.Range(0, peoples.Length)]);
						people.transform.position = transform.position;
						GameManager.ins.AddPeople(people.GetComponent<People>());
					}
					yield return new WaitForSeconds(1f);
				}
			}
			going = false;
		}
	}
}
