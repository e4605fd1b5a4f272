/*
 * Drives the store popup. While enabled, it listens for billing events and asks for the inventory
 * so that prices get cached. It fills a list of coin, ticket or free rows from OnlineSettings and
 * pays out for a purchase, a rating, a rewarded video or an installed offer game. Show and Close
 * play the popup animations, and BtnItem routes a tapped row by the list currently shown. Coins
 * and tickets are credited to MainManager, and free rewards are remembered in UserPrefs so each
 * pays once.
 */
using System.Collections.Generic;
using UnityEngine;
using CyraRex;

public class StoreManager : MonoBehaviour {

	public GameObject list;
	public GameObject item;

	[HideInInspector]
	public bool popupState;

	private Animator anim;
	private ListTypes currentList;

	private static StoreManager _ins;
	/// <summary>
	/// Found by a scene search on first use and cached; it is null when the scene has no
	/// StoreManager.
	/// </summary>
	public static StoreManager ins {
		get {
			if (_ins == null)
			{
				_ins = FindObjectOfType(typeof(StoreManager)) as StoreManager;
			}
			return _ins;
		}
	}

	void Start () {

		anim = GetComponent<Animator>();

		// The popup starts hidden and the whole panel transparent until Show plays PopupOpen.
		GetChild.Object(gameObject, "Popup").SetActive(false);
		GetComponent<UIPanel>().alpha = 0f;
	}

	void OnEnable () {

		// Handlers are added here and removed in OnDisable, so a disabled store gets no billing
		// events and re-enabling does not subscribe twice.
		GarnodorManager.purchaseSucceededEvent += PurchaseSucceeded;
		GarnodorManager.purchaseFailedEvent += PurchaseFailed;
		GarnodorManager.queryInventorySucceededEvent += QueryInventorySucceeded;
		GarnodorManager.queryInventoryFailedEvent += QueryInventoryFailed;

		// Each enable asks again for the prices of OnlineSettings' SKUs; the answer comes back
		// through QueryInventorySucceeded or QueryInventoryFailed.
		Billing.QueryInventory(OnlineSettings.ins.skus);
	}

	void OnDisable () {

		GarnodorManager.purchaseSucceededEvent -= PurchaseSucceeded;
		GarnodorManager.purchaseFailedEvent -= PurchaseFailed;
		GarnodorManager.queryInventorySucceededEvent -= QueryInventorySucceeded;
		GarnodorManager.queryInventoryFailedEvent -= QueryInventoryFailed;
	}

	// the store's prices as Google Play gives them; PresetSettings reads them into the packs
	private void QueryInventorySucceeded (List<Purchase> purchases, List<SkuInfo> skus) {

		foreach (SkuInfo sku in skus) {

			// A product "coins_1000" is cached under "coins_1000_Price", replacing any older
			// value.
			UserPrefs.SetString(sku.productId + "_Price", sku.price);
		}

		OnlineSettings.ins.PresetSettings();
	}

	private void QueryInventoryFailed (string error) {

		Debug.Log("Store: inventory failed: " + error);
	}

	void OnApplicationPause (bool paused) {

		// On returning to the app, offers started earlier are checked, so a game installed in the
		// meantime gets paid.
		if (!paused) {

			CheckGameOffers();
		}
	}

	public void Show (ListTypes type) {

		SoundManager.ins.PlayFromPool(AudioType.UI_BUTTON);

		// Offers are checked before filling, so an offer paid just now is already collected and
		// left out of the Free list.
		CheckGameOffers();
		FillList(type);

		popupState = true;
		anim.Play ("PopupOpen");
	}

	public void Close () {

		SoundManager.ins.PlayFromPool(AudioType.UI_BACK);

		popupState = false;
		anim.Play ("PopupClose");
	}

	private void FillList (ListTypes type) {

		currentList = type;

		// Every row except the template named item is removed; Destroy takes effect at the end of
		// the frame, so the child indices stay valid during the loop.
		for (int i = 0; i < list.transform.childCount; i++) {

			if (list.transform.GetChild(i).name != "item") {

				Destroy(list.transform.GetChild(i).gameObject);
			}
		}

		int count = 0;

		if (type == ListTypes.Coin) {

			foreach (CoinPackData pack in OnlineSettings.ins.coinPacks) {

				// {0:n0} adds the current culture's group separators (5000 shows as 5,000), and
				// the bracketed part is NGUI color markup for the suffix.
				AddItem(pack.id, string.Format("{0:n0}[FED518]©[-]", pack.coins), pack.price, count++);
			}
		}

		else if (type == ListTypes.Ticket) {

			foreach (TicketPackData pack in OnlineSettings.ins.ticketPacks) {

				AddItem(pack.id, string.Format("{0:n0}[5bac2f]®[-]", pack.tickets), pack.price, count++);
			}
		}

		else {

			// The Free list shows visible, uncollected free packs first, labelled by localizing
			// their id, then uncollected game offers labelled by their name; a null array is
			// skipped.
			if (OnlineSettings.ins.settings.freePacks != null) {

				foreach (FreePackData pack in OnlineSettings.ins.settings.freePacks) {

					if (pack.show && !pack.collected) {

						AddItem(pack.id, string.Format("+{0:n0}[FED518]©[-]", pack.coins), Localization.Get(pack.id), count++);
					}
				}
			}

			if (OnlineSettings.ins.settings.gameOffers != null) {

				foreach (GameOfferData offer in OnlineSettings.ins.settings.gameOffers) {

					if (!offer.collected) {

						AddItem(offer.id, string.Format("+{0:n0}[FED518]©[-]", offer.coins), offer.name, count++);
					}
				}
			}
		}
	}

	private void AddItem (string id, string amount, string price, int index) {

		GameObject obj = Instantiate(item) as GameObject;

		// The row is named by its id, and BtnItem reads that name back to decide what a tap does.
		obj.name = id;
		// Setting parent keeps the world transform, so scale and position are reset locally; row n
		// sits at y = -120 * n, e.g. index 2 at -240.
		obj.transform.parent = list.transform;
		obj.transform.localScale = Vector3.one;
		obj.transform.localPosition = new Vector3(0, index * -120, 0);

		GetChild.Label(obj, "amount").text = amount;
		GetChild.Label(obj, "price").text = price;

		obj.SetActive(true);
	}

	public void BtnItem (GameObject obj) {

		// Outside the Free list every row is bought as a product; in it, rateUs and watchVideo are
		// fixed ids and any other name is taken as a game offer id.
		if (currentList != ListTypes.Free) {

			ProductPurchase(obj.name);
		}

		else if (obj.name == "rateUs") {

			BtnRate();
		}

		else if (obj.name == "watchVideo") {

			BtnVideo();
		}

		else {

			BtnGameOffers(obj);
		}
	}

	public void ProductPurchase (string productId) {

		SoundManager.ins.PlayFromPool(AudioType.UI_BUTTON);

		// The wait box stays up until PurchaseSucceeded or PurchaseFailed dismisses it.
		MessageBox.Show("PleaseWait", MessageBoxTypes.Wait, AlertTypes.None);

		Billing.Purchase(productId);

		Analytics.LogEvent("Mağaza", "Satın Al", productId);
	}

	private void PurchaseSucceeded (Purchase purchase) {

		MessageBox.Dismiss();

		// The id is looked up among coin, ticket and car packs, and the first kind that matches is
		// paid; an id found in none still plays the sound and refreshes the display.
		CoinPackData coinPack = OnlineSettings.GetCoinPackWithID(purchase.productId);
		TicketPackData ticketPack = OnlineSettings.GetTicketPackWithID(purchase.productId);
		CarPackData carPack = OnlineSettings.GetCarPackWithID(purchase.productId);

		if (coinPack != null) {

			MainManager.playerCoin += coinPack.coins;
		}

		else if (ticketPack != null) {

			MainManager.playerTicket += ticketPack.tickets;
		}

		else if (carPack != null) {

			// A car pack is unlocked both by its product id and by its car name.
			MenuManager.ins.UnlockCarProduct(purchase.productId);
			MenuManager.ins.UnlockCar(carPack.name);
		}

		SoundManager.ins.PlayFromPool(AudioType.UI_PURCHASE);

		MenuManager.ins.RefreshCoin();

		Analytics.LogEvent("Mağaza", "Satın Alındı", purchase.productId);
	}

	private void PurchaseFailed (string error, int errorCode) {

		MessageBox.Dismiss();

		MessageBox.Show("PurchaseFailed", MessageBoxTypes.OnlyOk, AlertTypes.Warning);
	}

	public void BtnVideo () {

		// The callbacks are registered by this GameObject's name and by method name, so renaming
		// either one breaks the video reward.
		AndroidJavaObject jo = new AndroidJavaClass ("org.roid.sharp.ILBridge");
		jo.CallStatic ("setVideoCompleteCallback", gameObject.name, "WatchVideoFinish", "id");
		jo.CallStatic ("setVideoFailCallback", gameObject.name, "WatchVideoFail", "id");
		MyAdvertisementManager.OnShowVideoAds ();
	}

	private void WatchVideoFinish () {

		// A rewarded video always yields one ticket, handed to PrizeBox.ins.Show.
		PrizeItem prize = new PrizeItem();
		prize.prizeType = PrizeTypes.Ticket;
		prize.prize = 1;

		PrizeBox.ins.Show(prize);
	}

	private void WatchVideoFail () {

		MessageBox.Show("VideoFailed", MessageBoxTypes.OnlyOk, AlertTypes.Warning);
	}

	public void BtnRate () {

		// The link opens before the check, so rating again still opens the page but pays nothing
		// once rateUs is collected.
		Application.OpenURL(MainManager.rateURL);

		FreePackData ratePack = OnlineSettings.GetFreePackWithID("rateUs");

		if (ratePack != null && !ratePack.collected) {

			// Setting collected in memory as well as saving it keeps the pack out of the list
			// without a reload.
			ratePack.collected = true;
			Collect(ratePack.id, ratePack.coins);
		}
	}

	public void BtnGameOffers (GameObject id) {

		GameOfferData offer = OnlineSettings.GetGameOfferWithID(id.name);

		if (offer != null) {

			Application.OpenURL(offer.url);

			offer.started = true;
			// The started flag is kept in memory and saved under id + "_Started", so a later
			// CheckGameOffers can pay the offer.
			UserPrefs.SetBool(offer.id + "_Started", true);
		}
	}

	// a started offer pays once its game is installed
	private void CheckGameOffers () {

		// OnlineSettings or its offers may be missing when the app resumes, in which case nothing
		// is checked.
		if (OnlineSettings.ins == null || OnlineSettings.ins.settings.gameOffers == null) {

			return;
		}

		foreach (GameOfferData offer in OnlineSettings.ins.settings.gameOffers) {

			if (offer.started && !offer.collected && Sharing.IsAppInstalled(offer.package)) {

				// collected is set before Collect adds the coins, so an offer pays at most once.
				offer.collected = true;
				Collect(offer.id, offer.coins);
			}
		}
	}

	// a free pack or an offer is kept as collected (PresetSettings reads it) and pays its coins
	private void Collect (string id, int coins) {

		UserPrefs.SetBool(id, true);

		MainManager.playerCoin += coins;
		MenuManager.ins.RefreshCoin();
	}
}
