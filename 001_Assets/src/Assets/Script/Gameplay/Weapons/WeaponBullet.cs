using UnityEngine;

public class WeaponBullet : MonoBehaviour
{
	[HideInInspector]
	public Vector3 goingPos;

	public void Fire()
	{
	}
}
