/*
 * Keeps a single settings object that lasts across scene loads. Awake restores the JSON last saved
 * in UserPrefs and starts a web sync when that copy is stale, and Start raises settingsReady and
 * fetches icons. A sync replaces the settings only when the MD5 of the response differs from the
 * stored hash. It then saves them, raises settingsChanged, reapplies the locally stored prices and
 * flags, and downloads the icons again.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using Newtonsoft.Json;

using CyraRex;

public class OnlineSettings : MonoBehaviour {

	public static OnlineSettings ins;

	/// <summary>
	/// Only one sync request runs at a time; a call made while one is pending ends without doing
	/// anything.
	/// </summary>
	public static bool isUpdating;
	public static bool onlineUpdate;
	public static event settingsChangedHandler  settingsChanged;
	public delegate void settingsChangedHandler();
	public static event settingsReadyHandler  settingsReady;
	public delegate void settingsReadyHandler();

	public string[] skus;

	public List<CoinPackData> coinPacks;
	public List<TicketPackData> ticketPacks;
	public List<CarPackData> carPacks;

	public SettingsData settings;

	void Awake (){

		// A second copy destroys its own GameObject and returns, so only the first instance
		// survives scene loads.
		if (!ins) {
			
			ins = this;
			
		} else {
			
			DestroyObject(this.gameObject);
			return;
		}
		
		DontDestroyOnLoad(this.gameObject);
		
		this.name = "OnlineSettings";

		string savedSettings = UserPrefs.GetString("Settings");

		if (savedSettings != string.Empty){
			
			try {
				
				SettingsData onlineSetting = JsonConvert.DeserializeObject<SettingsData>(savedSettings);
				settings = onlineSetting;
				
				PresetSettings();
				
			} catch {
				
				Debug.Log ("Settings deserilization error");
				
			}
		}

		// Local seconds since 1970. For example, a stored localTimeStamp of 1000 triggers a sync
		// at 1011, since 1010 < 1011, but not at 1010.
		int timeStamp = (int)DateTime.Now.Subtract (new DateTime (1970, 1, 1)).TotalSeconds;

		if (settings.localTimeStamp + 10 < timeStamp) {

			UpdateSettings();
		}
	}

	void Start () {

		// Raised in Start rather than Awake so that scene components subscribing in OnEnable, such
		// as NetworkManager, are already registered.
		if (settingsReady != null) {

			settingsReady();
		}

		StartCoroutine(DownloadTextures());
	}

	public void UpdateSettings () {

		StartCoroutine(UpdateSettingsFromWeb());
	}

	IEnumerator UpdateSettingsFromWeb () {
	
		if (!isUpdating) {
			
			isUpdating = true;
		
			WWWForm form = new WWWForm();
			form.AddField("os", "android");
			form.AddField("name", MainManager.playerName);
			form.AddField("game_version", MainManager.gameVersionCode.ToString());
			form.AddField("advertising_id", CyraRex.Analytics.AdvertisingID);
			form.AddField("token", MainManager.pushToken);
			form.AddField("referrer", MainManager.referrer);
			form.AddField("sync_type", "ALL");

			if (PlayCenter.IsSignedIn()){
				form.AddField("gpgs_id", CyraRex.PGS.GetLocalPlayerInfo().playerId);
			}
			
			WWW www = new WWW("https://settings.example/looptaxi/sync.php", form);
			yield return www;
			
			isUpdating = false;
			
			if (www.error == null) {
					
				try {

					int timeStamp = (int)DateTime.Now.Subtract (new DateTime (1970, 1, 1)).TotalSeconds;

					SettingsData onlineSetting = JsonConvert.DeserializeObject<SettingsData>(www.text);
							
					if (onlineSetting != null){

						// The hash covers the raw response text, so any change in the payload
						// counts as new settings. When the hash matches, nothing is saved, and the
						// stored localTimeStamp keeps its older value.
						onlineSetting.hash = Security.Md5Sum(www.text);
						onlineSetting.localTimeStamp = timeStamp;

						onlineUpdate = true;

						if (settings.hash != onlineSetting.hash){
							
							settings = onlineSetting;
							UserPrefs.SetString("Settings", JsonConvert.SerializeObject(settings));

							// Listeners run before PresetSettings, so the collected and started
							// flags on freePacks and gameOffers are still false here.
							if (settingsChanged != null)
							    settingsChanged();

							PresetSettings();

							StartCoroutine(DownloadTextures());
						}

					} else {

						UnityEngine.Debug.Log ("gecersiz onlinesettings datasi");
					}
						
				} catch (Exception ex) {
						
					UnityEngine.Debug.Log("gecersiz onlinesettings datasi");
					UnityEngine.Debug.Log(ex.Message);
					UnityEngine.Debug.Log(ex.StackTrace);
					UnityEngine.Debug.Log(www.text);
				}
				
			} else {

				UnityEngine.Debug.Log ("OnlineSettings" + " : " + www.error);
			}
			
		}
	}

	/// <summary>
	/// Returns the first pack whose id matches, or null when there is no instance, no list or no
	/// match. The other getters follow the same rule.
	/// </summary>
	public static CoinPackData GetCoinPackWithID(string id){
		
		if (ins != null && ins.coinPacks != null){
			
			if (ins.coinPacks.Exists (i => i.id == id)) {
				
				return ins.coinPacks.Find (i => i.id == id);
			}
		}

		return null;
	}

	public static TicketPackData GetTicketPackWithID(string id){
		
		if (ins != null && ins.ticketPacks != null) {

			if (ins.ticketPacks.Exists(i => i.id == id)){
				
				return ins.ticketPacks.Find (i => i.id == id);
			}
		}

		return null;
	}

	public static CarPackData GetCarPackWithID(string id){
		
		if (ins != null && ins.carPacks != null) {
			
			if (ins.carPacks.Exists(i => i.id == id)){
				
				return ins.carPacks.Find (i => i.id == id);
			}
		}
		
		return null;
	}

	public static FreePackData GetFreePackWithID(string id){

		// The id "watchVideo" always yields null, even if a free pack with that id exists.
		if (id == "watchVideo")
			return null;

		if (ins != null && ins.settings != null && ins.settings.freePacks != null) {
			
			if (ins.settings.freePacks.Exists(i => i.id == id)){
				
				return ins.settings.freePacks.Find (i => i.id == id);
			}
		}

		return null;
	}

	public static GameOfferData GetGameOfferWithID(string id){

		if (ins != null && ins.settings != null && ins.settings.gameOffers != null) {
			
			if (ins.settings.gameOffers.Exists(i => i.id == id)){
				
				return ins.settings.gameOffers.Find (i => i.id == id);
			}
		}

		return null;
	}
	
	/// <summary>
	/// Restores per-device state that the JSON does not carry. Prices are read from id + "_Price",
	/// defaulting to the localized "Buy", and collected flags from the bare id, so a free pack and
	/// a game offer that share an id read the same key. Car packs are left unchanged.
	/// </summary>
	public void PresetSettings(){

		if (coinPacks != null) {

			foreach (CoinPackData item in coinPacks){
				
				item.price = UserPrefs.GetString (item.id + "_Price", Localization.Get ("Buy"));
			}
		}
		
		if (ticketPacks != null) {

			foreach (TicketPackData item in ticketPacks){
				
				item.price = UserPrefs.GetString (item.id + "_Price", Localization.Get ("Buy"));
			}
		}

		if (settings.freePacks != null) {
			
			foreach (FreePackData item in settings.freePacks){
				
				item.collected = UserPrefs.GetBool (item.id, false);
			}
		}

		if (settings.gameOffers != null) {
			
			foreach (GameOfferData item in settings.gameOffers){
				
				item.started = UserPrefs.GetBool (item.id + "_Started", false);
				item.collected = UserPrefs.GetBool (item.id, false);
			}
		}
	}

	IEnumerator DownloadTextures(){

		bool changed = false;

		if (settings.gameOffers != null){
			
			foreach (GameOfferData item in settings.gameOffers){
				
				// Icons load one after another; a failed download leaves that texture null.
				WWW www = new WWW(item.icon);
				yield return www;
				
				if (www.error == null){
					
					item.texture = www.texture;
					changed = true;
				}
			}
		}

		// The offer wall is refilled only when at least one icon loaded and the Menu scene is
		// active.
		if ((changed) && (UnityEngine.Application.loadedLevelName == "Menu"))
			MenuManager.ins.FillWallGameOffers();

		if (settings.exitApps != null){

			// Installed apps are collected here and removed after the loop, because removing from
			// a list inside its own foreach throws.
			List<ExitApp> remove = new List<ExitApp>();

			foreach (ExitApp item in settings.exitApps){

				// no need if installed already
				if (CyraRex.Sharing.IsAppInstalled(item.url)){

					remove.Add(item);

				} else {

					WWW www = new WWW(item.icon);
					yield return www;
					
					if (www.error == null){
						
						item.iconTexture = www.texture;
					}
				}
			}

			foreach (ExitApp item in remove){
				
				settings.exitApps.Remove(item);
			}
		}

		yield break;
	    }
	}
