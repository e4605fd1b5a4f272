/*
 * Plain data classes filled by Json.NET from the settings response. Fields marked NonSerialized
 * hold runtime state set by OnlineSettings from UserPrefs or downloaded icons, and they are left
 * out of the saved JSON.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class SettingsData {

	/// <summary>
	/// MD5 of the raw response, set locally on each sync and compared to decide whether to replace
	/// the settings.
	/// </summary>
	public string hash;

	public List<FreePackData> freePacks;
	public List<GameOfferData> gameOffers;
	public List<ExitApp> exitApps;

	public int interstitialsDailyLimit;
	public int interstitialsMinInterval;

	public int giftBoxTimeMin;
	public int giftBoxTimeMax;
	public int giftBoxTimeFactor;

	/// <summary>
	/// Local seconds since 1970 of the last stored sync; Awake syncs again once this is more than
	/// 10 seconds old.
	/// </summary>
	public int localTimeStamp;

	public string networkNo = string.Empty;
	/// <summary>
	/// When networkBanner stays empty, NetworkManager skips the banner.
	/// </summary>
	public string networkBanner = string.Empty;
	public string networkKey = string.Empty;
	public string networkPackage = string.Empty;
	public string networkUrl = string.Empty;
}

[Serializable]
public class CoinPackData {

	public string id;
	public int coins;

	/// <summary>
	/// Shown until PresetSettings overwrites it with a stored price or the localized "Buy".
	/// </summary>
	[NonSerialized]
	public string price = "BUY";
}

[Serializable]
public class TicketPackData {

	public string id;
	public int tickets;

	[NonSerialized]
	public string price = "BUY";
}

[Serializable]
public class CarPackData {

	public string id;
	public string name;

	[NonSerialized]
	public string price = "BUY";
}

[Serializable]
public class FreePackData {

	public string id;
	public int coins;
	public bool show;

	[NonSerialized]
	public bool collected;
}

[Serializable]
public class GameOfferData {

	public string id;
	public string name;
	public string package;
	public string url;
	public string icon;
	public int coins;
	public int percent;

	[NonSerialized]
	public Texture2D texture;

	[NonSerialized]
	public bool started;

	[NonSerialized]
	public bool collected;
}

[Serializable]
public class ExitApp {

	public string name;
	public string icon;
	public string image;
	public float rating;
	public string url;

	[NonSerialized]
	public Texture2D iconTexture;
}
