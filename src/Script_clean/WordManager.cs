/*
 * Runs a ticket-priced card game that spells a word one collected letter at a time. The current
 * word index and one collected flag per letter persist in UserPrefs under CurrentWord and
 * word_letter keys. A paid card press sets gameReady and currentCard. Update then steps through
 * three exclusive phases, sliding the card into place and flipping it shut and open, before
 * starting GotoWord. That coroutine flies the card's letter to its slot and records it. When every
 * letter is collected, it awards length times 5000 coins, moves to the next word and resets the
 * cards for another paid pick.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CyraRex;

public class WordManager : MonoBehaviour
{
    private const int gamePrice = 1;
    public UILabel tickets;
    public UILabel label;
    public UILabel prizeLabel;
    public UILabel[] letters;
    public GameObject[] cards;
    public string[] words;

    [HideInInspector]
    public bool popupState;

    private Animator anim;

    /// <summary>
    /// The three animation phases: at most one is true, and Update runs whichever is set.
    /// </summary>
    private bool cardSelecting;
    private bool cardRotating;
    private bool cardOpening;
    /// <summary>
    /// Set after a ticket is paid and cleared by InitCards, so each pick costs one ticket.
    /// </summary>
    private bool gameReady;
    private int currentCard;

    private int currentWord;

    private PrizeItem prize;

    static WordManager _ins;
    public static WordManager ins
    {
        get
        {
            if (_ins == null)
            {
                _ins = FindObjectOfType<WordManager>();
            }
            return _ins;
        }
    }

    // Use this for initialization
    void Start()
    {
        anim = GetComponent<Animator>();
        // The popup starts hidden with its panel fully transparent until Show plays the open
        // animation.
        GetChild.Object(gameObject, "Popup").SetActive(false);
        GetComponent<UIPanel>().alpha = 0;

        label.text = Localization.Get("CompleteWordComment").Replace("%1", "[5bac2f]" + gamePrice + " " + Localization.Get("Ticket") + "[-]");

        InitWord();
        InitCards();
    }

    // Update is called once per frame
    void Update()
    {
        if (cardSelecting)
        {
            // t accumulates target x positions: 40 for each unselected card, with 188 before and
            // 228 after the selected one, all shifted by -288. With six cards and card 2 chosen,
            // the targets are -288, -248, -20, 208, 248 and 288.
            float t = 0;
            for (int i = 0; i < cards.Length; i++)
            {
                if (i < currentCard)
                {
                    // Lerp by deltaTime*5 moves each card a fraction of its remaining distance per
                    // frame, so it only approaches the target and needs the threshold below to
                    // finish.
                    cards[i].transform.localPosition = Vector3.Lerp(cards[i].transform.localPosition, new Vector3(t - 288, 0, 0), Time.deltaTime * 5);
                    t += 40;
                }
                else if (i == currentCard)
                {
                    t += 188;
                    cards[i].transform.localPosition = Vector3.Lerp(cards[i].transform.localPosition, new Vector3(t - 288, 0, 0), Time.deltaTime * 5);

                    // Only the selected card's distance ends this phase; once it is within 1 unit,
                    // the card starts flipping.
                    if (Vector3.Distance(cards[i].transform.localPosition, new Vector3(t - 288, 0, 0)) < 1)
                    {
                        cardSelecting = false;
                        cardRotating = true;
                    }

                    t += 228;
                }
                else if (i > currentCard)
                {
                    cards[i].transform.localPosition = Vector3.Lerp(cards[i].transform.localPosition, new Vector3(t - 288, 0, 0), Time.deltaTime * 5);
                    t += 40;
                }
            }
        }
        else if (cardRotating)
        {
            // Squashing the x scale toward 0 shows the card edge-on. Below 0.01 the pattern back
            // is hidden, so the letter shows as the card widens again at twice the rate.
            cards[currentCard].transform.localScale = Vector3.Lerp(cards[currentCard].transform.localScale, new Vector3(0, 1f, 1f), Time.deltaTime * 5);
            if (cards[currentCard].transform.localScale.x < 0.01f)
            {
                GetChild.Object(cards[currentCard], "pattern").SetActive(false);
                SoundManager.ins.PlayFromPool(AudioType.BONUS);
                cardRotating = false;
                cardOpening = true;
            }
        }
        else if (cardOpening)
        {
            cards[currentCard].transform.localScale = Vector3.Lerp(cards[currentCard].transform.localScale, new Vector3(1f, 1f, 1f), Time.deltaTime * 10);
            if (cards[currentCard].transform.localScale.x >= 0.99f)
            {
                cardOpening = false;
                StartCoroutine(GotoWord());
            }
        }
    }

    void InitCards()
    {
        gameReady = cardOpening = cardRotating = cardSelecting = false;
        for (int i = 0; i < cards.Length; i++)
        {
            GetChild.Object(cards[i], "pattern").SetActive(true);
            // The rest layout spaces cards 115 apart from -288, so six cards run from -288 to 287.
            cards[i].transform.localPosition = new Vector3(i * (75 + 40) - 288, 0, 0);
            cards[i].transform.localScale = Vector3.one;
            GetChild.Object(cards[i], "letter").SetActive(true);
            GetChild.Object(cards[i], "letter").transform.localPosition = new Vector3(5, -10, 0);
            GetChild.Object(cards[i], "letter").transform.localScale = Vector3.one;
            // Each card gets a random letter of the current word, so letters can repeat and
            // already-collected letters can appear.
            GetChild.Label(cards[i], "letter").text = words[currentWord].Substring(Random.Range(0, words[currentWord].Length), 1);
        }
    }

    void InitWord()
    {
        // The saved index is used directly to index words.
        currentWord = UserPrefs.GetInt("CurrentWord", 0);
        for (int i = 0; i < letters.Length; i++)
        {
            if (i < words[currentWord].Length)
            {
                string letter = words[currentWord].Substring(i, 1);
                letters[i].text = letter;
                // Collected letters are orange and the rest dark gray; slots beyond the word's
                // length are blanked.
                if (UserPrefs.GetBool(words[currentWord] + "_" + letter))
                {
                    letters[i].color = Colors.gameOrange;
                }
                else
                {
                    letters[i].color = Colors.darkGray;
                }
            }
            else
            {
                letters[i].text = string.Empty;
            }
        }

        // A new PrizeItem is created on each call, so a prize already handed to PrizeBox is not
        // changed when the next word loads.
        prize = new PrizeItem();
        prize.prizeType = PrizeTypes.Coin;
        // The prize is 5000 coins per letter, so a five-letter word pays 25,000; {0:n0} adds group
        // separators for the current culture.
        prize.prize = words[currentWord].Length * 5000;

        prizeLabel.text = string.Format("{0:n0}[FED518]©[-]", prize.prize);
    }

    void SelectNewWord()
    {
        // Advances to the next word, wrapping to 0 after the last, and saves the index.
        currentWord++;
        if (currentWord >= words.Length)
        {
            currentWord = 0;
        }
        UserPrefs.SetInt("CurrentWord", currentWord);

        // Clears the new word's letter flags, so a word met again starts with nothing collected.
        for (int i = 0; i < words[currentWord].Length; i++)
        {
            UserPrefs.SetBool(words[currentWord] + "_" + words[currentWord].Substring(i, 1), false);
        }
    }

    bool CheckWord()
    {
        // Returns true only when every letter's flag is set. Flags are keyed by letter, so one
        // collection covers all positions of a repeated letter, and an empty word counts as
        // complete.
        bool res = true;
        for (int i = 0; i < words[currentWord].Length; i++)
        {
            if (!UserPrefs.GetBool(words[currentWord] + "_" + words[currentWord].Substring(i, 1)))
            {
                res = false;
            }
        }

        return res;
    }

    public void Show()
    {
        SoundManager.ins.FadeOutMusic();
        SoundManager.ins.PlayFromPool(AudioType.UI_BUTTON);
        RefreshTickets();

        popupState = true;
        anim.Play("PopupOpen");
    }

    public void Close()
    {
        // Closing is refused during the card animation but not while GotoWord runs; that coroutine
        // checks popupState itself.
        if (cardSelecting || cardRotating || cardOpening)
        {
            return;
        }

        SoundManager.ins.PlayFromPool(AudioType.UI_BACK);
        SoundManager.ins.FadeInMusic();

        popupState = false;
        anim.Play("PopupClose");
    }

    public void BtnCard(GameObject obj)
    {
        // Presses are ignored once a card is paid for or animating, so gameReady is always false
        // past this line and a ticket is charged first.
        if (gameReady || cardOpening || cardRotating || cardSelecting) return;

        SoundManager.ins.PlayFromPool(AudioType.UI_BUTTON);

        if (!gameReady)
        {
            if (MainManager.playerTicket >= gamePrice)
            {
                MainManager.playerTicket -= gamePrice;
                MenuManager.ins.RefreshCoin();
                gameReady = true;
            }
            else
            {
                // Without enough tickets, a Yes/No box offers the ticket store and no card is
                // selected.
                MessageBox.Show("NotEnoughTickets", MessageBoxTypes.YesNo, AlertTypes.Warning);
                MessageBox.messageOk += () =>
                {
                    StoreManager.ins.Show(ListTypes.Ticket);
                };
            }
        }

        if (gameReady)
        {
            // The card index comes from the object name; any name other than card0 to card5 keeps
            // the previous currentCard.
            if (obj.name == "card0")
            {
                currentCard = 0;
            }
            else if (obj.name == "card1")
            {
                currentCard = 1;
            }
            else if (obj.name == "card2")
            {
                currentCard = 2;
            }
            else if (obj.name == "card3")
            {
                currentCard = 3;
            }
            else if (obj.name == "card4")
            {
                currentCard = 4;
            }
            else if (obj.name == "card5")
            {
                currentCard = 5;
            }
            cardOpening = cardRotating = false;
            cardSelecting = true;
            Analytics.LogEvent("Bonus Oyunlar", "Kelime Tamamla", "Kart Seçti");
        }
    }

    public void BtnBonusWeel()
    {
        Close();
        // Closes first, then opens the wheel by method name after 0.2 seconds; the string must
        // match OpenBonusWheel.
        Invoke("OpenBonusWheel", 0.2f);
    }

    public void BtnBonusFind()
    {
        Close();
        Invoke("OpenBonusFind", 0.2f);
    }

    void OpenBonusWheel()
    {
        WheelManager.ins.Show();
    }

    void OpenBonusFind()
    {
        FindManager.ins.Show();
    }

    IEnumerator GotoWord()
    {
        // The revealed letter stays on show for a second before it moves.
        yield return new WaitForSeconds(1f);

        int index = 0;
        // Finds the first word slot holding the card's letter; if none matches, index stays 0.
        for (int i = 0; i < letters.Length; i++)
        {
            if (GetChild.Label(cards[currentCard], "letter").text == letters[i].text)
            {
                index = i;
                break;
            }
        }
        Transform target = letters[index].transform;
        Transform letter = GetChild.Object(cards[currentCard], "letter").transform;
        // The letter moves in world space at 2 units per second and shrinks toward 0.4 scale until
        // it is within 0.003 units, checked once per frame. Closing the popup cuts the flight
        // short.
        while (Vector3.Distance(letter.position, target.position) > 0.003f)
        {
            letter.position = Vector3.MoveTowards(letter.position, target.position, Time.deltaTime * 2);
            letter.localScale = Vector3.MoveTowards(letter.localScale, new Vector3(0.4f, 0.4f, 0.4f), Time.deltaTime * 3);
            if (!popupState)
            {
                break;
            }
            yield return new WaitForEndOfFrame();
        }
        letter.gameObject.SetActive(false);
        
        // The letter is recorded even if its flight was cut short, and InitWord then recolours the
        // slots.
        UserPrefs.SetBool(words[currentWord] + "_" + GetChild.Label(cards[currentCard], "letter").text, true);
        InitWord();

        yield return new WaitForSeconds(1f);

        if (CheckWord())
        {
            // The prize is shown before SelectNewWord and InitWord replace the word and prize, so
            // PrizeBox gets the finished word's reward.
            PrizeBox.ins.Show(prize);
            SelectNewWord();
            InitWord();

            Analytics.LogEvent("Bonus Oyunlar", "Kelime Tamamla", prize.prizeType.ToString());
        }

        // Resets positions, letters and every phase flag, including gameReady, so the next pick
        // must be paid for again.
        InitCards();
    }

    public void RefreshTickets()
    {
        tickets.text = "[5bac2f]®[-]" + MainManager.playerTicket;
    }
}
