/*
 * Attack waves that repeat over and over. Firing starts a coroutine that shows warning signals for
 * a second, then fires a bullet along a random lane every 0.2 seconds for fireTime seconds. It
 * then hides the signals, waits a random time within fireRandomRange and calls Firing again. The
 * cycle ends once MainManager.gameEnded is true when Firing is next called.
 */
using UnityEngine;
using System.Collections;

public class WeaponManager : MonoBehaviour {

	public GameObject signals;
	public GameObject bullet;

	public float fireTime;
	public Vector2 fireRandomRange;
	public RoadLane[] lanes;

	float fireStartTime = 0f;

	// Use this for initialization
	void Start () {
		Invoke ("Firing", 0.1f);
	}

	public void Firing() {
		if (!MainManager.gameEnded) {
			StartCoroutine (FiringCoroutine());
		}
	}

	IEnumerator FiringCoroutine() {
		signals.SetActive (true);
		yield return new WaitForSeconds (1);
		fireStartTime = Time.time;
		int laneIndex = Random.Range (0, lanes.Length);

		while (Time.time - fireStartTime < fireTime) {
			GameObject go = Instantiate (bullet) as GameObject;
			WeaponBullet wb = go.GetComponent<WeaponBullet>();
			go.SetActive(true);

			// The lane's direction picks which end the bullet spawns at and which end it travels
			// toward.
			if (lanes [laneIndex].rightToLeft) {
				go.transform.position = lanes [laneIndex].rightPos.position;
				go.transform.rotation = lanes [laneIndex].rightPos.rotation;
				wb.goingPos = lanes[laneIndex].leftPos.position;
			}
			else{
				go.transform.position = lanes [laneIndex].leftPos.position;
				go.transform.rotation = lanes [laneIndex].leftPos.rotation;
				wb.goingPos = lanes[laneIndex].rightPos.position;
			}
			wb.Fire();

			// A new lane is chosen for every bullet.
			laneIndex = Random.Range (0, lanes.Length);

			yield return new WaitForSeconds(0.2f);
		}
		yield return new WaitForSeconds (0.5f);

		signals.SetActive (false);
		yield return new WaitForSeconds (Random.Range(fireRandomRange.x, fireRandomRange.y));

		Firing ();
	}
}
