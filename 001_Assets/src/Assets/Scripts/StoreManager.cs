using UnityEngine;

public class StoreManager : MonoBehaviour
{
	[HideInInspector]
	public bool popupState;

	private static StoreManager _ins;
	public static StoreManager ins { get { if (_ins == null) { _ins = FindObjectOfType<StoreManager>(); } return _ins; } }

	public void Show(ListTypes list)
	{
	}

	public void Close()
	{
	}

	public void ProductPurchase(string productId)
	{
	}

	public void BtnVideo()
	{
	}

	public void BtnRate()
	{
	}

	public void BtnGameOffers(GameObject id)
	{
	}
}
