/*
 * When a stopped car that is not already caught touches the hook trigger, it joins the car to the
 * hook's rigidbody with a ConfigurableJoint. Three linear axes and the Z rotation are locked. It
 * then takes 20 coins and ends the game.
 */
using UnityEngine;
using Core;

public class HookScript : MonoBehaviour
{

	private Vector3 hookPos;

	private void Start()
	{
		hookPos = transform.localPosition;
	}


	private void OnTriggerEnter(Collider other)
	{

		if (MainManager.gameEnded || MainManager.gamePaused)
		{
			return;
		}

		if (other.tag == "Car")
		{

			CarController car = other.GetComponent<CarController>();

			if (!car.driving && !car.caught)
			{

				car.caught = true;
				// The hook is moved onto the car's hook point while the joint is created, then set
				// back to the local position saved in Start.
				transform.position = car.hookPos.position;
				ConfigurableJoint newJoint = other.gameObject.AddComponent<ConfigurableJoint>();
				newJoint.connectedBody = rigidbody;
				newJoint.anchor = car.hookPos.localPosition;
				newJoint.axis = Vector3.up;
				newJoint.enableCollision = true;
				newJoint.xMotion = ConfigurableJointMotion.Locked;
				newJoint.yMotion = ConfigurableJointMotion.Locked;
				newJoint.zMotion = ConfigurableJointMotion.Locked;
				newJoint.angularZMotion = ConfigurableJointMotion.Locked;
				transform.localPosition = hookPos;

				MenuManager.ins.AddCoin(-20);
				MenuManager.ins.GameEnd();
			}

		}


	}


}
