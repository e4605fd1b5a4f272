/*
 * Drives the front-end menus and the in-game HUD of a driving game as one persistent Unity
 * component, reached through the static ins accessor. ChangePage hides every panel through
 * HideAllGui and then turns on the panels for one page. The Btn methods, wired to UI buttons, move
 * between pages, buy maps and cars with MainManager.playerCoin, and pause or resume play by
 * changing Time.timeScale. A run starts in PlayGame, which resets the per-run Security score and
 * coin and loads the map's scene; GameContinue or GameEnd later schedule GameOver, which banks the
 * coins, records the score, offers a reward box and may show an interstitial. Unlocked maps, the
 * chosen car and gift box timing are kept in UserPrefs, while run state is shared through static
 * fields of MainManager and Security.
 */
using System.Collections.Generic;
using UnityEngine;
using CyraRex;

public class MenuManager : MonoBehaviour
{
	/// <summary>
	/// Coin prices of the three maps that start locked, used both for the buy labels in InitMaps
	/// and for the balance checks in the matching Btn methods.
	/// </summary>
	private const int upstatePrice = 1000;
	private const int militaryPrice = 10000;
	private const int airportPrice = 20000;
	public GameObject headerGui;
	public GameObject footerGui;
	public GameObject footerButtons;
	public GameObject homeGui;
	public GameObject carsGui;
	public GameObject carsList;
	public GameObject carShow;
	public GameObject mapsGui;
	public GameObject gameGui;
	public GameObject pauseGui;
	public GameObject loadingGui;
	public GameObject gameOverGui;
	public GameObject btnLogin;
	public GameObject btnBack;
	public GameObject carListButtons;
	public GameObject carGiftButtons;
	public GameObject tutorialGui;
	public ContinueBox continueBox;
	public UILabel airportTimer;
	public UILabel carName;
	public UILabel coinLabel;
	public UILabel addCoin;
	public Animation addCoinAnim;
	public UILabel scoreLabel;
	public UILabel addScore;
	public Animation addScoreAnim;
	public UILabel footerCoin;
	public GameObject speedSlider;
	public GameObject passengerSlider;
	public GameObject ribbon;
	public Material invisibleMat;
	public GameObject boxes;
	public GameObject boxGameId;
	public GameObject footerFreeOffers;
	public GameObject gameOfferId;
	public GameObject googlePlusObj;
	public Texture2D googlePlusTexture;
	public Texture2D gameOfferIcon;
	/// <summary>
	/// Reset by ResetGame at the start of every run.
	/// </summary>
	public CarBalloon carBalloon;
	/// <summary>
	/// Map panels in a fixed order: index 0 is City, 1 Upstate, 2 Military and 3 Airport, as
	/// InitMaps assumes.
	/// </summary>
	public GameObject[] maps;
	[HideInInspector]
	public string currentCarName;
	[HideInInspector]
	public string selectedCarName;
	[HideInInspector]
	public CarController currentCar;
	[HideInInspector]
	public Pages currentPage;
	[HideInInspector]
	public int boxGamePrize;
	/// <summary>
	/// Waiting time in seconds before the next gift box; BtnGift lengthens it and ShowBox clamps it
	/// to giftBoxTimeMax.
	/// </summary>
	private int boxTimePeriod;
	/// <summary>
	/// Seconds since 1970 at which the gift box was last opened; a box is ready once lastBoxTime +
	/// boxTimePeriod has passed.
	/// </summary>
	private int lastBoxTime;
	private static MenuManager _ins;

	public static MenuManager ins
	{
		get
		{
			// Looked up once with FindObjectOfType and then cached, so the first access after the
			// object is gone searches the scene again.
			if (_ins == null)
			{
				_ins = (MenuManager)Object.FindObjectOfType(typeof(MenuManager));
			}
			return _ins;
		}
	}

	private void Awake()
	{
		Object.DontDestroyOnLoad(gameObject);
		// carsList is marked on its own so that it is kept across level loads as well, along with
		// this object.
		Object.DontDestroyOnLoad(carsList);
	}

	private void Start()
	{
		Debug.Log("lordetec--MenuManager--Start" + gameObject.name + "底部：" + footerButtons.gameObject.name);
		UIGrid grid = footerButtons.GetComponent<UIGrid>();
		// Footer cells widen with the aspect ratio: at 1920x1080 the ratio is about 1.78, giving
		// 1.78 * 55 + 55, about 153 units.
		grid.cellWidth = (float)Screen.width / Screen.height * 55f + 55f;
		grid.enabled = true;
		GetChild.Sprite(footerButtons, "BtnAchievements").spriteName = "icon_achievements";
		GetChild.Sprite(footerButtons, "BtnLeaderboards").spriteName = "icon_leaderboard";
		GetChild.Sprite(footerButtons, "BtnAchievements").MakePixelPerfect();
		GetChild.Sprite(footerButtons, "BtnLeaderboards").MakePixelPerfect();
		// The key contains today's date, so on a new day the lookup finds nothing, returns 0, and
		// BtnGift starts again from giftBoxTimeMin.
		boxTimePeriod = UserPrefs.GetInt("BoxTimePeriod" + System.DateTime.Today, 0);
		lastBoxTime = UserPrefs.GetInt("LastBoxTime", 0);
		currentCarName = UserPrefs.GetString("CurrentCar", "TaxiYellow");
		selectedCarName = currentCarName;
		// Shows the home page before InitMaps and SetCoin fill in the map buttons and the coin
		// footer.
		ChangePage(Pages.Home);
		InitMaps();
		SetCoin();
		SetGooglePlus();
		// Runs after the grid was sized and enabled above, then switches the grid off and hides or
		// moves several footer buttons.
		OnChinesizationMenu();
		SoundManager.ins.FadeInMusic();
	}

	private void Update()
	{
		// The hardware back key goes through the same path as the on-screen back button.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			BtnBack();
		}
	}

	/// <summary>
	/// Every page change starts from a blank screen, so each case only has to enable the panels
	/// that page needs.
	/// </summary>
	public void ChangePage(Pages page)
	{
		HideAllGui();
		currentPage = page;
		switch (page)
		{
		case Pages.Home:
			headerGui.SetActive(true);
			footerGui.SetActive(true);
			footerButtons.SetActive(true);
			homeGui.SetActive(true);
			btnLogin.SetActive(false);
			// Scores shown are those of the last played map held in MainManager.currentMap.
			GetChild.Label(homeGui, "BestScore").text = StatsManager.ins.GetHighScore(MainManager.currentMap).ToString();
			GetChild.Label(homeGui, "DailyScore").text = StatsManager.ins.GetDailyScore(MainManager.currentMap).ToString();
			ShowCurrentCar();
			SoundManager.ins.StopAllSounds();
			Analytics.LogScreen("Ana Sayfa");
			break;
		case Pages.Cars:
			headerGui.SetActive(true);
			carsGui.SetActive(true);
			carsList.SetActive(true);
			btnBack.SetActive(true);
			Analytics.LogScreen("Araba Seç");
			break;
		case Pages.Maps:
			headerGui.SetActive(true);
			mapsGui.SetActive(true);
			btnBack.SetActive(true);
			Analytics.LogScreen("Harita Seç");
			break;
		case Pages.Game:
			gameGui.SetActive(true);
			break;
		case Pages.GameOver:
			// Alpha is zeroed before the panel is activated, so the game over panel starts fully
			// transparent.
			gameOverGui.GetComponent<AnimatedAlpha>().alpha = 0f;
			headerGui.SetActive(true);
			footerGui.SetActive(true);
			gameOverGui.SetActive(true);
			btnBack.SetActive(true);
			// A banner is created only when ads have not been turned off; HideAllGui destroys it
			// on the next page change.
			if (!UserPrefs.GetBool("AdsHide"))
			{
				Mediation.CreateBanner(AdPlacement.GameOver);
			}
			break;
		case Pages.Pause:
			pauseGui.SetActive(true);
			break;
		case Pages.Loading:
			loadingGui.SetActive(true);
			break;
		}
	}

	/// <summary>
	/// Besides hiding panels, this removes any ad banner and clears the transient popup labels, so
	/// stale "+coin", "+score" or timer text never carries over to the next page.
	/// </summary>
	private void HideAllGui()
	{
		Mediation.DestroyBanner();
		GetChild.Label(footerCoin.gameObject, "Anim").text = string.Empty;
		airportTimer.text = string.Empty;
		headerGui.SetActive(false);
		footerGui.SetActive(false);
		footerButtons.SetActive(false);
		homeGui.SetActive(false);
		carsGui.SetActive(false);
		carShow.SetActive(false);
		mapsGui.SetActive(false);
		gameGui.SetActive(false);
		pauseGui.SetActive(false);
		loadingGui.SetActive(false);
		gameOverGui.SetActive(false);
		btnBack.SetActive(false);
		btnLogin.SetActive(false);
		carsList.SetActive(false);
		addScore.text = string.Empty;
		addCoin.text = string.Empty;
	}

	/// <summary>
	/// Rebuilds the preview by removing whatever sits under CarPivot and placing a fresh copy of
	/// the current car prefab there.
	/// </summary>
	public void ShowCurrentCar()
	{
		carShow.SetActive(true);
		Transform pivot = GetChild.Object(carShow, "CarPivot").transform;
		// Destroy is deferred to the end of the frame, so childCount does not shrink while this
		// loop runs.
		for (int i = 0; i < pivot.childCount; i++)
		{
			Object.Destroy(pivot.GetChild(i).gameObject);
		}
		// The prefab path is "Cars/" followed by currentCarName, so a car name must match a prefab
		// in Resources/Cars.
		GameObject car = Object.Instantiate(Resources.Load("Cars/" + currentCarName)) as GameObject;
		// The local transform is reset after parenting so the car sits exactly on the pivot with
		// the pivot's rotation and scale.
		car.transform.parent = pivot;
		car.transform.localPosition = Vector3.zero;
		car.transform.localRotation = Quaternion.identity;
		car.transform.localScale = Vector3.one;
	}

	/// <summary>
	/// Sets each map panel to the playable or the locked state from the unlock flags in UserPrefs;
	/// it is called again after each map purchase and after each game so the buttons and best
	/// scores stay current.
	/// </summary>
	public void InitMaps()
	{
		for (int i = 0; i < maps.Length; i++)
		{
			Maps map = Maps.City;
			if (i == 1)
			{
				map = Maps.Upstate;
			}
			if (i == 2)
			{
				map = Maps.Military;
			}
			if (i == 3)
			{
				map = Maps.Airport;
			}
			// The flag is keyed by the map's enum name; only index 0 (City) defaults to unlocked
			// when no flag has been stored.
			if (UserPrefs.GetBool(map.ToString(), i <= 0))
			{
				GetChild.Object(maps[i], "BtnBuy").SetActive(false);
				GetChild.Object(maps[i], "BtnPlay").SetActive(true);
				GetChild.Object(maps[i], "lock").SetActive(false);
				GetChild.Object(maps[i], "score").SetActive(true);
				GetChild.Label(maps[i], "score").text = StatsManager.ins.GetHighScore(map).ToString();
			}
			else
			{
				GetChild.Object(maps[i], "BtnBuy").SetActive(true);
				GetChild.Object(maps[i], "BtnPlay").SetActive(false);
				GetChild.Object(maps[i], "lock").SetActive(true);
				GetChild.Object(maps[i], "score").SetActive(false);
				if (map == Maps.Airport)
				{
					// n0 formats the price with group separators for the current culture, and the
					// bracketed tags color the coin symbol that follows it.
					GetChild.Label(maps[i], "BtnBuy", "Label").text = $"{airportPrice:n0}[FED518]©[-]";
				}
				else if (map == Maps.Military)
				{
					GetChild.Label(maps[i], "BtnBuy", "Label").text = $"{militaryPrice:n0}[FED518]©[-]";
				}
				else if (map == Maps.Upstate)
				{
					GetChild.Label(maps[i], "BtnBuy", "Label").text = $"{upstatePrice:n0}[FED518]©[-]";
				}
			}
		}
	}

	/// <summary>
	/// Chooses one reward box for the game over page. A ready gift box wins outright; otherwise a
	/// roll of 0 to 99 picks the rate box (below 30, at most three times through
	/// MainManager.rateShow), then a game offer (below 90), and the countdown gift box as a
	/// fallback.
	/// </summary>
	private void ShowBox()
	{
		HideBoxes();
		bool boxShown = false;
		// The stored period can exceed the maximum after BtnGift multiplies it, so it is clamped
		// here before any readiness check or countdown.
		if (boxTimePeriod > OnlineSettings.ins.settings.giftBoxTimeMax)
		{
			boxTimePeriod = OnlineSettings.ins.settings.giftBoxTimeMax;
		}
		int now = (int)UnbiasedTime.Instance.Now().Subtract(new System.DateTime(1970, 1, 1)).TotalSeconds;
		// Example: lastBoxTime 1000, period 600 and now 1700 give 1000 + 600 - 1700 = -100, so the
		// box is ready and opened at once.
		if (lastBoxTime + boxTimePeriod - now <= 0)
		{
			ShowGiftBox();
			return;
		}
		int roll = Random.Range(0, 100);
		// A roll of 30 or more skips the rate box; a roll below 30 whose rate pack is missing,
		// collected or hidden falls through to the game offer check because the roll is also below
		// 90.
		if (!boxShown && roll < 30 && MainManager.rateShow < 3)
		{
			FreePackData ratePack = OnlineSettings.GetFreePackWithID("rateUs");
			if (ratePack != null && !ratePack.collected && ratePack.show)
			{
				if (ratePack.coins > 0)
				{
					GetChild.Label(boxes, "Balloon", "Label").text = $"+{ratePack.coins:n0}[FED518]©[-]";
					GetChild.Object(boxes, "Balloon").SetActive(true);
				}
				else
				{
					GetChild.Object(boxes, "Balloon").SetActive(false);
				}
				GetChild.Object(boxes, "BoxRate").SetActive(true);
				MainManager.rateShow++;
				boxShown = true;
				Analytics.LogEvent("Kutular", "Yorum Yap", "Gösterildi");
			}
		}
		if (!boxShown && roll < 90)
		{
			GameOfferData gameOffer = GetGameOffer();
			if (gameOffer != null)
			{
				boxGamePrize = gameOffer.coins;
				GetChild.Label(boxes, "BoxGame", "Label").text = gameOffer.name;
				// The offer id is stored as the name of boxGameId so the button handler, BtnGame,
				// can pass it on to StoreManager.BtnGameOffers.
				ins.boxGameId.name = gameOffer.id;
				UITexture icon = GetChild.Texture(boxes, "BoxGame", "Icon");
				// Offers with their own texture use a 130 pixel icon; the fallback icon is drawn
				// at 100.
				if (gameOffer.texture != null)
				{
					icon.mainTexture = gameOffer.texture;
					icon.width = 130;
					icon.height = 130;
				}
				else
				{
					icon.mainTexture = gameOfferIcon;
					icon.width = 100;
					icon.height = 100;
				}
				if (boxGamePrize > 0)
				{
					GetChild.Label(boxes, "Balloon", "Label").text = $"+{boxGamePrize:n0}[FED518]©[-]";
					GetChild.Object(boxes, "Balloon").SetActive(true);
				}
				else
				{
					GetChild.Object(boxes, "Balloon").SetActive(false);
				}
				GetChild.Object(boxes, "BoxGame").SetActive(true);
				Analytics.LogEvent("Kutular", "Oyun İndir", "Gösterildi");
				boxShown = true;
			}
		}
		// Fallback: the gift box is shown disabled with its animation stopped, and the balloon
		// above it shows the countdown that GiftBoxTimer updates every second.
		if (!boxShown)
		{
			GetChild.Object(boxes, "BoxGift").SetActive(true);
			GetChild.Object(boxes, "BoxGift").animation.Stop();
			GetChild.Button(boxes, "BoxGift").isEnabled = false;
			GetChild.Object(boxes, "Balloon").SetActive(true);
			// Starts at once and repeats every second until GiftBoxTimer enables the box or
			// HideBoxes or ResetGame cancels it.
			InvokeRepeating("GiftBoxTimer", 0f, 1f);
		}
	}

	/// <summary>
	/// Fills the footer offer slot with one randomly chosen offer, or hides the slot when
	/// GetGameOffer finds none.
	/// </summary>
	public void FillWallGameOffers()
	{
		GameOfferData gameOffer = GetGameOffer();
		if (gameOffer == null)
		{
			footerFreeOffers.SetActive(false);
			return;
		}
		footerFreeOffers.SetActive(true);
		// As in ShowBox, the offer id is carried as the name of a GameObject.
		gameOfferId.name = gameOffer.id;
		GetChild.Label(footerFreeOffers, "Label").text = gameOffer.name;
		UITexture icon = GetChild.Texture(footerFreeOffers, "Icon");
		icon.mainTexture = (gameOffer.texture != null) ? gameOffer.texture : gameOfferIcon;
		GetChild.Label(footerFreeOffers, "Coins").text = (gameOffer.coins > 0) ? $"+{gameOffer.coins:n0}[FED518]©[-]" : string.Empty;
	}

	/// <summary>
	/// Picks one offer at random, weighted by its percent field: each eligible offer is added
	/// percent times to a pool and one entry is drawn. With percents 3 and 1 the pool holds four
	/// entries, so the first offer is drawn three times in four.
	/// </summary>
	public GameOfferData GetGameOffer()
	{
		if (OnlineSettings.ins.settings.gameOffers == null)
		{
			return null;
		}
		List<GameOfferData> offerPool = new List<GameOfferData>();
		for (int i = 0; i < OnlineSettings.ins.settings.gameOffers.Count; i++)
		{
			// Offers already collected, or whose package is installed on the device, are left out;
			// an offer with a percent of 0 or less is never added.
			if (!OnlineSettings.ins.settings.gameOffers[i].collected && !Sharing.IsAppInstalled(OnlineSettings.ins.settings.gameOffers[i].package))
			{
				for (int j = 0; j < OnlineSettings.ins.settings.gameOffers[i].percent; j++)
				{
					offerPool.Add(OnlineSettings.ins.settings.gameOffers[i]);
				}
			}
		}
		if (offerPool.Count > 0)
		{
			int index = Random.Range(0, offerPool.Count);
			return offerPool[index];
		}
		return null;
	}

	/// <summary>
	/// Makes the gift box clickable with its animation playing and hides the balloon that held the
	/// countdown.
	/// </summary>
	private void ShowGiftBox()
	{
		GetChild.Object(boxes, "BoxGift").SetActive(true);
		GetChild.Object(boxes, "BoxGift").animation.Play();
		GetChild.Button(boxes, "BoxGift").isEnabled = true;
		GetChild.Object(boxes, "Balloon").SetActive(false);
		Analytics.LogEvent("Kutular", "Hediye Kutusu", "Gösterildi");
	}

	/// <summary>
	/// Called every second by InvokeRepeating from ShowBox; when the time runs out it opens the box
	/// and stops its own repetition.
	/// </summary>
	private void GiftBoxTimer()
	{
		int now = (int)UnbiasedTime.Instance.Now().Subtract(new System.DateTime(1970, 1, 1)).TotalSeconds;
		float remaining = lastBoxTime + boxTimePeriod - now;
		if (remaining > 0f)
		{
			// Example: 3725 seconds left give hours 1, minutes floor(62.08) - 60 = 2 and seconds
			// 3725 - 3600 - 120 = 5, shown as 01:02:05.
			float hours = Mathf.Floor(remaining / 3600f);
			float minutes = Mathf.Floor(remaining / 60f) - hours * 60f;
			float seconds = Mathf.Floor(remaining) - hours * 3600f - minutes * 60f;
			string timeText = $"{hours:00}:{minutes:00}:{seconds:00}";
			GetChild.Label(boxes, "Balloon", "Label").text = timeText;
		}
		else
		{
			ShowGiftBox();
			CancelInvoke("GiftBoxTimer");
		}
	}

	/// <summary>
	/// Stops the countdown and hides every box, so a new box choice or a click on any box starts
	/// from a clean state.
	/// </summary>
	private void HideBoxes()
	{
		CancelInvoke("GiftBoxTimer");
		GetChild.Object(boxes, "Balloon").SetActive(false);
		GetChild.Object(boxes, "BoxGift").SetActive(false);
		GetChild.Object(boxes, "BoxVideo").SetActive(false);
		GetChild.Object(boxes, "BoxRate").SetActive(false);
		GetChild.Object(boxes, "BoxGame").SetActive(false);
	}

	/// <summary>
	/// Shows an interstitial only from the third launch on, when ads are enabled, when at least
	/// interstitialsMinInterval seconds have passed since the last one, and while today's count is
	/// below interstitialsDailyLimit.
	/// </summary>
	private void ShowAds()
	{
		if (MainManager.launchCount >= 3 && !UserPrefs.GetBool("AdsHide"))
		{
			int lastAdTime = UserPrefs.GetInt("LastAdShowedTime", 0);
			int now = (int)System.DateTime.Now.Subtract(new System.DateTime(1970, 1, 1)).TotalSeconds;
			// The daily counter is keyed by today's short date string, so a new day starts from a
			// count of 0.
			int dailyAdCount = UserPrefs.GetInt("DailyAdShow_" + System.DateTime.Now.ToShortDateString(), 0);
			if (lastAdTime + OnlineSettings.ins.settings.interstitialsMinInterval < now && dailyAdCount < OnlineSettings.ins.settings.interstitialsDailyLimit)
			{
				Mediation.DisplayInterstitial();
				// A new interstitial is requested right after one is displayed, so one can be
				// loaded for the next time.
				Mediation.RequestInterstitial();
				UserPrefs.SetInt("DailyAdShow_" + System.DateTime.Now.ToShortDateString(), dailyAdCount + 1);
				UserPrefs.SetInt("LastAdShowedTime", now);
			}
		}
	}

	/// <summary>
	/// Changes the run score by point and plays the popup; the total never drops below 0, while the
	/// popup still shows the raw change, such as "-50".
	/// </summary>
	public void AddScore(int point)
	{
		Security.score += point;
		if (Security.score < 0)
		{
			Security.score = 0;
		}
		if (point > 0)
		{
			addScore.text = "+" + point;
		}
		else
		{
			addScore.text = point.ToString();
		}
		scoreLabel.text = Security.score.ToString();
		addScoreAnim.Play();
	}

	/// <summary>
	/// Changes the coins earned in this run; unlike the score the total is not clamped at zero.
	/// Gains get a white popup and losses a red one, both set to alpha 0 before the animation
	/// plays.
	/// </summary>
	public void AddCoin(int newCoin)
	{
		Security.coin += newCoin;
		if (newCoin > 0)
		{
			addCoin.text = "+" + newCoin + "[FED518]©[-]";
			addCoin.color = new Color(1f, 1f, 1f, 0f);
		}
		else
		{
			addCoin.text = newCoin + "[FED518]©[-]";
			addCoin.color = new Color(1f, 0.1f, 0.1f, 0f);
		}
		coinLabel.text = Security.coin.ToString();
		addCoinAnim.Play();
	}

	/// <summary>
	/// A timer of -1 clears the label; any other value is shown as 00 followed by the value rounded
	/// to two digits, so 7.6 gives "00:08".
	/// </summary>
	public void SetTimer(float timer)
	{
		if (timer == -1f)
		{
			airportTimer.text = string.Empty;
		}
		else
		{
			airportTimer.text = $"{0:00}:{timer:00}";
		}
	}

	/// <summary>
	/// Compares MainManager.playerCoin with tmpCoin, the last value drawn in the footer, and shows
	/// the difference. Example: tmpCoin 500 and playerCoin 1500 show "+1000" and update the footer
	/// a second later; a loss updates it at once.
	/// </summary>
	public void RefreshCoin()
	{
		if (MainManager.playerCoin > MainManager.tmpCoin)
		{
			GetChild.Label(footerCoin.gameObject, "Anim").text = "+" + (MainManager.playerCoin - MainManager.tmpCoin);
			GetChild.Object(footerCoin.gameObject, "Anim").animation.Play("AddCoin");
			// A pending delayed SetCoin is cancelled by ResetGame's CancelInvoke if a run starts
			// within that second.
			Invoke("SetCoin", 1f);
		}
		else if (MainManager.playerCoin < MainManager.tmpCoin)
		{
			GetChild.Label(footerCoin.gameObject, "Anim").text = (MainManager.playerCoin - MainManager.tmpCoin).ToString();
			GetChild.Object(footerCoin.gameObject, "Anim").animation.Play("RemoveCoin");
			SetCoin();
		}
		else
		{
			SetCoin();
		}
	}

	/// <summary>
	/// Redraws tickets and coins in the footer and records them as the shown values, so the next
	/// RefreshCoin measures from here.
	/// </summary>
	private void SetCoin()
	{
		footerCoin.text = "[5bac2f]®[-]" + MainManager.playerTicket + "  [FED518]©[-]" + MainManager.playerCoin;
		MainManager.tmpCoin = MainManager.playerCoin;
		MainManager.tmpTicket = MainManager.playerTicket;
		// Open ticket popups are refreshed as well, so they show the same ticket count as the
		// footer.
		if (WheelManager.ins.popupState)
		{
			WheelManager.ins.RefreshTickets();
		}
		if (WordManager.ins.popupState)
		{
			WordManager.ins.RefreshTickets();
		}
		if (FindManager.ins.popupState)
		{
			FindManager.ins.RefreshTickets();
		}
	}

	public void BtnHome()
	{
		Debug.Log("lordetec--MenuManager--BtnHome");
		// Restores normal time and audio and marks the game as ended before going home, so
		// StartMusic's gameEnded check passes and play input is ignored.
		MyAdvertisementManager.OnShowInnerAds(10);
		Time.timeScale = 1f;
		MainManager.gameEnded = true;
		AudioListener.pause = false;
		SoundManager.ins.PlayFromPool(AudioType.UI_BACK);
		StartMusic();
		ChangePage(Pages.Home);
	}

	/// <summary>
	/// Closes the first open popup in a fixed priority order, network popup first; only when none
	/// is open does it act on the page itself. A message box of the Wait type swallows the press
	/// without closing.
	/// </summary>
	public void BtnBack()
	{
		if (NetworkManager.ins.popupState)
		{
			NetworkManager.ins.Close();
		}
		else if (MessageBox.popupState)
		{
			if (MessageBox.messageType != MessageBoxTypes.Wait)
			{
				MessageBox.Close();
			}
		}
		else if (PrizeBox.ins.popupState)
		{
			PrizeBox.ins.Close();
		}
		else if (GiftManager.ins.popupState)
		{
			GiftManager.ins.Close();
		}
		else if (DailyBonus.ins.popupState)
		{
			DailyBonus.ins.Close();
		}
		else if (StoreManager.ins.popupState)
		{
			StoreManager.ins.Close();
		}
		else if (SettingManager.ins.popupState)
		{
			SettingManager.ins.Close();
		}
		else if (BonusGamesManager.ins.popupState)
		{
			BonusGamesManager.ins.Close();
		}
		else if (WheelManager.ins.popupState)
		{
			WheelManager.ins.Close();
		}
		else if (FindManager.ins.popupState)
		{
			FindManager.ins.Close();
		}
		else if (WordManager.ins.popupState)
		{
			WordManager.ins.Close();
		}
		else if (StatsManager.ins.popupState)
		{
			StatsManager.ins.Close();
		}
		else if (continueBox.popupState)
		{
			continueBox.BtnNo();
		}
		else if (ExitBox.ins.popupState)
		{
			ExitBox.ins.Close();
		}
		else if (currentPage == Pages.Home)
		{
			// On the home page the press calls the static exit method of a Java bridge class with
			// the current Unity activity, so this branch depends on an Android build.
			new AndroidJavaClass("org.roid.sharp.ILBridge").CallStatic("exit", new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity"));
		}
		else if (currentPage == Pages.Game)
		{
			BtnPause();
		}
		else if (currentPage == Pages.Pause)
		{
			BtnResume();
		}
		else
		{
			// Any other page, such as Cars, Maps or GameOver, goes back to Home.
			ChangePage(Pages.Home);
			SoundManager.ins.PlayFromPool(AudioType.UI_BACK);
		}
	}

	public void BtnPause()
	{
		Debug.Log("lordetec--MenuManager--BtnPause");
		// Pausing is only possible during play; pressing it on another page does nothing.
		if (currentPage == Pages.Game)
		{
			MainManager.gamePaused = true;
			// Time.timeScale 0 freezes time-scaled updates and AudioListener.pause silences all
			// audio until BtnResume or BtnHome undoes both.
			Time.timeScale = 0f;
			AudioListener.pause = true;
			SoundManager.ins.PlayFromPool(AudioType.UI_BUTTON);
			ChangePage(Pages.Pause);
		}
	}

	public void BtnResume()
	{
		SoundManager.ins.PlayFromPool(AudioType.UI_BUTTON);
		MainManager.gamePaused = false;
		Time.timeScale = 1f;
		AudioListener.pause = false;
		ChangePage(Pages.Game);
	}

	public void BtnCars()
	{
		Debug.Log("lordetec--MenuManager--BtnCars");
		SoundManager.ins.PlayFromPool(AudioType.UI_BUTTON);
		ChangePage(Pages.Cars);
		// Scrolls the car list to the car in use and fills in its stats and buttons.
		ShowCar(currentCarName);
	}

	public void BtnMaps()
	{
		Debug.Log("lordetec--MenuManager--BtnMaps");
		SoundManager.ins.PlayFromPool(AudioType.UI_BUTTON);
		ChangePage(Pages.Maps);
	}

	public void BtnPlay()
	{
		Debug.Log("lordetec--MenuManager--BtnPlay");
		SoundManager.ins.PlayFromPool(AudioType.UI_BUTTON);
		// On the game over page this replays the last map; from elsewhere it opens map selection.
		if (currentPage == Pages.GameOver)
		{
			PlayGame(MainManager.currentMap);
		}
		else
		{
			ChangePage(Pages.Maps);
		}
	}

	public void BtnReplay()
	{
		Debug.Log("lordetec--MenuManager--BtnReplay");
		SoundManager.ins.PlayFromPool(AudioType.UI_BUTTON);
		AudioListener.pause = false;
		PlayGame(MainManager.currentMap);
	}

	public void BtnCity()
	{
		Debug.Log("lordetec--MenuManager--BtnCity");
		SoundManager.ins.PlayFromPool(AudioType.UI_BUTTON);
		PlayGame(Maps.City);
	}

	public void BtnUpstate()
	{
		Debug.Log("lordetec--MenuManager--BtnUpstate");
		SoundManager.ins.PlayFromPool(AudioType.UI_BUTTON);
		// An unlocked map starts at once; otherwise the price is taken from playerCoin and the
		// unlock saved, but the game is not started, so the player must press again to play.
		if (UserPrefs.GetBool(Maps.Upstate.ToString()))
		{
			PlayGame(Maps.Upstate);
		}
		else if (MainManager.playerCoin >= upstatePrice)
		{
			MainManager.playerCoin -= upstatePrice;
			UserPrefs.SetBool(Maps.Upstate.ToString(), boo: true);
			RefreshCoin();
			// InitMaps redraws the map panels so the bought map shows its play button.
			InitMaps();
		}
		else
		{
			MessageBox.Show("NotEnoughCoins", MessageBoxTypes.YesNo, AlertTypes.Warning);
			// The handler is added to the message box's static messageOk event, so choosing Yes
			// opens the coin store.
			MessageBox.messageOk += delegate
			{
				StoreManager.ins.Show(ListTypes.Coin);
			};
		}
	}

	public void BtnMilitary()
	{
		Debug.Log("lordetec--MenuManager--BtnMilitary");
		SoundManager.ins.PlayFromPool(AudioType.UI_BUTTON);
		if (UserPrefs.GetBool(Maps.Military.ToString()))
		{
			PlayGame(Maps.Military);
		}
		else if (MainManager.playerCoin >= militaryPrice)
		{
			MainManager.playerCoin -= militaryPrice;
			UserPrefs.SetBool(Maps.Military.ToString(), boo: true);
			RefreshCoin();
			InitMaps();
		}
		else
		{
			MessageBox.Show("NotEnoughCoins", MessageBoxTypes.YesNo, AlertTypes.Warning);
			MessageBox.messageOk += delegate
			{
				StoreManager.ins.Show(ListTypes.Coin);
			};
		}
	}

	public void BtnAirport()
	{
		Debug.Log("lordetec--MenuManager--BtnAirport");
		SoundManager.ins.PlayFromPool(AudioType.UI_BUTTON);
		if (UserPrefs.GetBool(Maps.Airport.ToString()))
		{
			PlayGame(Maps.Airport);
		}
		else if (MainManager.playerCoin >= airportPrice)
		{
			MainManager.playerCoin -= airportPrice;
			UserPrefs.SetBool(Maps.Airport.ToString(), boo: true);
			RefreshCoin();
			InitMaps();
		}
		else
		{
			MessageBox.Show("NotEnoughCoins", MessageBoxTypes.YesNo, AlertTypes.Warning);
			MessageBox.messageOk += delegate
			{
				StoreManager.ins.Show(ListTypes.Coin);
			};
		}
	}

	public void BtnGiftBox()
	{
		Debug.Log("lordetec--MenuManager--BtnGiftBox");
		GiftManager.ins.Show();
	}

	public void BtnStore()
	{
		Debug.Log("lordetec--MenuManager--BtnStore");
		StoreManager.ins.Show(ListTypes.Coin);
	}

	public void BtnSettings()
	{
		Debug.Log("lordetec--MenuManager--BtnSettings");
		MyAdvertisementManager.OnShowInnerAds(10);
		SettingManager.ins.Show();
	}

	public void BtnStats()
	{
		Debug.Log("lordetec--MenuManager--BtnStats");
		StatsManager.ins.Show();
	}

	/// <summary>
	/// Resets run state before the loading page appears, then loads the scene whose name equals the
	/// map's enum name.
	/// </summary>
	public void PlayGame(Maps map)
	{
		MainManager.currentMap = map;
		ResetGame();
		ChangePage(Pages.Loading);
		SoundManager.ins.FadeOutMusic();
		Application.LoadLevel(map.ToString());
	}

	/// <summary>
	/// Run-level reset: normal time, zero score and coin, difficulty 1, and CancelInvoke with no
	/// argument, which drops every pending Invoke on this component, including GameOver,
	/// StartMusic, SetCoin and GiftBoxTimer.
	/// </summary>
	public void ResetGame()
	{
		Time.timeScale = 1f;
		Security.score = 0;
		Security.coin = 0;
		coinLabel.text = "0";
		scoreLabel.text = "0";
		MainManager.gameEnded = false;
		MainManager.gamePaused = false;
		MainManager.difficulty = 1;
		Security.score = 0;
		carBalloon.Reset();
		CancelInvoke();
	}

	/// <summary>
	/// Ends the run, unless it has already ended, with a chance to continue. Example: a best score
	/// of 1000 gives a threshold of 800, so a score of 800 or more opens the continue box after a
	/// second; a lower score, or no best score yet, goes to GameOver instead.
	/// </summary>
	public void GameContinue()
	{
		if (!MainManager.gameEnded)
		{
			MainManager.gameEnded = true;
			// Coroutines and invokes of GameManager are stopped so no gameplay logic runs during
			// the one second delay.
			GameManager.ins.StopAllCoroutines();
			GameManager.ins.CancelInvoke();
			int highScore = StatsManager.ins.GetHighScore(MainManager.currentMap);
			if (highScore <= 0)
			{
				Invoke("GameOver", 1f);
			}
			else if (Security.score >= Mathf.Round(highScore * 0.8f))
			{
				Invoke("Continue", 1f);
			}
			else
			{
				Invoke("GameOver", 1f);
			}
		}
	}

	private void Continue()
	{
		continueBox.Show();
	}

	/// <summary>
	/// Ends the run with no offer to continue; the gameEnded flag makes a second call while the
	/// first is pending do nothing.
	/// </summary>
	public void GameEnd()
	{
		if (!MainManager.gameEnded)
		{
			MainManager.gameEnded = true;
			GameManager.ins.StopAllCoroutines();
			GameManager.ins.CancelInvoke();
			Invoke("GameOver", 1f);
		}
	}

	/// <summary>
	/// Game over sequence: count it for ads, show the page, bank the run's coins, show the result,
	/// store the score and offer a box. The score must be compared with the stored best and daily
	/// scores before SetScore saves it below.
	/// </summary>
	public void GameOver()
	{
		Debug.Log("lordetec--MenuManager--GameOver");
		MyAdvertisementManager.account++;
		// MyAdvertisementManager.account counts game overs, so the inner ad appears on every third
		// one.
		if (MyAdvertisementManager.account % 3 == 0)
		{
			MyAdvertisementManager.OnShowInnerAds(10);
		}
		ChangePage(Pages.GameOver);
		// The coins of the run are added to the player's balance here, and RefreshCoin animates
		// the gain in the footer.
		MainManager.playerCoin += Security.coin;
		RefreshCoin();
		GetChild.Object(gameOverGui, "NewRecord").SetActive(false);
		GetChild.Object(gameOverGui, "DailyRecord").SetActive(false);
		GetChild.Object(gameOverGui, "Score").SetActive(false);
		// Example: a best of 900, a daily best of 500 and a score of 700 show the daily record
		// panel; a score of 950 shows the new record panel instead.
		if (Security.score > StatsManager.ins.GetHighScore(MainManager.currentMap))
		{
			GetChild.Object(gameOverGui, "NewRecord").SetActive(true);
			GetChild.Label(gameOverGui, "NewRecord", "Score").text = Security.score.ToString();
			SoundManager.ins.PlayFromPool(AudioType.BEST_SCORE);
			// Music resumes after the result sound, through StartMusic, only if the run is still
			// over by then.
			Invoke("StartMusic", 3f);
		}
		else if (Security.score > StatsManager.ins.GetDailyScore(MainManager.currentMap))
		{
			GetChild.Object(gameOverGui, "DailyRecord").SetActive(true);
			GetChild.Label(gameOverGui, "DailyRecord", "Score").text = Security.score.ToString();
			GetChild.Label(gameOverGui, "DailyRecord", "Best").text = Localization.Get("BestScore") + " : " + StatsManager.ins.GetHighScore(MainManager.currentMap).ToString();
			SoundManager.ins.PlayFromPool(AudioType.DAILY_SCORE);
			Invoke("StartMusic", 2f);
		}
		else
		{
			GetChild.Object(gameOverGui, "Score").SetActive(true);
			GetChild.Label(gameOverGui, "Score", "Score").text = Security.score.ToString();
			GetChild.Label(gameOverGui, "Score", "Best").text = Localization.Get("BestScore") + " : " + StatsManager.ins.GetHighScore(MainManager.currentMap).ToString();
			SoundManager.ins.PlayFromPool(AudioType.GAME_OVER);
			Invoke("StartMusic", 1f);
		}
		StatsManager.ins.SetScore(MainManager.currentMap, Security.score);
		// Redraws the map panels so they show the updated best score.
		InitMaps();
		StopTrafficSounds();
		PGS.IncrementEvent("PGS_EVENT_SCORE_ID", Security.score);
		PGS.IncrementEvent("PGS_EVENT_COINS_ID", Security.coin);
		PGS.IncrementEvent("PGS_EVENT_NEARMISS_ID", GameManager.ins.nearmissCount);
		PGS.IncrementEvent("PGS_EVENT_NITRO_ID", GameManager.ins.nitroCount);
		Analytics.LogEvent("Oyun Bitti", "Coin", Security.coin.ToString());
		ShowBox();
		ShowAds();
	}

	/// <summary>
	/// Traffic cars are found anew each time, so only those in the loaded scene are silenced.
	/// </summary>
	private void StopTrafficSounds()
	{
		TrafficCar[] trafficCars = (TrafficCar[])Object.FindObjectsOfType(typeof(TrafficCar));
		foreach (TrafficCar trafficCar in trafficCars)
		{
			trafficCar.StopSound();
		}
	}

	private void StartMusic()
	{
		if (MainManager.gameEnded)
		{
			SoundManager.ins.FadeInMusic();
		}
	}

	public void LanguageChanged()
	{
		SetGooglePlus();
		if (UserPrefs.GetBool("Notifications", true))
		{
			MainManager.SetupAllNotifications();
		}
	}

	/// <summary>
	/// Entry point for a clicked list item; items without a CarController in their children are
	/// ignored.
	/// </summary>
	public void CarSelected(GameObject obj)
	{
		CarController car = obj.transform.GetComponentInChildren<CarController>();
		if (car != null)
		{
			CarSelected(car);
		}
	}

	/// <summary>
	/// Shows the stats and the set of buttons for a highlighted car. Stats map to sliders linearly:
	/// speed 80 gives a value of 0.8 and a label of 160, and capacity 4 gives a value of 0.2.
	/// </summary>
	public void CarSelected(CarController carValues)
	{
		currentCar = carValues;
		selectedCarName = currentCar.name;
		Debug.Log("lordetec--当前的车辆：" + selectedCarName + "是否解锁:" + currentCar.avaiable + "价格：" + currentCar.price);
		carName.text = Localization.Get(currentCar.name);
		speedSlider.GetComponent<UISlider>().value = currentCar.speed * 0.01f;
		GetChild.Label(speedSlider, "value").text = (currentCar.speed * 2).ToString();
		passengerSlider.GetComponent<UISlider>().value = currentCar.capacity * 0.05f;
		GetChild.Label(passengerSlider, "value").text = currentCar.capacity.ToString();
		// A stored value of 1 for the car's "_Gift" key shows the ribbon, and only on unlocked
		// cars.
		int giftState = UserPrefs.GetInt(currentCar.name + "_Gift");
		if (currentCar.avaiable)
		{
			ribbon.SetActive(giftState == 1);
			GetChild.Object(carListButtons, "BtnSelect").SetActive(true);
			GetChild.Object(carListButtons, "BtnBuy").SetActive(false);
			GetChild.Object(carListButtons, "BtnCoin").SetActive(false);
			GetChild.Object(carGiftButtons, "BtnRequestGift").SetActive(false);
			GetChild.Object(carGiftButtons, "BtnSendGift").SetActive(false);
			return;
		}
		ribbon.SetActive(false);
		GetChild.Object(carGiftButtons, "BtnRequestGift").SetActive(false);
		GetChild.Object(carGiftButtons, "BtnSendGift").SetActive(false);
		GetChild.Object(carListButtons, "BtnSelect").SetActive(false);
		// A locked car with a coin price offers the coin button; a car with price 0 or less offers
		// the buy button instead.
		if (currentCar.price > 0)
		{
			GetChild.Object(carListButtons, "BtnCoin").SetActive(true);
			GetChild.Object(carListButtons, "BtnBuy").SetActive(false);
			GetChild.Label(carListButtons, "BtnCoin", "Label").text = $"{currentCar.price:n0}[FED518]©[-]";
		}
		else
		{
			GetChild.Object(carListButtons, "BtnCoin").SetActive(false);
			GetChild.Object(carListButtons, "BtnBuy").SetActive(true);
		}
		// The buy button keeps its active state from above only when the car has a product id;
		// without one it is hidden, leaving a car with no price and no product with no purchase
		// button.
		if (currentCar.product != string.Empty)
		{
			GetChild.Label(carListButtons, "BtnBuy", "Label").text = "看视频";
		}
		else
		{
			GetChild.Object(carListButtons, "BtnBuy").SetActive(false);
		}
	}

	/// <summary>
	/// Makes the highlighted car the one in use, persists the choice, and moves on to map
	/// selection.
	/// </summary>
	public void BtnCarSelect()
	{
		Debug.Log("lordetec--MenuManager--BtnCarSelect");
		SoundManager.ins.PlayFromPool(AudioType.UI_BUTTON);
		currentCarName = currentCar.gameObject.name;
		UserPrefs.SetString("CurrentCar", currentCarName);
		Analytics.LogEvent("Arabalar", "Seçildi", currentCarName);
		ChangePage(Pages.Maps);
	}

	public void BtnCarCoin()
	{
		Debug.Log("lordetec--MenuManager--BtnCarCoin");
		if (currentCar == null)
		{
			return;
		}
		// Example: 1500 coins and a price of 1200 leave 300 coins and unlock the car; 1000 coins
		// open the not-enough-coins prompt instead.
		if (MainManager.playerCoin >= currentCar.price)
		{
			SoundManager.ins.PlayFromPool(AudioType.UI_BUTTON);
			MainManager.playerCoin -= currentCar.price;
			RefreshCoin();
			UnlockCurrentCar();
			Analytics.LogEvent("Arabalar", "Satın Alındı (Coin)", currentCar.name);
		}
		else
		{
			MessageBox.Show("NotEnoughCoins", MessageBoxTypes.YesNo, AlertTypes.Warning);
			MessageBox.messageOk += delegate
			{
				StoreManager.ins.Show(ListTypes.Coin);
			};
		}
	}

	/// <summary>
	/// Starts a store purchase for the car's product id; UnlockCarProduct unlocks the matching car.
	/// </summary>
	public void BtnCarBuy()
	{
		if (currentCar != null)
		{
			SoundManager.ins.PlayFromPool(AudioType.UI_BUTTON);
			StoreManager.ins.ProductPurchase(currentCar.product);
		}
	}

	/// <summary>
	/// Unlocks the highlighted car, redraws its buttons so the select button appears, and awards an
	/// achievement for two named cars.
	/// </summary>
	public void UnlockCurrentCar()
	{
		currentCar.UnlockCar();
		CarSelected(currentCar);
		if (currentCar.name == "Police")
		{
			PlayCenter.UnlockAchievement("PGS_ACHIEVEMENT_POLICE_ID");
		}
		if (currentCar.name == "TankBrown")
		{
			PlayCenter.UnlockAchievement("PGS_ACHIEVEMENT_TANK_ID");
		}
	}

	/// <summary>
	/// Highlights the named car in the list, then unlocks it; if no item has that name, currentCar
	/// is not changed by ShowCar and the previously highlighted car is unlocked.
	/// </summary>
	public void UnlockCar(string name)
	{
		ShowCar(name);
		UnlockCurrentCar();
	}

	public void GotoCar(string name)
	{
		ChangePage(Pages.Cars);
		ShowCar(name);
	}

	/// <summary>
	/// Finds the list item whose GameObject name equals the car name, centers the scroll view on it
	/// and selects it; an unknown name does nothing.
	/// </summary>
	public void ShowCar(string name)
	{
		GameObject carItem = GetChild.Object(GetChild.Object(carsList, "Scroll View", "UIGrid"), name);
		if (carItem != null)
		{
			carItem.GetComponent<UICenterOnClick>().OnClick();
			CarSelected(carItem);
		}
	}

	/// <summary>
	/// Unlocks every car in the list whose product id matches, checking the first child of each
	/// grid item.
	/// </summary>
	public void UnlockCarProduct(string productId)
	{
		GameObject grid = GetChild.Object(carsList, "Scroll View", "UIGrid");
		for (int i = 0; i < grid.transform.childCount; i++)
		{
			if (grid.transform.GetChild(i).GetChild(0) != null && grid.transform.GetChild(i).GetChild(0).GetComponent<CarController>().product == productId)
			{
				grid.transform.GetChild(i).GetChild(0).GetComponent<CarController>().UnlockCar();
			}
		}
	}

	public void ShowTutorial()
	{
		// Freezes the game while the tutorial is open; BtnHideTutorial restores time and saves
		// that the tutorial was shown.
		Time.timeScale = 0f;
		tutorialGui.SetActive(true);
	}

	public void BtnHideTutorial()
	{
		Time.timeScale = 1f;
		UserPrefs.SetBool("TutorialShowed", boo: true);
		tutorialGui.SetActive(false);
	}

	/// <summary>
	/// The pedal handlers forward presses and releases to the active car only while a run is live
	/// and not paused.
	/// </summary>
	public void BtnGasDown()
	{
		if (!MainManager.gameEnded && !MainManager.gamePaused)
		{
			CarController.ins.Gas(gas: true);
		}
	}

	public void BtnGasUp()
	{
		if (!MainManager.gameEnded && !MainManager.gamePaused)
		{
			CarController.ins.Gas(gas: false);
		}
	}

	public void BtnBreakDown()
	{
		if (!MainManager.gameEnded && !MainManager.gamePaused)
		{
			CarController.ins.Break(isBreaking: true);
		}
	}

	public void BtnBreakUp()
	{
		if (!MainManager.gameEnded && !MainManager.gamePaused)
		{
			CarController.ins.Break(isBreaking: false);
		}
	}

	/// <summary>
	/// A signed-in player is asked to confirm before signing out, and the profile widget is reset
	/// on confirmation; otherwise the rejected sign-in flag is cleared before a new sign-in
	/// attempt.
	/// </summary>
	public void BtnGoogleLogin()
	{
		if (PlayCenter.IsSignedIn())
		{
			SoundManager.ins.PlayFromPool(AudioType.UI_BACK);
			MessageBox.Show("SignoutConfirm", MessageBoxTypes.YesNo, AlertTypes.Warning);
			MessageBox.messageOk += delegate
			{
				PlayCenter.SignOut();
				GetChild.Texture(googlePlusObj, "Photo").mainTexture = googlePlusTexture;
				GetChild.Label(googlePlusObj, "Label").text = Localization.Get("Signin");
				GetChild.Object(googlePlusObj, "Logout").SetActive(false);
			};
		}
		else
		{
			SoundManager.ins.PlayFromPool(AudioType.UI_BUTTON);
			MainManager.rejectedSignIn = false;
			PlayCenter.Authenticate();
		}
	}

	/// <summary>
	/// Opening the gift box lengthens the next wait and records the time, then opens a random
	/// mini-game and a one-ticket prize. Period example with min 300, factor 2 and max 3600: 0
	/// becomes 300, then 600, 1200, 2400, 4800, which ShowBox clamps to 3600.
	/// </summary>
	public void BtnGift()
	{
		Debug.Log("lordetec--MenuManager--BtnGift");
		HideBoxes();
		if (boxTimePeriod == 0)
		{
			boxTimePeriod = OnlineSettings.ins.settings.giftBoxTimeMin;
		}
		else if (boxTimePeriod < OnlineSettings.ins.settings.giftBoxTimeMax)
		{
			boxTimePeriod *= OnlineSettings.ins.settings.giftBoxTimeFactor;
		}
		else
		{
			boxTimePeriod = OnlineSettings.ins.settings.giftBoxTimeMax;
		}
		UserPrefs.SetInt("BoxTimePeriod" + System.DateTime.Today, boxTimePeriod);
		lastBoxTime = (int)UnbiasedTime.Instance.Now().Subtract(new System.DateTime(1970, 1, 1)).TotalSeconds;
		UserPrefs.SetInt("LastBoxTime", lastBoxTime);
		// Random.Range with int bounds excludes 4, so 0 opens WordManager, 1 opens FindManager,
		// and 2 or 3 open WheelManager, half of all rolls.
		int game = Random.Range(0, 4);
		if (game == 0)
		{
			WordManager.ins.Show();
		}
		else if (game == 1)
		{
			FindManager.ins.Show();
		}
		else
		{
			WheelManager.ins.Show();
		}
		// A one-ticket prize is shown together with the mini-game popup.
		PrizeItem prizeItem = new PrizeItem();
		prizeItem.prizeType = PrizeTypes.Ticket;
		prizeItem.prize = 1;
		PrizeBox.ins.Show(prizeItem);
		Analytics.LogEvent("Kutular", "Hediye Kutusu", "Tıklandı");
	}

	public void BtnVideo()
	{
		HideBoxes();
		StoreManager.ins.BtnVideo();
		Analytics.LogEvent("Kutular", "Video İzle", "Tıklandı");
	}

	public void BtnRate()
	{
		HideBoxes();
		StoreManager.ins.BtnRate();
		Analytics.LogEvent("Kutular", "Yorum Yap", "Tıklandı");
	}

	public void BtnMoreGames()
	{
		Application.OpenURL(MainManager.moreGamesUrl);
		Analytics.LogEvent("Menu Butonları", "Diğer Oyunlar", string.Empty);
	}

	public void BtnGame(GameObject id)
	{
		HideBoxes();
		StoreManager.ins.BtnGameOffers(id);
		Analytics.LogEvent("Kutular", "Oyun İndir", id.name);
	}

	public void BtnAchievements()
	{
		Debug.Log("lordetec--MenuManager--BtnAchievements");
		Analytics.LogEvent("Menu Butonları", "Başarılar", string.Empty);
		SoundManager.ins.PlayFromPool(AudioType.UI_BUTTON);
		PlayCenter.ShowAchievements();
	}

	public void BtnLeaderBoard()
	{
		Debug.Log("lordetec--MenuManager--BtnLeaderBoard");
		Analytics.LogEvent("Menu Butonları", "Skor Tablosu", string.Empty);
		SoundManager.ins.PlayFromPool(AudioType.UI_BUTTON);
		PlayCenter.ShowLeaderboards();
	}

	public void BtnMissions()
	{
		Debug.Log("lordetec--MenuManager--BtnMissions");
		Analytics.LogEvent("Menu Butonları", "Görevler", string.Empty);
		SoundManager.ins.PlayFromPool(AudioType.UI_BUTTON);
		PlayCenter.ShowMissions();
	}

	/// <summary>
	/// Handlers are added on enable and removed on disable in matching pairs, so a disabled menu
	/// gets no sign-in or quest callbacks.
	/// </summary>
	private void OnEnable()
	{
		GarnodorManager.authenticationSucceededEvent += AuthenticationSucceeded;
		GarnodorManager.authenticationFailedEvent += AuthenticationFailed;
		GarnodorManager.userSignedOutEvent += SignOutSucceeded;
		GarnodorManager.questClaimedRewardsForQuestMilestoneEvent += QuestCompleted;
	}

	private void OnDisable()
	{
		GarnodorManager.authenticationSucceededEvent -= AuthenticationSucceeded;
		GarnodorManager.authenticationFailedEvent -= AuthenticationFailed;
		GarnodorManager.userSignedOutEvent -= SignOutSucceeded;
		GarnodorManager.questClaimedRewardsForQuestMilestoneEvent -= QuestCompleted;
	}

	private void QuestCompleted(QuestMilestone quest)
	{
		StartCoroutine(ClaimQuest(quest));
	}

	/// <summary>
	/// Shows the prizes of a claimed quest one after another. rewardData is a JSON object of string
	/// pairs: "unlockcar" gives a free car by name, while "wincoins" and "wintickets" carry amounts
	/// that int.Parse reads, so a non-numeric amount throws. Other keys show nothing but still
	/// count toward the total.
	/// </summary>
	private System.Collections.IEnumerator ClaimQuest(QuestMilestone quest)
	{
		Dictionary<string, string> rewardData = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, string>>(quest.rewardData);
		if (rewardData != null)
		{
			int rewardCount = 0;
			foreach (KeyValuePair<string, string> reward in rewardData)
			{
				string key = reward.Key;
				string value = reward.Value;
				bool visible = false;
				rewardCount++;
				PrizeItem prizeItem = new PrizeItem();
				if (key == "unlockcar")
				{
					prizeItem.prizeType = PrizeTypes.FreeCar;
					prizeItem.car = value;
					visible = true;
				}
				else if (key == "wincoins")
				{
					prizeItem.prizeType = PrizeTypes.Coin;
					prizeItem.prize = int.Parse(value);
					visible = true;
				}
				else if (key == "wintickets")
				{
					prizeItem.prizeType = PrizeTypes.Ticket;
					prizeItem.prize = int.Parse(value);
					visible = true;
				}
				if (visible)
				{
					PrizeBox.ins.Show(prizeItem);
					// Every shown prize except one in the last entry is closed after two seconds,
					// with half a second before the next, so the final prize stays open for the
					// player to close.
					if (rewardCount < rewardData.Count)
					{
						yield return new WaitForSeconds(2f);
						PrizeBox.ins.Close();
						yield return new WaitForSeconds(0.5f);
					}
				}
			}
		}
	}

	/// <summary>
	/// Overload with no argument for events that give no player id; it forwards to the version
	/// taking the id.
	/// </summary>
	private void AuthenticationSucceeded()
	{
		AuthenticationSucceeded(string.Empty);
	}

	private void AuthenticationSucceeded(string playerID)
	{
		MainManager.rejectedSignIn = false;
		SetGooglePlus();
	}

	/// <summary>
	/// A failed sign-in and a sign-out both set rejectedSignIn, while a success clears it; each
	/// then redraws the profile widget.
	/// </summary>
	private void AuthenticationFailed(int errorCode)
	{
		MainManager.rejectedSignIn = true;
		SetGooglePlus();
	}

	private void SignOutSucceeded()
	{
		MainManager.rejectedSignIn = true;
		SetGooglePlus();
	}

	/// <summary>
	/// Shows the signed-in player's name and a logout button and starts loading the avatar, or the
	/// sign-in label and the default photo when no one is signed in.
	/// </summary>
	public void SetGooglePlus()
	{
		if (PlayCenter.IsSignedIn())
		{
			MainManager.playerName = PGS.GetLocalPlayerInfo().name;
			GetChild.Label(googlePlusObj, "Label").text = MainManager.playerName;
			GetChild.Object(googlePlusObj, "Logout").SetActive(true);
			StartCoroutine(DownloadGooglePlusPhoto());
		}
		else
		{
			if (googlePlusTexture != null)
			{
				GetChild.Texture(googlePlusObj, "Photo").mainTexture = googlePlusTexture;
			}
			GetChild.Label(googlePlusObj, "Label").text = Localization.Get("Signin");
			GetChild.Object(googlePlusObj, "Logout").SetActive(false);
		}
	}

	/// <summary>
	/// Loads the avatar from the player's avatar URL; on an error the current photo is left as it
	/// is, and a loaded photo is drawn at 47 by 47.
	/// </summary>
	private System.Collections.IEnumerator DownloadGooglePlusPhoto()
	{
		if (PlayCenter.IsSignedIn())
		{
			WWW photo = new WWW(PGS.GetLocalPlayerInfo().avatarUrl);
			yield return photo;
			if (photo.error == null)
			{
				UITexture photoTexture = GetChild.Texture(googlePlusObj, "Photo");
				photoTexture.mainTexture = photo.texture;
				photoTexture.width = 47;
				photoTexture.height = 47;
			}
		}
	}

	private void OnChinesizationMenu()
	{
		// The footer grid is turned off before the buttons below are hidden and BtnStore is moved
		// by hand into the slot of BtnGiftBox.
		if (footerButtons.GetComponent<UIGrid>())
		{
			footerButtons.GetComponent<UIGrid>().enabled = false;
		}
		footerButtons.transform.Find("BtnGiftBox").gameObject.SetActive(false);
		footerButtons.transform.Find("BtnMissions").gameObject.SetActive(false);
		footerButtons.transform.Find("BtnAchievements").gameObject.SetActive(false);
		footerButtons.transform.Find("BtnLeaderboards").gameObject.SetActive(false);
		footerButtons.transform.Find("FreeOffers/BtnInvite").gameObject.SetActive(false);
		Vector3 localPosition = footerButtons.transform.Find("BtnGiftBox").localPosition;
		footerButtons.transform.Find("BtnStore").localPosition = localPosition;
		// Zero scale keeps the invite button and its balloon invisible even if something activates
		// them again.
		footerButtons.transform.Find("FreeOffers/BtnInvite").localScale = Vector3.zero;
		footerButtons.transform.Find("FreeOffers/Balloon").localScale = Vector3.zero;
		carsGui.transform.Find("BottomLeft/BtnSendGift").gameObject.SetActive(false);
		Debug.Log("lordetec--MenuManager--Cars:" + carsGui.gameObject.name);
	}

	/// <summary>
	/// Unlike BtnResume this acts only on the Game page, where it clears the pause flag, restores
	/// time and audio, and redraws the game page.
	/// </summary>
	public void NewBtnResume()
	{
		Debug.Log("lordetec--MenuManager--NewBtnResume");
		if (currentPage == Pages.Game)
		{
			SoundManager.ins.PlayFromPool(AudioType.UI_BUTTON);
			MainManager.gamePaused = false;
			Time.timeScale = 1f;
			AudioListener.pause = false;
			ChangePage(Pages.Game);
		}
	}
}
