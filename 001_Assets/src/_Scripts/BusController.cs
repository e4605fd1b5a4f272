using UnityEngine;

namespace Core
{
	public class BusController : MonoBehaviour
	{
		public static BusController ins;

		public void GoStation()
		{
		}
	}
}
