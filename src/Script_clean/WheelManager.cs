/*
 * Runs a ticket-priced prize wheel popup, drawn as a horizontal strip of prize cells. Start lays
 * out one cell per prizeItems entry, 205 units apart, and colours and labels each one. BtnRotate
 * takes a ticket and calls Spin, which picks a weighted prize and the distance the strip must
 * scroll. Update then moves every cell along an animation curve for spinSpeed seconds and calls
 * End, which hands the prize to PrizeBox. Update, Close and End share the rotating flag, so the
 * popup cannot be closed mid-spin.
 */
using UnityEngine;
using System.Collections.Generic;

public class WheelManager : MonoBehaviour
{
    /// <summary>
    /// Tickets charged per spin; Start writes the same value into the instruction label.
    /// </summary>
    private const int gamePrice = 1;
    public GameObject itemObj;
    public Transform listParent;
    public UILabel tickets;
    public UILabel label;
    public UIButton btnRotate;
    public GameObject btnClose;
    public AnimationCurve curve;
    public PrizeItem[] prizeItems;
    public Color[] colors;

    [HideInInspector]
    public bool popupState;

    private Animator anim;

    private bool rotating = false;
    /// <summary>
    /// Time.time at which the current spin began; Update measures progress from it.
    /// </summary>
    private float wheelTime;
    /// <summary>
    /// Spin length in seconds; Spin resets it to 10 and Quickly halves it.
    /// </summary>
    private float spinSpeed = 10f;
    /// <summary>
    /// Summed width of all cells, 205 each, built up in Init and used to wrap the strip.
    /// </summary>
    private float totalLength;
    /// <summary>
    /// Total distance the strip scrolls for the current spin, set in Spin.
    /// </summary>
    private float finalPos;
    private int currentPrize;

    private bool canClaim;
    private bool showed;

    private GameObject[] prizeObjs;

    static WheelManager _ins;
    public static WheelManager ins
    {
        get
        {
            // Looked up lazily and cached; if no WheelManager exists, the lookup returns null and
            // is retried on the next access.
            if (_ins == null)
            {
                _ins = FindObjectOfType<WheelManager>();
            }
            return _ins;
        }
    }

    // Use this for initialization
    void Start()
    {
        anim = GetComponent<Animator>();

        // Replaces the %1 placeholder in the localized comment with the price and the ticket word,
        // wrapped in NGUI colour tags [5bac2f]...[-].
        label.text = Localization.Get("WheelComment").Replace("%1", "[5bac2f]" + gamePrice + " " + Localization.Get("Ticket") + "[-]");

        Init();
    }

    // Update is called once per frame
    void Update()
    {
        if (rotating)
        {
            // Move rolls
            float x = (Time.time - wheelTime) / spinSpeed;
            // x is the spin progress: with spinSpeed 10, it is 0.5 five seconds after wheelTime,
            // and End runs once it reaches 1. The curve value is negated, so a rising curve
            // scrolls the cells toward negative x.
            float y = curve.Evaluate(x) * -1;
            for (int i = 0; i < prizeObjs.Length; i++)
            {
                // Each cell sits at its fixed slot i*205 - totalLength/2, plus a shared scroll of
                // y*finalPos wrapped by totalLength. C# % keeps the sign of the dividend, so with
                // y negative the wrapped scroll stays between -totalLength and 0. For 8 cells, the
                // slots span -820 to 615.
                prizeObjs[i].transform.localPosition = new Vector3((y * finalPos % totalLength) + (i * 205 - totalLength / 2f), 0, 0);
                // Cells pushed past -715 move right by totalLength, so the strip loops instead of
                // running out.
                if (prizeObjs[i].transform.localPosition.x < -715f)
                {
                    prizeObjs[i].transform.localPosition = new Vector3(prizeObjs[i].transform.localPosition.x + totalLength, 0, 0);
                }
            }

            if (x >= 1f)
            {
                End();
            }
        }
    }

    void Init()
    {
        int colorIndex = 0;
        prizeObjs = new GameObject[prizeItems.Length];
        // Create wheel items
        for (int i = 0; i < prizeItems.Length; i++)
        {
            GameObject obj = Instantiate(itemObj) as GameObject;
            obj.transform.parent = listParent;
            obj.transform.localScale = Vector3.one;
            // The initial layout uses integer division: 7 items gives 7/2 = 3, placing cells from
            // -615 to 615.
            obj.transform.localPosition = new Vector3(i * 205 - prizeItems.Length / 2 * 205, 0, 0);
            obj.SetActive(true);

            // Background colours cycle through the colors array and restart at index 0 when it
            // runs out.
            GetChild.Sprite(obj, "background").color = colors[colorIndex];
            colorIndex++;
            if (colorIndex >= colors.Length)
            {
                colorIndex = 0;
            }

            if (prizeItems[i].prizeType == PrizeTypes.Coin)
            {
                GetChild.Label(obj, "value").text = "+" + prizeItems[i].prize + "[fed518]©[-]";

                // Coin icons by amount: above 500 uses pack 3, above 300 uses pack 2, and anything
                // lower uses pack 1.
                if (prizeItems[i].prize > 500)
                {
                    GetChild.Sprite(obj, "icon").spriteName = "coin_pack_3";
                }
                else if (prizeItems[i].prize > 300)
                {
                    GetChild.Sprite(obj, "icon").spriteName = "coin_pack_2";
                }
                else
                {
                    GetChild.Sprite(obj, "icon").spriteName = "coin_pack_1";
                }
            }
            else if (prizeItems[i].prizeType == PrizeTypes.Ticket)
            {
                GetChild.Label(obj, "value").text = "+" + prizeItems[i].prize + "[5bac2f]®[-]";

                // Ticket icons: above 2 uses pack 3, above 1 uses pack 2, and anything else uses
                // pack 1.
                if (prizeItems[i].prize > 2)
                {
                    GetChild.Sprite(obj, "icon").spriteName = "ticket_pack_3";
                }
                else if (prizeItems[i].prize > 1)
                {
                    GetChild.Sprite(obj, "icon").spriteName = "ticket_pack_2";
                }
                else
                {
                    GetChild.Sprite(obj, "icon").spriteName = "ticket_pack_1";
                }
            }
            else
            {
                // Prizes that are neither coins nor tickets show the localized name of their enum
                // value; only FreeCar also gets an icon.
                GetChild.Label(obj, "value").text = Localization.Get(prizeItems[i].prizeType.ToString());

                if (prizeItems[i].prizeType == PrizeTypes.FreeCar)
                {
                    GetChild.Sprite(obj, "icon").spriteName = "car_prize";
                }
            }

            GetChild.Sprite(obj, "icon").MakePixelPerfect();

            prizeObjs[i] = obj;
            // After the loop, totalLength equals the number of cells times 205.
            totalLength += 205;
        }
    }

    public void Show()
    {
        SoundManager.ins.FadeOutMusic();
        SoundManager.ins.PlayFromPool(AudioType.UI_BUTTON);
        RefreshTickets();

        // Re-enables the spin and close controls, which Spin turns off.
        btnRotate.isEnabled = true;
        btnClose.SetActive(true);

        popupState = true;
        anim.Play("PopupOpen");
    }

    public void Close()
    {
        // Closing is refused while a spin is running.
        if (rotating)
        {
            return;
        }

        SoundManager.ins.PlayFromPool(AudioType.UI_BACK);
        SoundManager.ins.FadeInMusic();

        popupState = false;
        anim.Play("PopupClose");
    }

    public void BtnRotate()
    {
        // The ticket is deducted before spinning. When the player is short, a Yes/No box appears
        // and its OK handler opens the ticket store.
        if (MainManager.playerTicket >= gamePrice)
        {
            MainManager.playerTicket -= gamePrice;
            MenuManager.ins.RefreshCoin();
            Spin();
        }
        else
        {
            MessageBox.Show("NotEnoughTickets", MessageBoxTypes.YesNo, AlertTypes.Warning);
            MessageBox.messageOk += () =>
            {
                StoreManager.ins.Show(ListTypes.Ticket);
            };
        }
    }

    public void Spin()
    {
        SoundManager.ins.PlayFromPool(AudioType.WHEEL);
        btnRotate.isEnabled = false;
        btnClose.SetActive(false);

        rotating = true;
        wheelTime = Time.time;

        spinSpeed = 10f;

        // Choise a prize
        currentPrize = ChooseWinningPiece();
        // Scroll distance is one full pass of n cells, plus the winner's index, plus n/2 to offset
        // the centred layout, all times 205, with up to 90 units of random jitter, which is under
        // half a cell. For 8 items and prize 2: (2 + 8 + 4) * 205 = 2870, plus or minus 90.
        finalPos = (currentPrize + prizeItems.Length + prizeItems.Length / 2f) * 205f + Random.Range(-90f, 90f);
    }

    public void BtnBonusWord()
    {
        Close();
        // Invoke finds the method by name after 0.2 seconds, which lets the close animation start
        // first; the string must match OpenBonusWord.
        Invoke("OpenBonusWord", 0.2f);
    }

    public void BtnBonusFind()
    {
        Close();
        Invoke("OpenBonusFind", 0.2f);
    }

    void OpenBonusWord()
    {
        WordManager.ins.Show();
    }

    void OpenBonusFind()
    {
        FindManager.ins.Show();
    }

    public void Quickly()
    {
        // Halves the duration. Because progress is measured from the unchanged wheelTime, x jumps
        // from 0.4 to 0.8 when this runs 4 seconds into a 10-second spin. The sound pitch becomes
        // 10/spinSpeed, which is 2 after one press.
        spinSpeed /= 2f;
        SoundManager.ins.PlayFromPoolPitch(AudioType.WHEEL, 10f/spinSpeed);
    }

    public void RefreshTickets()
    {
        tickets.text = "[5bac2f]®[-]" + MainManager.playerTicket;
    }

    void End()
    {
        rotating = false;

        // If the popup was closed, the spin ends without awarding the prize.
        if (!popupState)
        {
            return;
        }

        PrizeBox.ins.Show(prizeItems[currentPrize]);
        btnRotate.isEnabled = true;
        btnClose.SetActive(true);

        CyraRex.Analytics.LogEvent("Bonus Oyunlar", "Ödül Çarkı", prizeItems[currentPrize].prizeType.ToString());
    }

    public int ChooseWinningPiece()
    {
        // Builds a weighted pool with percent copies of each item: percents 50, 30 and 20 give 100
        // entries at those odds, and an item with percent 0 can never win.
        List<PrizeItem> items = new List<PrizeItem>();

        for (int i = 0; i < prizeItems.Length; i++)
        {
            for (int k = 0; k < prizeItems[i].percent; k++)
            {
                items.Add(prizeItems[i]);
            }
        }

        int rnd = Random.Range(0, items.Count);
        // Rerolls while the draw is a FreeCar whose car UserPrefs already records as available, so
        // an owned car is not awarded again.
        while (items[rnd].prizeType == PrizeTypes.FreeCar && UserPrefs.GetBool(items[rnd].car+"_Avaiable"))
        {
            rnd = Random.Range(0, items.Count);
        }

        PrizeItem item = items[rnd];
        // Maps the drawn copy back to the first index with the same type, amount and car, so
        // identical entries resolve to the earliest one; -1 is returned if none matches.
        for(int i = 0; i < prizeItems.Length; i++)
        {
            PrizeItem pi = prizeItems[i];
            if (pi.prizeType == item.prizeType && pi.prize == item.prize && pi.car == item.car)
            {
                return i;
            }
        }
        return -1;
    }
}
