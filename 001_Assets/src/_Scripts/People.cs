using UnityEngine;

namespace Core
{
	public class People : MonoBehaviour
	{
		public float speed;
		public int prize;
		[HideInInspector]
		public Transform goingPos;

		public void GoStation()
		{
		}

		public void Embus()
		{
		}

		public void Descend()
		{
		}

		public void GoPathWay(GameObject pathWay)
		{
		}
	}
}
