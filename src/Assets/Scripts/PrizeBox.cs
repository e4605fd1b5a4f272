/*
 * Shows a prize popup. Coin and ticket prizes are added to the player's totals, play a sound
 * chosen by the prize size and close themselves after 3 seconds. A car prize spawns the car model
 * under CarPivot and waits for the player. Show saves carShow's active state and Close restores
 * it, and BtnOk after a car prize closes the other open popups and goes to that car.
 */
using UnityEngine;
using CyraRex;

public class PrizeBox : MonoBehaviour {
	
	private Animator anim;
	
	[HideInInspector]
	public bool popupState;
	
	public UILabel msgLabel;
	public GameObject btnPlay;
	public GameObject  carShow;
	public Camera carShowCamera;
	
	private string currentCar;
	
	private static PrizeBox _ins;
	public static PrizeBox ins {
		get {
			if (_ins == null)
			{
				_ins = FindObjectOfType(typeof(PrizeBox)) as PrizeBox;
			}
			return _ins;
		}
	}
	
	void Start () {
		
		anim = GetComponent<Animator>();
		
		// Keeps the car display alive across scene loads.
		DontDestroyOnLoad(carShow);
	}
	
	public void Show (PrizeItem item) {
		
		// Saved before carShow is toggled below so Close can restore what was visible before the
		// popup.
		carShowLastState = carShow.activeSelf;

		currentCar = string.Empty;

		if (item.prizeType == PrizeTypes.Coin){

			msgLabel.gameObject.SetActive(true);
			msgLabel.text = "+"+item.prize + "[FED518]©[-]";

			carShowCamera.depth = 2; 
			carShow.SetActive(false);
			btnPlay.SetActive(false);

			MainManager.playerCoin += item.prize;

			// Above 700 coins plays the mega sound and 401 to 700 the big one, so for example 500
			// coins plays the big sound.
			if (item.prize > 700){
				
				SoundManager.ins.PlayFromPool(AudioType.WIN_MEGA);
			}

			else if (item.prize > 400) {
				
				SoundManager.ins.PlayFromPool(AudioType.WIN_BIG);
			}
			
			else {
				
				SoundManager.ins.PlayFromPool(AudioType.WIN_NORMAL);
			}

			// Closes automatically after 3 seconds; Close cancels this when the player closes
			// first.
			Invoke("Close", 3);

			CyraRex.Analytics.LogEvent("Ödül", "Coin", item.prize.ToString());
		}

		else if (item.prizeType == PrizeTypes.Ticket){

			msgLabel.gameObject.SetActive(true);
			msgLabel.text = item.prize + "[5bac2f]®[-]";
			
			carShowCamera.depth = 2; 
			carShow.SetActive(false);
			btnPlay.SetActive(false);
			
			MainManager.playerTicket += item.prize;

			// Three or more tickets play the mega sound, 2 the big one, and anything less the
			// normal one.
			if (item.prize > 2){
				
				SoundManager.ins.PlayFromPool(AudioType.WIN_MEGA);
			}
			
			else if (item.prize > 1) {
				
				SoundManager.ins.PlayFromPool(AudioType.WIN_BIG);
			}
			
			else {
				
				SoundManager.ins.PlayFromPool(AudioType.WIN_NORMAL);
			}

			Invoke("Close", 3);

			CyraRex.Analytics.LogEvent("Ödül", "Bilet", item.prize.ToString());
		}

		else {

			btnPlay.SetActive(true);
			carShow.SetActive(true);
			carShowCamera.depth = 4;
			
			Transform carParent = GetChild.Object(carShow, "CarPivot").transform;
			
			// Destroy takes effect at the end of the frame, so this indexed loop reaches every old
			// child and clears the pivot before the new car is added.
			for(int i = 0; i < carParent.childCount; i++)
			{
				Destroy(carParent.GetChild(i).gameObject);
			}
			
			GameObject car = Instantiate(Resources.Load("Cars/" + item.car)) as GameObject;
			
			car.transform.parent = carParent;
			car.transform.localPosition = Vector3.zero;
			car.transform.localRotation = Quaternion.identity;
			car.transform.localScale = Vector3.one;
			car.GetComponent<CarController>().UnlockCar();
			
			msgLabel.gameObject.SetActive(false);
			
			// Stays empty for coin and ticket prizes, which is how BtnOk tells a car prize apart.
			currentCar = item.car;
			
			SoundManager.ins.PlayFromPool(AudioType.WIN_CAR);

			CyraRex.Analytics.LogEvent("Ödül", "Araba", item.car);
		}

		popupState = true;
		anim.Play ("PopupOpen");
	}

	private bool carShowLastState;
	
	public void Close () {

		CancelInvoke();

		// Does nothing when the popup is already closed, so repeated calls play no sound and
		// refresh nothing.
		if (popupState) {

			SoundManager.ins.PlayFromPool(AudioType.UI_BACK);

			MenuManager.ins.ShowCurrentCar();
			carShow.SetActive(carShowLastState);

			carShowCamera.depth = 2; 
			
			popupState = false;
			anim.Play ("PopupClose");

			MenuManager.ins.RefreshCoin();
		}
	}
	
	public void BtnOk(){
		
		Close();

		if (currentCar != string.Empty) {
			
			if (WheelManager.ins.popupState)
				WheelManager.ins.Close();
			
			if (FindManager.ins.popupState)
				FindManager.ins.Close();
			
			if (WordManager.ins.popupState)
				WordManager.ins.Close();
			
			if (GiftManager.ins.popupState)
				GiftManager.ins.Close();
			
			MenuManager.ins.GotoCar(currentCar);
		}
	}
	
}
