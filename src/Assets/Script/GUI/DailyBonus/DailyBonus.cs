/*
 * Daily login reward on a repeating seven-day cycle. The streak and the last and next claim dates
 * are kept in UserPrefs and compared with UnbiasedTime. CalculateBonus decides whether today can
 * be claimed and which day comes next. SetDays draws the seven day tiles from that, and Timer
 * refreshes their countdowns every second while the popup is open. BtnReward grants the tickets
 * and coins, moves the claim date to tomorrow and closes the popup after three seconds.
 */
using UnityEngine;
using System;

public class DailyBonus : MonoBehaviour {
	public GameObject[] dayObjects;
	public Transform rewardBtn;
	public UIButton footerIcon;
	[HideInInspector]
	public bool popupState;

	/// <summary>
	/// Both arrays are indexed by streak day minus one. Day 1 gives only a ticket, and after the
	/// first week only the last two entries are paid out.
	/// </summary>
	private int[] coins = new int[]{0, 150, 200, 250, 300, 350, 700};
	private int[] tickets = new int[]{1, 1, 1, 2, 2, 2, 3};
	
	private int nextBonusDay;
	private int lastBonusDay;
	private int weekDay;
	private float timer;
	private bool canClaim;

	private Animator anim;

	//Instance
	static DailyBonus _ins;
	public static DailyBonus ins { get { if(_ins==null){_ins = FindObjectOfType<DailyBonus>();} return _ins; } }

	public DateTime lastBonusDate {
		get {
			// "-" marks a missing value. On the first read today's short date string is stored and
			// then parsed back.
			string date = UserPrefs.GetString ("LastBonusDate", "-");
			if (date.Equals ("-")) {
				date = UnbiasedTime.Instance.Now().ToShortDateString ();
				UserPrefs.SetString ("LastBonusDate", date);
			}
			
			return DateTime.Parse (date);
		}
		set {
			UserPrefs.SetString ("LastBonusDate", value.ToShortDateString ());
		}
	}
	public DateTime nextBonusDate {
		get {
			string date = UserPrefs.GetString ("NextBonusDate", "-");
			if (date.Equals ("-")) {
				DateTime now = UnbiasedTime.Instance.Now();
				// The first read defaults the next claim to tomorrow.
				date = now.AddDays (1).ToShortDateString ();
				UserPrefs.SetString ("NextBonusDate", date);
			}
			
			return DateTime.Parse (date);
		}
		set {
			UserPrefs.SetString ("NextBonusDate", value.ToShortDateString ());
		}
	}
	
	void Start () {
		anim = GetComponent<Animator>();
		
		CalculateBonus ();

		if (canClaim) {
			Invoke ("Show", 1);
		}

		MainManager.SetupAllNotifications ();
	}
	
	public void RefreshMoneys () {
		MenuManager.ins.RefreshCoin ();
	}
	
	public void BtnReward () {
		CalculateBonus ();
		
		if (canClaim) {
			lastBonusDay = nextBonusDay;
			UserPrefs.SetInt ("LastBonusDay", lastBonusDay);

			// Setting the next claim to tomorrow makes CalculateBonus report canClaim false for
			// the rest of today.
			nextBonusDate = UnbiasedTime.Instance.Now().Date.AddDays (1);

			// After the first week, ordinary days use the second-to-last entry and every seventh
			// day is clamped to the last. For example, nextBonusDay 10 gives weekDay 3 and index 5
			// (350 coins, 2 tickets), while nextBonusDay 14 gives weekDay 7 and index 13, clamped
			// to 6 (700 coins, 3 tickets).
			int index = (nextBonusDay > 7 && weekDay < 7) ? tickets.Length - 2 : nextBonusDay - 1;
			MainManager.playerTicket += tickets [Mathf.Clamp (index, 0, tickets.Length - 1)];
			MainManager.playerCoin += coins [Mathf.Clamp (index, 0, coins.Length - 1)];
			SoundManager.ins.PlayFromPool (AudioType.UI_SUPRISE);

			RefreshMoneys ();

			SetDays ();

			MainManager.SetupAllNotifications ();

			Invoke ("Close", 3f);
		}
	}
	
	private void CalculateBonus () {
		lastBonusDay = UserPrefs.GetInt ("LastBonusDay", 0);

		DateTime now = UnbiasedTime.Instance.Now(); // Today
		// There are three cases. If today equals the next claim date, the bonus is claimable. If
		// today is earlier, it was already claimed. If today is later, a day was missed, so the
		// streak restarts at day 1 and today becomes the claim date.
		if (now.Date == nextBonusDate.Date) {
			canClaim = true;
		} else if (UnbiasedTime.Instance.Now().Date < nextBonusDate.Date) {
			canClaim = false;
		} else if (UnbiasedTime.Instance.Now().Date > nextBonusDate.Date) {
			nextBonusDate = UnbiasedTime.Instance.Now().Date;
			lastBonusDay = 0;
			canClaim = true;
			UserPrefs.SetInt ("LastBonusDay", lastBonusDay);
		}

		nextBonusDay = lastBonusDay + 1;
		// Maps the streak onto tile 1 to 7: day 8 gives 1 and day 14 gives 7.
		weekDay = nextBonusDay % 7;
		if (weekDay == 0)
			weekDay = 7;

		if (canClaim) {
			footerIcon.defaultColor = Colors.gameOrange;
		} else {
			footerIcon.defaultColor = Colors.white;
		}
	}
	
	private void Timer() {
		if (popupState) {
			for (int i = 0; i < 7; i++) {
				// Tiles from the current day on count down to the start of their own day, which is
				// nextBonusDate plus their offset. Hours include whole days, so a gap of 1 day and
				// 6 hours shows 30:00:00.
				if (i >= weekDay-1) {
					DateTime day = nextBonusDate.Date.AddDays (i - (weekDay - 1));
					TimeSpan time = day - UnbiasedTime.Instance.Now();
					GetChild.Label (dayObjects [i], "Timer").text = string.Format ("{0:00}:{1:00}:{2:00}", time.Hours + time.Days * 24, time.Minutes, time.Seconds);
				}
			}
		}
	}
	
	private void SetDays () {
		CalculateBonus ();
		
		// Gives the first day number of the current seven-day block. For example, nextBonusDay 10
		// gives 10 - 1 - 2 + 1 = 8, so the tiles read days 8 to 14.
		int startDay = nextBonusDay - 1 - (nextBonusDay - 1) % 7 + 1;
		int ticket = 0, coin = 0;
		for (int i = 0; i < 7; i++) {
			GetChild.Label (dayObjects [i], "Title").text = Localization.Get ("Day").Replace ("%1", (startDay + i).ToString ());

			rewardBtn.gameObject.SetActive (canClaim);

			if (i == weekDay - 1) {
				// Tiles are 127 units apart, with the first at x = -381, so the reward button sits
				// under the current day's tile.
				rewardBtn.localPosition = new Vector3 (i * 127 - 381, -205, 0);
				GetChild.Label (dayObjects [i], "Title").color = Colors.gameOrange;
				GetChild.Label (dayObjects [i], "Timer").color = Colors.gameOrange;
			} else {
				GetChild.Label (dayObjects [i], "Title").color = Colors.white;
				GetChild.Label (dayObjects [i], "Timer").color = Colors.darkGray;
			}
			
			if (i < weekDay - 1) {
				GetChild.Label (dayObjects [i], "Timer").text = Localization.Get ("Done");
			} else {
				GetChild.Label (dayObjects [i], "Timer").text = "00:00:00";
			}
			
			// startDay is 1 in the first week and 8, 15 and so on afterwards, so this branch
			// covers only the first week.
			if (startDay < 7) {
				//normal days
				if (i == 0) {
					GetChild.Sprite (dayObjects [i], "Icon").spriteName = "ticket_pack_1";
				} else if (i == 1 || i == 2) {
					GetChild.Sprite (dayObjects [i], "Icon").spriteName = "coin_prize_1";
				} else if (i == 3 || i == 4 || i == 5) {
					GetChild.Sprite (dayObjects [i], "Icon").spriteName = "coin_prize_2";
				} else if (i == 6) {
					GetChild.Sprite (dayObjects [i], "Icon").spriteName = "coin_prize_3";
				}
				ticket = tickets [Mathf.Clamp (startDay + i - 1, 0, tickets.Length - 1)];
				coin = coins [Mathf.Clamp (startDay + i - 1, 0, coins.Length - 1)];
			} else {
				//Looped Days
				if ((startDay + i) % 7 > 0) {
					GetChild.Sprite (dayObjects [i], "Icon").spriteName = "coin_prize_2";
					ticket = tickets [tickets.Length - 2];
					coin = coins [coins.Length - 2];
				} else {
					GetChild.Sprite (dayObjects [i], "Icon").spriteName = "coin_prize_3";
					ticket = tickets [tickets.Length - 1];
					coin = coins [coins.Length - 1];
				}
			}
			
			if (ticket > 0) {
				GetChild.Label (dayObjects [i], "Ticket").text = ticket.ToString ("n0") + "®";
			} else {
				GetChild.Label (dayObjects [i], "Ticket").text = string.Empty;
			}
			
			if (coin > 0) {
				GetChild.Label (dayObjects [i], "Coin").text = coin.ToString ("n0") + "©";
			} else {
				GetChild.Label (dayObjects [i], "Coin").text = string.Empty;
			}
		}
		
		Timer ();
	}
	
	public void Show() {
		Debug.Log ("sasa--DailyBonus--Show");
		SetDays();
		SoundManager.ins.PlayFromPool(AudioType.UI_BUTTON);
		anim.Play("PopupOpen");
		popupState = true;

		// Timer runs at once and then every second until CancelInvoke in Close.
		InvokeRepeating("Timer",0,1);
	}
	
	public void Close() {
		SoundManager.ins.PlayFromPool(AudioType.UI_BACK);
		anim.Play("PopupClose");
		CancelInvoke ();
		popupState = false;
	}
}
