/*
 * Shows a one-time banner popup once online settings arrive. CheckNetwork runs on settingsReady
 * and settingsChanged and downloads the banner image when the target app is not installed. The
 * popup opens only in the Menu scene, and Show saves a flag under networkKey so later checks skip
 * it.
 */
using UnityEngine;
using System.Collections;

public class NetworkManager : MonoBehaviour {

	public UITexture banner;

	[HideInInspector]
	public bool popupState;
	private bool showed;

	private Animator anim;

	private static NetworkManager _ins;
	/// <summary>
	/// Finds the scene's instance on first access and caches it for later calls.
	/// </summary>
	public static NetworkManager ins {
		get {
			if (_ins == null)
			{
				_ins = FindObjectOfType(typeof(NetworkManager)) as NetworkManager;
			}
			return _ins;
		}
	}

	void Start () {

		anim = GetComponent<Animator>();
	}

	void OnEnable(){

		OnlineSettings.settingsReady += CheckNetwork;
		OnlineSettings.settingsChanged += CheckNetwork;
	}

	void OnDisable(){

		OnlineSettings.settingsReady -= CheckNetwork;
		OnlineSettings.settingsChanged -= CheckNetwork;
	}

	public void CheckNetwork(){

		// All four must hold: the target package is not installed, the banner has not been shown
		// this session, a banner URL is set, and no flag is saved under networkKey.
		if ((!CyraRex.Sharing.IsAppInstalled(OnlineSettings.ins.settings.networkPackage)) && (!showed) && (OnlineSettings.ins.settings.networkBanner != string.Empty) && (!UserPrefs.GetBool(OnlineSettings.ins.settings.networkKey, false))){

			StartCoroutine(DownloadBanner());
		}

	}

	public void Show () {

		SoundManager.ins.PlayFromPool(AudioType.UI_BUTTON);

		UserPrefs.SetBool(OnlineSettings.ins.settings.networkKey, true);

		popupState = true;
		showed = true;
		anim.Play ("PopupOpen");
	}

	public void Close () {

		SoundManager.ins.PlayFromPool(AudioType.UI_BACK);

		popupState = false;
		anim.Play ("PopupClose");
	}

	public void BtnBanner () {

		Close();
		Application.OpenURL(OnlineSettings.ins.settings.networkUrl);
	}

	private IEnumerator DownloadBanner(){

		WWW www = new WWW(OnlineSettings.ins.settings.networkBanner);
		yield return www;

		if (www.error == null){

			banner.mainTexture = www.texture;
			banner.MakePixelPerfect();

			if (Application.loadedLevelName == "Menu")
				Show();
		}
	}
}
