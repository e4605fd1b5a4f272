/*
 * Continue popup shown at game over, with a three-second countdown that calls BtnNo when it runs
 * out. BtnYes pauses time and plays a video ad through an Android bridge. A finished video reloads
 * the current level to continue; a failed video, a refusal or a timeout closes the popup and calls
 * MenuManager's GameOver.
 */
using UnityEngine;

public class ContinueBox : MonoBehaviour {
	public UILabel ticketLabel;
	public UISlider timerSlider;
	[HideInInspector]
	public bool popupState;

	private Animator anim;
	private int continueCount;
	private int ticketCount;
	private bool timer;
	private float timeLeft;

	void Start() {
		anim = GetComponent<Animator>();
		
		GetChild.Object(gameObject, "Popup").SetActive(false);
		GetComponent<UIPanel>().alpha = 0f;
	}

	private void CalculateTicket() {
		// The cost doubles with each continue: continueCount 0 gives 2^1 = 2, 1 gives 4 and 2
		// gives 8.
		ticketCount = (int) Mathf.Pow (2, continueCount + 1);
	}

	private void Update() {
		if (timer) {
			timeLeft -= Time.deltaTime;
			// The slider falls from 1 to 0 over the three seconds that Show sets.
			timerSlider.value = timeLeft / 3f;
			if (timeLeft <= 0f) {
				timer = false;
				BtnNo();
			}
		}
	}

	public void BtnYes() {
		AndroidJavaObject jo = new AndroidJavaClass ("org.roid.sharp.ILBridge");
		// The bridge is given this GameObject's name and these method names for its callbacks, so
		// renaming the object or either handler breaks the link.
		jo.CallStatic ("setVideoCompleteCallback", gameObject.name, "WatchVideoFinish", "id");
		jo.CallStatic ("setVideoFailCallback", gameObject.name, "WatchVideoFail", "id");
		MyAdvertisementManager.OnShowVideoAds ();
		// With timeScale at 0 the countdown in Update stops. Each video callback sets timeScale
		// back to 1.
		Time.timeScale = 0f;

		Debug.Log ("sasa--ContinueBox--BtnYes:" + (MainManager.playerTicket >= ticketCount));
	}

	public void BtnNo() {
		timer = false;
		continueCount = 0;
		CalculateTicket ();

		Close();
		MenuManager.ins.GameOver ();
	}

	public void Show() {
		CalculateTicket ();
		ticketLabel.text = ticketCount + "[5bac2f]®[-]";
		timerSlider.value = 1f;
		timeLeft = 3f;
		timer = true;

		popupState = true;
		anim.Play("PopupOpen");
	}

	public void Close() {
		// CancelInvoke clears any pending Invoke calls on this component. The popupState check
		// keeps a second Close from playing the close animation again.
		CancelInvoke ();
		if(popupState){
			popupState = false;
			anim.Play("PopupClose");
		}
	}

	private void WatchVideoFinish() {
		Debug.Log ("sasa--ContinueBox--WatchVideoFinish");
		Time.timeScale = 1;
		timer = false;
		continueCount++;
		Close ();
		MainManager.gameEnded = false; 
		Application.LoadLevel (Application.loadedLevelName);
	}

	private void WatchVideoFail() {
		Debug.Log ("sasa--ContinueBox--WatchVideoFail");
		Time.timeScale = 1;
		BtnNo();
	}
}
