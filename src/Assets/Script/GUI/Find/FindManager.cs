/*
 * Runs the "find" bonus game: one ticket pays for a round of tapping spinning tiles to reveal
 * prizes. Each session draws four different prizes, and every reveal shows one of them at random
 * and counts it. When any prize has been revealed three times, PrizeBox awards it and Init starts
 * a new session, which needs another ticket. The rotating flag blocks taps and Close while a
 * reveal plays.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FindManager : MonoBehaviour {
	private const int gamePrice = 1;

	public UILabel tickets;
	public UILabel label;
	public Color[] colors;
	public GameObject[] prizeObjs;
	public PrizeItem[] prizeItems;

	[HideInInspector]
	public bool popupState;

	private Animator anim;
	private List<PrizeItem> sessionPrizes;
	private bool rotating;
	private bool gameReady;

	//Instance
	static FindManager _ins;
	public static FindManager ins { get { if(_ins==null){_ins = FindObjectOfType<FindManager>();} return _ins; } }
	
	void Start () {
		anim = GetComponent<Animator>();

		GetChild.Object (gameObject, "Popup").SetActive (false);
		GetComponent<UIPanel> ().alpha = 0f;
		
		label.text = Localization.Get("FindWinComment").Replace("%1", "[5bac2f]"+gamePrice+" "+Localization.Get("Ticket")+"[-]");
		
		Init();
	}
	
	void Init() {
		// With gameReady false, the next tile tap charges gamePrice tickets before revealing.
		gameReady = false;
		
		// The session prizes are copies whose percent field serves as a reveal counter, because
		// the copy does not carry over the source item's weight.
		sessionPrizes = ChooseWinningPiece(4);
		for (int i = 0; i < prizeObjs.Length; i++) {
			GetChild.Object (prizeObjs [i], "Prize").SetActive (false);
			GetChild.Object (prizeObjs [i], "spin").animation.Stop ();
			GetChild.Object (prizeObjs [i], "spin").transform.localRotation = Quaternion.identity;
			GetChild.Sprite (prizeObjs [i], "spin").spriteName = "big_wheel";
			
			// The "id" label holds the tile's index.
			GetChild.Label (prizeObjs [i], "id").text = i.ToString ();
		}
	}
	
	public void Show() {
		SoundManager.ins.FadeOutMusic();
		SoundManager.ins.PlayFromPool(AudioType.UI_BUTTON);
		RefreshTickets();
		popupState = true;
		anim.Play("PopupOpen");
	}
	
	public void Close() {
		if (rotating) {
			return;
		}
		
		SoundManager.ins.PlayFromPool(AudioType.UI_BACK);
		SoundManager.ins.FadeInMusic();
		popupState = false;
		anim.Play("PopupClose");
	}

	public void BtnPrize(GameObject obj) {
		// Taps during a reveal and taps on tiles already showing a prize are ignored.
		if(!rotating && !GetChild.Object(obj, "Prize").activeSelf) {
			SoundManager.ins.PlayFromPool(AudioType.UI_BUTTON);
			if(!gameReady){
				if(MainManager.playerTicket>=gamePrice){
					MainManager.playerTicket-=gamePrice;
					MenuManager.ins.RefreshCoin();
					gameReady = true;
				} else {
					MessageBox.Show("NotEnoughTickets", MessageBoxTypes.YesNo, AlertTypes.Warning);
					MessageBox.messageOk += () => {
						StoreManager.ins.Show(ListTypes.Ticket);
					};
				}
			}
			
			if(gameReady){
				StartCoroutine(OpenPrize(obj));
			}
		}
	}
	
	public void BtnBonusWeel() {
		Close ();
		Invoke ("OpenBonusWheel", 0.2f);
	}
	public void BtnBonusWord() {
		Close ();
		Invoke ("OpenBonusWord", 0.2f);
	}
	
	void OpenBonusWheel() {
		WheelManager.ins.Show ();
	}
	void OpenBonusWord() {
		WordManager.ins.Show ();
	}
	
	IEnumerator OpenPrize(GameObject obj) {
		rotating = true;
		GetChild.Sprite (obj, "spin").spriteName = "big_wheel_spin";
		GetChild.Object (obj, "spin").animation.Play ();
		
		yield return new WaitForSeconds(1f);
		SoundManager.ins.PlayFromPool(AudioType.BONUS);
		int active = Random.Range(0, sessionPrizes.Count);
		// Colors are indexed by session slot, so the colors array needs at least as many entries
		// as sessionPrizes, which is four.
		GetChild.Sprite (obj, "Prize").color = colors[active];
		if(sessionPrizes[active].prizeType==PrizeTypes.Coin){
			GetChild.Label (obj, "Prize", "value").text = "+"+sessionPrizes[active].prize.ToString()+"[FED518]©[-]";
		}else if(sessionPrizes[active].prizeType==PrizeTypes.Ticket){
			GetChild.Label (obj, "Prize", "value").text = "+"+sessionPrizes[active].prize.ToString()+"[5bac2f]®[-]";
		} else if (sessionPrizes [active].prizeType == PrizeTypes.FreeCar) {
			GetChild.Label (obj, "Prize", "value").text = Localization.Get ("FreeCar");
		}
		GetChild.Object (obj, "spin").animation.Stop ();
		GetChild.Object (obj, "Prize").SetActive (true);

		sessionPrizes [active].percent++;
		

		// The third reveal of the same prize wins it. The extra second lets that reveal stay
		// visible before the prize box opens.
		if (sessionPrizes [active].percent == 3) {
			yield return new WaitForSeconds(1f);
			PrizeBox.ins.Show (sessionPrizes [active]);
			Init ();
		}
		
		CyraRex.Analytics.LogEvent("Bonus Oyunlar", "Bul Kazan", sessionPrizes[active].prizeType.ToString());
		rotating = false;
	}

	public void RefreshTickets() {
		tickets.text = "[5bac2f]®[-]"+MainManager.playerTicket;
	}

	public List<PrizeItem> ChooseWinningPiece(int count) {
		// Weighted draw: each item is added once per unit of percent, so an item with percent 5 is
		// five times as likely to be drawn as one with percent 1.
		List<PrizeItem> raffle = new List<PrizeItem>();
		for (int i = 0; i < prizeItems.Length; i++) {
			for (int j = 0; j < prizeItems[i].percent; j++) {
				raffle.Add(prizeItems[i]);
			}
		}

		List<PrizeItem> chosenItems = new List<PrizeItem>();

		for(int i=0; i < count; i++){
			int randomIndex = Random.Range (0, raffle.Count);
			// A free-car prize whose car is already flagged as available is drawn again.
			while(raffle[randomIndex].prizeType == PrizeTypes.FreeCar && UserPrefs.GetBool(raffle[randomIndex].car+"_Avaiable", false)){
				randomIndex = Random.Range (0, raffle.Count);
			}

			while(true){
				bool duplicate = false;
				for(int j=0; j<chosenItems.Count; j++){
					if(chosenItems[j].id == raffle[randomIndex].id){
						randomIndex = Random.Range(0, raffle.Count);
						duplicate = true;
						break;
					}
				}

				if(!duplicate){
					break;
				}
			}

			PrizeItem chosen = raffle[randomIndex];
			// A fresh copy is stored, so the reveal counting in OpenPrize never changes the
			// weights in prizeItems.
			chosenItems.Add(new PrizeItem { id = chosen.id, prizeType = chosen.prizeType, prize = chosen.prize, car = chosen.car });
			// Removing every entry with the chosen id keeps later picks from repeating a prize.
			raffle.RemoveAll(item => item.id == chosen.id);
		}

		
		return chosenItems;
	}
}
