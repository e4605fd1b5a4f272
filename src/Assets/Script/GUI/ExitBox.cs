/*
 * Exit confirmation popup that also lists other apps taken from OnlineSettings. SettingsChanged
 * rebuilds that list on Start, on every Show and whenever the settings arrive or change. BtnYes
 * quits the application, and tapping a listed app opens its URL.
 */
using UnityEngine;

public class ExitBox : MonoBehaviour {
	public GameObject exitBoxGui;
	public GameObject freeGames;
	public GameObject appItem;
	[HideInInspector]
	public bool popupState;

	private Animator anim;

	//Instance
	static ExitBox _ins;
	public static ExitBox ins { get { if(_ins==null){_ins = FindObjectOfType<ExitBox>();} return _ins; } }

	void Start() {
		anim = exitBoxGui.GetComponent<Animator> ();

		SettingsChanged ();
	}
	
	void OnEnable() {
		// The handlers are attached only while this component is enabled and are removed again in
		// OnDisable.
		OnlineSettings.settingsReady += SettingsChanged;
		OnlineSettings.settingsChanged += SettingsChanged;
	}
	
	void OnDisable() {
		OnlineSettings.settingsReady -= SettingsChanged;
		OnlineSettings.settingsChanged -= SettingsChanged;
	}

	void SettingsChanged() {
		for (int i=0; i<freeGames.transform.childCount; i++) {
			// Every child not named "item" is destroyed. The clones below are named "newItem", so
			// a later rebuild removes them as long as they share this parent.
			if (freeGames.transform.GetChild (i).name != "item") {
				Destroy (freeGames.transform.GetChild (i).gameObject);
			}
		}

		if (OnlineSettings.ins.settings.exitApps != null) {
			foreach(ExitApp app in OnlineSettings.ins.settings.exitApps) {
				GameObject appIt = Instantiate (appItem) as GameObject;
				appIt.name = "newItem";
				appIt.transform.parent = appItem.transform.parent;
				appIt.transform.localScale = Vector3.one;
				appIt.transform.localPosition = Vector3.zero;
				appIt.SetActive (true);

				if (app.iconTexture != null) {
					UITexture texture = GetChild.Texture (appIt, "icon");
					texture.mainTexture = app.iconTexture;
					// Downloaded icons are forced to 100 by 100.
					texture.height = 100;
					texture.width = 100;
				}

				GetChild.Label (appIt, "name").text = app.name;
				GetChild.Label (appIt, "url").text = app.url;
			}
		}

		freeGames.GetComponent<UIGrid> ().enabled = true;
	}

	public void GotoApp (GameObject obj) {
		// The URL is read back from the tapped item's "url" label, which SettingsChanged filled.
		string url = GetChild.Label (obj, "url").text;
		Application.OpenURL(url);
	}
	
	public void BtnYes() {
		SoundManager.ins.PlayFromPool(AudioType.UI_BUTTON);
		Application.Quit();
	}
	
	public void Show() {
		SettingsChanged ();
		SoundManager.ins.PlayFromPool(AudioType.UI_BUTTON);
		exitBoxGui.SetActive(true);
		anim.Play("PopupOpen");
		popupState = true;
	}
	
	public void Close() {
		SoundManager.ins.PlayFromPool(AudioType.UI_BACK);
		anim.Play("PopupClose");
		popupState = false;
	}
}
