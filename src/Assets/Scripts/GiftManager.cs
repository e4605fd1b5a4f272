/*
 * Runs the gift-box popup: it loads pending gift and wish requests through PGS, builds one row per
 * request under the gift or wish list, and lets the player accept or reject each row. Loading is
 * split in two: RequestReceived only asks PGS to load, and rows are rebuilt when the static
 * giftsLoadedEvent hands a list to GiftsLoaded. So every accept or reject that calls
 * RequestReceived ends in a fresh rebuild. Rows are named after request IDs, which the Accept and
 * Reject handlers use to find or answer the request. A per-car "_Gift" preference records the
 * outcome: 1 after a received gift is taken, 2 after a gift is sent or a wish is granted.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CyraRex;

public class GiftManager : MonoBehaviour
{
    public GameObject giftList;
    public GameObject giftItem;
    public GameObject wishList;
    public GameObject wishItem;
    /// <summary>
    /// Index 0 must be the gift tab and index 1 the wish tab, because GoList switches on those
    /// positions.
    /// </summary>
    public UIToggle[] tabToggles;
    public UILabel emptyLabel;
    public Texture2D defaultPhoto;
    public Texture2D defaultGift;
    /// <summary>
    /// ListGifts turns it purple while any gift or wish row exists and white otherwise.
    /// </summary>
    public UISprite giftBoxIcon;

    [HideInInspector]
    public bool popupState;

    private Animator anim;

    /// <summary>
    /// Rows built in the last ListGifts pass; the clear methods reset them, and Show reads
    /// wishCount to pick the opening tab.
    /// </summary>
    private int giftCount;
    private int wishCount;

    /// <summary>
    /// Last list passed to GiftsLoaded; null until the first load, and while null AcceptGift and
    /// AcceptWish return without doing anything.
    /// </summary>
    private List<GiftRequest> gifts;

    private static GiftManager _ins;
    /// <summary>
    /// Found with FindObjectOfType on first access and cached; if no GiftManager is in the scene it
    /// stays null, and the search runs again on the next access.
    /// </summary>
    public static GiftManager ins
    {
        get
        {
            if (_ins == null)
            {
                _ins = FindObjectOfType(typeof(GiftManager)) as GiftManager;
            }
            return _ins;
        }
    }

    void Awake()
    {
        anim = GetComponent<Animator>();
    }

    void Start()
    {
        if (PlayCenter.IsSignedIn())
        {
            RequestReceived();

            // Runs one second later through Invoke, so Close's CancelInvoke removes the call if it
            // is still pending.
            Invoke("CheckLaunchGifts", 1.0f);
        }
    }

    public void Show()
    {
        SoundManager.ins.PlayFromPool(AudioType.UI_BUTTON);

        if (PlayCenter.IsSignedIn())
        {
            popupState = true;

            anim.Play("PopupOpen");
            
            GiftTypes tab = GiftTypes.GIFT;
            // Opens on the wish tab when the last rebuild made at least one wish row, otherwise on
            // the gift tab.
            if (wishCount > 0)
            {
                tab = GiftTypes.WISH;
            }
            
            GoList(tab);
        }
        else
        {
            PlayCenter.Authenticate();
        }
    }

    public void Close()
    {
        SoundManager.ins.PlayFromPool(AudioType.UI_BACK);
        popupState = false;
        // Stopping coroutines ends any photo downloads still running, and CancelInvoke drops a
        // pending CheckLaunchGifts.
        StopAllCoroutines();
        CancelInvoke();
        anim.Play("PopupClose");
    }

    public void SendGift()
    {
        SoundManager.ins.PlayFromPool(AudioType.UI_BUTTON);
        
        if (PlayCenter.IsSignedIn())
        {
            // Nothing is sent when no car is selected.
            if (MenuManager.ins.selectedCarName != string.Empty)
            {
                PGS.SendGift(MenuManager.ins.selectedCarName, Localization.Get(MenuManager.ins.selectedCarName), defaultGift);
                // The same value 2 is written by AcceptWishWithGift when a wish is granted.
                UserPrefs.SetInt(MenuManager.ins.selectedCarName + "_Gift", 2); // Gönderildi
                MenuManager.ins.ShowCar(MenuManager.ins.selectedCarName);
                Analytics.LogEvent("Hediye Kutusu", "Hediye Edildi", MenuManager.ins.selectedCarName);
            }
        }
        else
        {
            PlayCenter.Authenticate();
        }
    }

    public void RequestGift()
    {
        if (PlayCenter.IsSignedIn())
        {
            SoundManager.ins.PlayFromPool(AudioType.UI_BUTTON);
            
            if (MenuManager.ins.selectedCarName != string.Empty)
            {
                PGS.SendWish(MenuManager.ins.selectedCarName, Localization.Get(MenuManager.ins.selectedCarName), defaultGift);
                MenuManager.ins.ShowCar(MenuManager.ins.selectedCarName);
                Analytics.LogEvent("Hediye Kutusu", "İstek Gönderildi", MenuManager.ins.selectedCarName);
            }
        }
        else
        {
            PlayCenter.Authenticate();
        }
    }

    /// <summary>
    /// Matches the clicked row to its request by name, since ListGifts names each row after its
    /// request ID. The row is hidden only when AcceptGiftWithId returns true, and a name with no
    /// match does nothing.
    /// </summary>
    public void AcceptGift(GameObject obj)
    {
        if (PlayCenter.IsSignedIn())
        {
            if (gifts == null) return;
            
            foreach (var gift in gifts)
            {
                if (gift.ID == obj.name)
                {
                    if (AcceptGiftWithId(gift))
                    {
                        obj.SetActive(false);
                    }
    
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Finds the gift's car in the garage grid by payload name. Returns true once the gift is
    /// answered: declined because the car is already owned, or confirmed with a free-car prize.
    /// Returns false when the car cannot be found, after asking for a fresh list, or when the
    /// player is not signed in.
    /// </summary>
    public bool AcceptGiftWithId(GiftRequest gift)
    {
        if (PlayCenter.IsSignedIn())
        {
            SoundManager.ins.PlayFromPool(AudioType.UI_BUTTON);
            
            GameObject garage = GetChild.Object(MenuManager.ins.carsList, "Scroll View", "UIGrid");
            GameObject car = GetChild.Object(garage, gift.PayLoad, gift.PayLoad);
            
            if (car != null)
            {
                if (car.transform.GetComponent<CarController>().avaiable)
                {
                    MessageBox.Show(Localization.Get("Warning") + "\n" + Localization.Get("AlreadyHaveVehicle"), MessageBoxTypes.OnlyOk, AlertTypes.Info);
                    // An owned car still answers the gift, with false, and returning true hides
                    // its row.
                    PGS.HandleGift(gift.ID, false);
                    return true;
                }
                else
                {
                    PrizeItem prize = new PrizeItem();
                    // The received car is handed out as a FreeCar prize whose car field is the
                    // payload name.
                    prize.prizeType = PrizeTypes.FreeCar;
                    prize.car = gift.PayLoad;

                    PrizeBox.ins.Show(prize);

                    PGS.HandleGift(gift.ID, true);

                    UserPrefs.SetInt(gift.PayLoad + "_Gift", 1); // Kabul edildi, kullanılmadı

                    Analytics.LogEvent("Hediye Kutusu", "Hediye Kabul Edildi", gift.PayLoad);

                    return true;
                }
            }

            // Reached only when no car matches the payload; a reload is requested and the row
            // stays visible.
            RequestReceived();

            return false;
        }
        else
        {
            PlayCenter.Authenticate();

            return false;
        }
    }

    /// <summary>
    /// The row name goes straight to HandleGift as the request ID. The row is hidden at once,
    /// without waiting for the reloaded list.
    /// </summary>
    public void RejectGift(GameObject obj)
    {
        if (PlayCenter.IsSignedIn())
        {
            SoundManager.ins.PlayFromPool(AudioType.UI_BACK);
    
            PGS.HandleGift(obj.name, false);

            Analytics.LogEvent("Hediye Kutusu", "Hediye Red Edildi", obj.name);
    
            RequestReceived();
    
            obj.SetActive(false);
        }
        else
        {
            PlayCenter.Authenticate();
        }
    }

    public void AcceptWish(GameObject obj)
    {
        if (PlayCenter.IsSignedIn())
        {
            if (gifts == null) return;
            
            foreach (var gift in gifts)
            {
                if (gift.ID == obj.name)
                {
                    if (AcceptWishWithGift(gift))
                    {
                        obj.SetActive(false);
                    }

                    break;
                }
            }
        }
    }

    /// <summary>
    /// Grants a friend's wish for a car the player owns: answers it with true, stores 2 in that
    /// car's "_Gift" preference and requests a reload. If the player lacks the car, a Yes/No box is
    /// shown and false is returned, so the row stays. A car that cannot be found, or a player not
    /// signed in, also gives false.
    /// </summary>
    public bool AcceptWishWithGift(GiftRequest gift)
    {
        if (PlayCenter.IsSignedIn())
        {
            SoundManager.ins.PlayFromPool(AudioType.UI_BUTTON);
            
            GameObject garage = GetChild.Object(MenuManager.ins.carsList, "Scroll View", "UIGrid");
            GameObject car = GetChild.Object(garage, gift.PayLoad, gift.PayLoad);
    
            if (car != null)
            {
                if (car.transform.GetComponent<CarController>().avaiable)
                {
                    PGS.HandleGift(gift.ID, true);
                    UserPrefs.SetInt(gift.PayLoad + "_Gift", 2); // İstek kabul edildi
                    MessageBox.Show(Localization.Get("Congratulations") + "\n" + Localization.Get("WishAccepted"), MessageBoxTypes.OnlyOk, AlertTypes.Info);
                    Analytics.LogEvent("Hediye Kutusu", "İstek Kabul Edildi", gift.PayLoad);
                    RequestReceived();
                    return true;
                }
                else
                {
                    MessageBox.Show(Localization.Get("Warning") + "\n" + Localization.Get("NotHaveVehicle"), MessageBoxTypes.YesNo, AlertTypes.Info);
                    // The handler captures this request's payload, so choosing OK opens the garage
                    // on the wished-for car and then closes the popup.
                    MessageBox.messageOk +=
                        () =>
                        {
                            MenuManager.ins.GotoCar(gift.PayLoad);
                            Close();
                        };
                }
            }
        }
        else
        {
            PlayCenter.Authenticate();
        }
    
        return false;
    }

    public void RejectWish(GameObject obj)
    {
        if (PlayCenter.IsSignedIn())
        {
            SoundManager.ins.PlayFromPool(AudioType.UI_BACK);
    
            PGS.HandleGift(obj.name, false);

            Analytics.LogEvent("Hediye Kutusu", "İstek Red Edildi", obj.name);

            RequestReceived();

            obj.SetActive(false);
        }
        else
        {
            PlayCenter.Authenticate();
        }
    }

    /// <summary>
    /// Acts only when a tab turns on. The tab is recognised by its object name, and any other name
    /// is ignored.
    /// </summary>
    public void ListTab(GameObject obj, bool state)
    {
        if (state)
        {
            if (obj.name == "TabGift")
            {
                ChangeList(GiftTypes.GIFT);
            }
            else if (obj.name == "TabWish")
            {
                ChangeList(GiftTypes.WISH);
            }
        }
    }

    private void GoList(GiftTypes type)
    {
        // All toggles are cleared first so that only one tab ends up on.
        for (int i = 0; i < tabToggles.Length; i++)
        {
            tabToggles[i].Set(false, false);
        }
        
        if (type == GiftTypes.GIFT)
        {
            tabToggles[0].Set(true, true);
        }
        else if (type == GiftTypes.WISH)
        {
            tabToggles[1].Set(true, true);
        }
    }

    private void ChangeList(GiftTypes type)
    {
        wishList.SetActive(false);
        giftList.SetActive(false);

        // Cleared on every switch; nothing in this class sets any other text on it.
        emptyLabel.text = string.Empty;
        
        if (type == GiftTypes.GIFT)
        {
            giftList.SetActive(true);
        }
        else if (type == GiftTypes.WISH)
        {
            wishList.SetActive(true);
        }

        SoundManager.ins.PlayFromPool(AudioType.UI_BUTTON);
    }

    #region PS EVENTS

    /// <summary>
    /// Unity calls OnEnable before Start, so the events are already subscribed when Start requests
    /// the first load.
    /// </summary>
    void OnEnable()
    {
        GarnodorManager.giftsLoadedEvent += GiftsLoaded;
        GarnodorManager.requestReceivedEvent += RequestReceived;
    }

    void OnDisable()
    {
        // Unsubscribing stops the static events from calling into a disabled or destroyed manager.
        GarnodorManager.giftsLoadedEvent -= GiftsLoaded;
        GarnodorManager.requestReceivedEvent -= RequestReceived;
    }

    private void RequestReceived()
    {
        // Only starts a load; rows change when giftsLoadedEvent later reaches GiftsLoaded.
        PGS.LoadGifts();
    }

    private void GiftsLoaded(List<GiftRequest> requests)
    {
        gifts = requests;
        ListGifts();
    }

    #endregion

    #region FUNCTIONS

    /// <summary>
    /// Rebuilds both lists from scratch, along with both counters. Each new row sits 200 units
    /// below the previous one in its own list, so three gifts land at 0, -200 and -400, while the
    /// wish list counts from 0 on its own. Requests of any other type are skipped.
    /// </summary>
    private void ListGifts()
    {
        ClearListGifts();
        ClearListWishs();

        float posGifts = 0;
        float posWishs = 0;

        if (gifts != null)
        {
            foreach (var gift in gifts)
            {
                if (gift.Type == GiftRequestType.Gift)
                {
                    GameObject obj = Instantiate(giftItem) as GameObject;
                    
                    obj.transform.parent = giftList.transform;
                    obj.transform.localScale = Vector3.one;
                    obj.transform.localPosition = new Vector3(0, posGifts, 0);
                    // The row name carries the request ID that the Accept and Reject handlers look
                    // up.
                    obj.name = gift.ID;

                    GetChild.Label(obj, "name").text = Localization.Get(gift.PayLoad);
                    GetChild.Sprite(obj, "icon").spriteName = gift.PayLoad;
                    // "%1" in the localized text is replaced with the sender's name.
                    GetChild.Label(obj, "label").text = Localization.Get("GiftSent").Replace("%1", gift.SenderName);

                    obj.SetActive(true);

                    // Each row loads its sender photo in its own coroutine.
                    StartCoroutine(DownloadPhoto(gift.SenderIconURI, GetChild.Texture(obj, "photo")));

                    posGifts -= 200;

                    giftCount++;
                }
                else if (gift.Type == GiftRequestType.Wish)
                {
                    GameObject obj = Instantiate(wishItem) as GameObject;
                    
                    obj.transform.parent = wishList.transform;
                    obj.transform.localScale = Vector3.one;
                    obj.transform.localPosition = new Vector3(0, posWishs, 0);
                    obj.name = gift.ID;

                    GetChild.Label(obj, "name").text = Localization.Get(gift.PayLoad);
                    GetChild.Sprite(obj, "icon").spriteName = gift.PayLoad;
                    GetChild.Label(obj, "label").text = Localization.Get("GiftRequest").Replace("%1", gift.SenderName);

                    obj.SetActive(true);

                    StartCoroutine(DownloadPhoto(gift.SenderIconURI, GetChild.Texture(obj, "photo")));

                    posWishs -= 200;

                    wishCount++;
                }
            }
        }

        if (giftCount > 0 || wishCount > 0)
        {
            giftBoxIcon.color = Colors.purple;
        }
        else
        {
            giftBoxIcon.color = Colors.white;
        }
    }

    /// <summary>
    /// Removes every built row but keeps the child named "item". Destroy takes effect only at the
    /// end of the frame, so childCount and the child indices stay stable while the loop runs.
    /// </summary>
    void ClearListGifts()
    {
        giftCount = 0;
        for (int i = 0; i < giftList.transform.childCount; i++)
        {
            if (giftList.transform.GetChild(i).name != "item")
            {
                Destroy(giftList.transform.GetChild(i).gameObject);
            }
        }
    }

    void ClearListWishs()
    {
        wishCount = 0;
        for (int i = 0; i < wishList.transform.childCount; i++)
        {
            if (wishList.transform.GetChild(i).name != "item")
            {
                Destroy(wishList.transform.GetChild(i).gameObject);
            }
        }
    }
    
    /// <summary>
    /// A null or empty URL leaves the texture as it is. A failed download falls back to
    /// defaultPhoto, and either result is sized to 70 by 70.
    /// </summary>
    IEnumerator DownloadPhoto(string url, UITexture photo)
    {
        if (url != null)
        {
            if (url != string.Empty)
            {
                WWW www = new WWW(url);
                yield return www;

                if (www.error == null)
                {
                    photo.mainTexture = www.texture;
                    photo.width = 70;
                    photo.height = 70;
                }
                else
                {
                    photo.mainTexture = defaultPhoto;
                    photo.width = 70;
                    photo.height = 70;
                }
                www.Dispose();

                yield break;
            }
        }
    }

    /// <summary>
    /// Handles the requests the game was launched with. When signed in, each goes through the same
    /// accept path as a tapped row, chosen by its type. When not signed in, a non-empty list
    /// triggers sign-in instead, and the requests are not handled here.
    /// </summary>
    void CheckLaunchGifts()
    {
        List<GiftRequest> launchGifts = PGS.GetLaunchGifts();
        
        if (PlayCenter.IsSignedIn())
        {
            if (launchGifts != null)
            {
                foreach (var gift in launchGifts)
                {
                    if (gift.Type == GiftRequestType.Gift)
                    {
                        AcceptGiftWithId(gift);
                    }
                    else if (gift.Type == GiftRequestType.Wish)
                    {
                        AcceptWishWithGift(gift);
                    }
                }
            }
        }
        else
        {
            if (launchGifts != null && launchGifts.Count > 0)
            {
                PlayCenter.Authenticate();
            }
        }
    }

    #endregion

}
