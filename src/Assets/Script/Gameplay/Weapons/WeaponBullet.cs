/*
 * Once Fire is called, the bullet moves toward goingPos each frame and destroys itself on arrival,
 * or on touching the player's car after reporting a crash.
 */
using UnityEngine;

public class WeaponBullet : MonoBehaviour {

	public float speed = 40f;
	[HideInInspector]
	public Vector3 goingPos;

	bool flying;

	public void Fire () {
		flying = true;
	}

	void Update () {
		if (!flying) {
			return;
		}
		transform.position = Vector3.MoveTowards (transform.position, goingPos, speed * Time.deltaTime);
		if (Vector3.Distance (transform.position, goingPos) < 0.01f) {
			Destroy (gameObject);
		}
	}

	void OnTriggerEnter (Collider other) {
		// Only CarController.ins counts, so a tagged car under a parent (garage or showcase) is
		// ignored.
		if (flying && other.tag == "Car" && GameManager.ins != null && other.GetComponent<CarController> () == CarController.ins) {
			flying = false;
			GameManager.ins.Crash (false);
			Destroy (gameObject);
		}
	}
}
