/*
 * Drives a settings popup with a language choice, sound, music and notification toggles, and
 * saving and loading of game progress as cloud snapshots. Awake copies stored preferences into the
 * toggles and builds one language item per known language. Start hides the popup and removes the
 * language, records and notifications controls. SaveGame packs coins, tickets, map and car unlocks
 * and free-pack flags into a GameData object and saves it as a snapshot through PGS. Snapshot list
 * choices and load results come back through GarnodorManager events bound in OnEnable. A confirmed
 * load wipes all stored preferences, rewrites them from the snapshot, then asks the player to
 * quit.
 */
using UnityEngine;
using Newtonsoft.Json;
using CyraRex;
using System.Collections.Generic;

public class SettingManager : MonoBehaviour
{
    private static SettingManager _ins;
    public static SettingManager ins
    {
        get{ if(_ins==null){  	_ins = FindObjectOfType<SettingManager>();	} 	return _ins; }
    }

    public UILabel langLabel;
    public GameObject langList;
    public GameObject langListBg;
    public GameObject langItem;

    public UIToggle sounds;
    public UIToggle music;
    public UIToggle notifications;

    public Transform carList;

    [HideInInspector]
    public bool popupState = false;

    private Animator anim;
    /// <summary>
    /// Version written into each save; SetAllGameData accepts only data whose version is at least
    /// this value.
    /// </summary>
    private int dataVersion = 1;

    private string currentDataName;

    void Awake()
    {
        InitSettings();
    }

    void Start()
    {
        anim = GetComponent<Animator>();

        GetChild.Object(gameObject, "Popup").SetActive(false);
        // The popup starts hidden and fully transparent; Show and Close only play animator states.
        GetComponent<UIPanel>().alpha = 0f;
        Debug.Log("devlog--SettingManager--Start："+gameObject.name);

        // Runs after InitSettings has already filled the language list, so the hidden controls
        // still hold their stored values.
        OnChinesization();
    }


    private void InitSettings()
    {
        // List all languages
        ListLanguages();


        // A result of "-" means no language is stored yet, so Chinese is seeded in both the
        // preferences and Localization.
        if(UserPrefs.GetString("Language", "-") == "-")
        {
            UserPrefs.SetString("Language", "Chinese [zh-CN]");
            Localization.language = "Chinese [zh-CN]";
        }

        // ListLanguages names each item after its language key, which is what lets this lookup by
        // the stored language find the matching toggle.
        GetChild.Toggle(langList, UserPrefs.GetString("Language", "English")).Set(true);

        ShowLangList();

        sounds.Set(UserPrefs.GetBool("Sounds",true),false);

        music.Set(UserPrefs.GetBool("Music",true),false);

        notifications.Set(UserPrefs.GetBool("Notifications",true),true);

        currentDataName = UserPrefs.GetString("CurrentRecordName",string.Empty);
    }

    void ListLanguages()
    {
        int itemCount = 0;

        foreach(string key in Localization.knownLanguages)
        {
            GameObject item = Instantiate(langItem) as GameObject;
            item.name = key;
            item.transform.parent = langList.transform;
            // Items stack downward 55 units apart starting at y = 94; the third item (itemCount 2)
            // sits at 2 * -55 + 94 = -16.
            item.transform.localPosition = new Vector3(0,itemCount*-55 + 94,0);
            item.transform.localScale = Vector3.one;
            GetChild.Label(item,"Label").text = key;
            item.SetActive(true);
            itemCount++;
        }
    }

    public void Show()
    {
        SoundManager.ins.PlayFromPool(AudioType.UI_BUTTON);
        popupState = true;
        anim.Play("PopupOpen");
    }

    public void Close()
    {
        SoundManager.ins.PlayFromPool(AudioType.UI_BACK);
        popupState = false;
        anim.Play("PopupClose");
    }

//Musique
    public void MusiceOnChange(bool val)
    {
        // Turning music on also turns sounds on, because SoundManager.StartMusic plays nothing
        // while sounds is off.
        if(val)
        {
            sounds.Set(val);
            SoundManager.ins.SoundsChanged(val);
        }
        
        SoundManager.ins.MusicChanged(val);
        
        // Sounds stays on here, so the back click is still heard.
        if(!val)
            SoundManager.ins.PlayFromPool(AudioType.UI_BACK);
    }
    //Sons
    public void SoundsOnChange(bool val)
    {

        // Turning sounds off also turns music off, so music is only ever on while sounds is on.
        if(!val)
        {
            music.Set(val);
            SoundManager.ins.MusicChanged(val);
        }
        
        SoundManager.ins.SoundsChanged(val);
        
        // The click comes after SoundsChanged, since PlayFromPool returns early while sounds is
        // false.
        if(val)
            SoundManager.ins.PlayFromPool(AudioType.UI_BUTTON);
    }

    public void NotificationsOnChange(bool val)
    {
        // The choice is stored before notifications are set up or cancelled.
        UserPrefs.SetBool("Notifications",val);
        if(val)
        {
            SoundManager.ins.PlayFromPool(AudioType.UI_BUTTON);
            MainManager.SetupAllNotifications();
        }
        else
        {
            SoundManager.ins.PlayFromPool(AudioType.UI_BACK);
            MainManager.CancelAllNotifications();
        }
    }
//Langues
    void ShowLangList()
    {
        langList.SetActive(true);
        langListBg.SetActive(true);
    }

    public void HideLangList()
    {
        SoundManager.ins.PlayFromPool(AudioType.UI_BACK);
        langList.SetActive(false);
        langListBg.SetActive(false);
    }

    public void BtnLanguageSelect()
    {
        SoundManager.ins.PlayFromPool(AudioType.UI_BUTTON);
        ShowLangList();
    }

    public void BtnLanguageItem(GameObject obj, bool value)
    {
        // Only the toggle being switched on acts; the one being switched off in the same group is
        // ignored.
        if(value)
        {
            Debug.Log("devlog--SettingManager--BtnLanguageItem:"+obj.name);
            UserPrefs.SetString("Language", "Chinese [zh-CN]");
            Localization.language = UserPrefs.GetString("Language","English");
            
            langLabel.text = GetChild.Label(obj,"Label").text;

            HideLangList();
            MenuManager.ins.LanguageChanged();
            SoundManager.ins.PlayFromPool(AudioType.UI_BACK);
        }
    }

    public void SaveGame()
    {
        // When not signed in, nothing is saved; the player is sent to authenticate and must save
        // again afterwards.
        if(PlayCenter.IsSignedIn())
        {
            GameData data = new GameData();

            data.dataVersion = dataVersion;

            data.playerName = UserPrefs.GetString("PlayerName",string.Empty);
            data.playerCoin = UserPrefs.GetInt("PlayerCoin",0);
            data.playerTicket = UserPrefs.GetInt("PlayerTicket",0);
            data.adsHide = UserPrefs.GetBool("AdsHide",false);

            // Maps are saved by index: 0 City, 1 Upstate, 2 Military, 3 Airport. SetAllGameData
            // uses the same mapping, so both loops must keep this order.
            data.mapAvaiable = new bool[4];
            data.mapBestScore = new int[4];
            data.carAvaiable = new bool[carList.childCount];
            data.carGift = new int[carList.childCount];
            data.settings = new Dictionary<string, bool>();

            // Free-pack flags are keyed by pack id; Dictionary.Add throws if two packs share an
            // id.
            for(int i=0;i<OnlineSettings.ins.settings.freePacks.Count;i++)
            {
                data.settings.Add(OnlineSettings.ins.settings.freePacks[i].id,OnlineSettings.ins.settings.freePacks[i].collected);
            }

            int carCount = 0;
            int mapCount = 0;

            for(int i=0;i<4;i++)
            {
                string mapName = "City";
                if(i==1)
                    mapName = Maps.Upstate.ToString();
                else if(i==2)
                    mapName = Maps.Military.ToString();
                else if(i==3)
                    mapName = Maps.Airport.ToString();

                // When nothing is stored, City (index 0) counts as unlocked and every other map as
                // locked.
                data.mapAvaiable[i] = UserPrefs.GetBool(mapName,i==0);
                data.mapBestScore[i] = UserPrefs.GetInt(mapName+"BestScore",0);

                if(data.mapAvaiable[i])
                    mapCount++;
            }

            // Cars are stored by their child order in carList, and loading restores them by the
            // same index, so reordering children shifts saved car data onto other cars.
            for(int i=0;i<carList.childCount;i++)
            {
                string carName = carList.GetChild(i).name;
                bool carLocked = carList.GetChild(i).GetChild(0).GetComponent<CarController>().locked;
                // With no stored value, a car counts as available exactly when its CarController
                // is not locked.
                data.carAvaiable[i] = UserPrefs.GetBool(carName+"_Avaiable",!carLocked);
                data.carGift[i] = UserPrefs.GetInt(carName+"_Gift",0);

                if(data.carAvaiable[i])
                    carCount++;
            }

            string dataJson = JsonConvert.SerializeObject(data);

            // Readable summary saved with the snapshot, for example "500 Coin, 3 Ticket, 2
            // Vehicle, 1 Map" with localized words.
            string message = data.playerCoin+" "+Localization.Get("Coin")+", "+data.playerTicket+" "+Localization.Get("Ticket")+", "+carCount+" "+Localization.Get("Vehicle")+", "+mapCount+" "+Localization.Get("Map");

            // Copies the string's UTF-16 code units raw, two bytes per char, so a 100-char JSON
            // becomes 200 bytes; LoadSnapshotSucceeded reverses the same layout.
            byte[] bytes = new byte[dataJson.Length * sizeof(char)];
            System.Buffer.BlockCopy(dataJson.ToCharArray(), 0, bytes, 0, bytes.Length);

            // The name joins the current tick count with a random number from 1000 to 9998, so two
            // saves are unlikely to share a name.
            PGS.SaveSnapshot("File-"+UnbiasedTime.Instance.Now().Ticks.ToString()+"-"+Random.Range(1000,9999), true, bytes, message);

            MessageBox.Show("GameSaved",MessageBoxTypes.YesNo,AlertTypes.Info);
            // Confirming the saved message opens the snapshot list through LoadGame.
            MessageBox.messageOk += ()=> 
            {
                LoadGame();
            };

        }
        else
        {
            PlayCenter.Authenticate();
        }
    }

    public void LoadGame()
    {
        if(PlayCenter.IsSignedIn())
        {
            // The list is titled with the game name and the localized records label; the player's
            // choice returns through the events bound in OnEnable.
            PGS.ShowSnapshotList(10, MainManager.gameName+" "+Localization.Get("GameRecords"), true, true);
        }
        else
        {
            PlayCenter.Authenticate();
        }
    }

    private void SetAllGameData(string data)
    {
        try
        {
            GameData gameData = JsonConvert.DeserializeObject<GameData>(data);

            if(gameData!=null)
            {
                // Data from this version or newer is applied; older data is refused with a warning
                // and stored preferences stay untouched.
                if(gameData.dataVersion >= dataVersion)
                {
                    // Every preference is wiped first, so keys the save does not carry, such as
                    // language, sound and music, are gone until set again.
                    UserPrefs.DeleteAll();

                    UserPrefs.SetString("PlayerName",gameData.playerName);
                    UserPrefs.SetInt("PlayerCoin",gameData.playerCoin);
                    UserPrefs.SetInt("PlayerTicket",gameData.playerTicket);
                    UserPrefs.SetBool("AdsHide",gameData.adsHide);

                    for(int i=0;i<OnlineSettings.ins.settings.freePacks.Count;i++)
                    {
                        // A pack missing from the save makes the dictionary lookup throw
                        // KeyNotFoundException; it is caught so that pack is simply left unset.
                        try
                        {
                            UserPrefs.SetBool(OnlineSettings.ins.settings.freePacks[i].id, gameData.settings[OnlineSettings.ins.settings.freePacks[i].id]);
                        }
                        catch(KeyNotFoundException) {}
                    }


                    for(int i=0;i<4;i++)
                    {
                        string mapName = "City";
                        if(i==1)
                            mapName = Maps.Upstate.ToString();
                        else if(i==2)
                            mapName = Maps.Military.ToString();
                        else if(i==3)
                            mapName = Maps.Airport.ToString();

                        // The length checks let a save with shorter arrays restore what it has and
                        // leave the remaining maps unset.
                        if(i < gameData.mapAvaiable.Length)
                            UserPrefs.SetBool(mapName, gameData.mapAvaiable[i]);
                        
                        if(i < gameData.mapBestScore.Length)
                            UserPrefs.SetInt(mapName+"BestScore", gameData.mapBestScore[i]);
                    }

                    for(int i=0;i<carList.childCount;i++)
                    {
                        string carName = carList.GetChild(i).name;
                        // If carList has more cars than the save, the extra cars get no stored
                        // values.
                        if(i < gameData.carAvaiable.Length)
                            UserPrefs.SetBool(carName+"_Avaiable", gameData.carAvaiable[i]);

                        if(i < gameData.carGift.Length)
                            UserPrefs.SetInt(carName+"_Gift", gameData.carGift[i]);
                    }

                    // EXIT
                    Invoke("ResetApplication",0.5f);




                }
                else
                {
                    MessageBox.Show("GameDataOldVersion",MessageBoxTypes.OnlyOk,AlertTypes.Warning);
                }
            }
            else
            {
                MessageBox.Show("GameLoadFailed",MessageBoxTypes.OnlyOk,AlertTypes.Warning);
            }
        }
        catch(System.Exception)
        {
            MessageBox.Show("GameLoadFailed",MessageBoxTypes.OnlyOk,AlertTypes.Warning);
        }
    }


    private void ResetApplication()
    {
        MessageBox.Show(Localization.Get("GameLoaded")+"\n"+Localization.Get("ResetMessage"),MessageBoxTypes.OnlyOk,AlertTypes.Info);
        MessageBox.messageOk += ()=> 
        {
            Application.Quit();
        };
    }

    private void LoadSnapshotSucceeded(Snapshot snapshot)
    {
        MessageBox.Show(Localization.Get("Warning")+"\n"+Localization.Get("LoadGameConfirm"),MessageBoxTypes.YesNo,AlertTypes.Warning);
        MessageBox.messageOk += ()=> 
        {
            // Two bytes make one char, matching SaveGame: 200 bytes give back 100 chars.
            char[] chars = new char[snapshot.Data.Length / sizeof(char)];
            System.Buffer.BlockCopy(snapshot.Data, 0, chars, 0, snapshot.Data.Length);
            string dataJson = new string(chars);

            SetAllGameData(dataJson);
            // Written after SetAllGameData, so the DeleteAll inside it does not erase the record
            // name.
            UserPrefs.SetString("CurrentRecordName",snapshot.Metadata.Name);
        };

    }

    private void LoadSnapshotFailed(string errorCode)
    {
        MessageBox.Show("GameLoadFailed",MessageBoxTypes.OnlyOk,AlertTypes.Warning);
    }


    //================================================================================
    // EVENTS
    //================================================================================

    private void SnapshotListUserRequestedNewSnapshot()
    {
        // Asking the snapshot list for a new entry runs a full save.
        SaveGame();
    }

    private void SnapshotListUserSelectedSnapshot(SnapshotMetadata data)
    {
        // The result arrives at LoadSnapshotSucceeded or LoadSnapshotFailed through the events
        // bound in OnEnable.
        PGS.LoadSnapshot(data.Name);
    }

    void OnEnable()
    {
        // Handlers are added on enable and removed on disable, so a disabled or destroyed manager
        // receives no snapshot callbacks.
        GarnodorManager.snapshotListUserRequestedNewSnapshotEvent += SnapshotListUserRequestedNewSnapshot;
        GarnodorManager.snapshotListUserSelectedSnapshotEvent += SnapshotListUserSelectedSnapshot;
        GarnodorManager.loadSnapshotSucceededEvent += LoadSnapshotSucceeded;
        GarnodorManager.loadSnapshotFailedEvent += LoadSnapshotFailed;
    }

    void OnDisable()
    {
        GarnodorManager.snapshotListUserRequestedNewSnapshotEvent -= SnapshotListUserRequestedNewSnapshot;
        GarnodorManager.snapshotListUserSelectedSnapshotEvent -= SnapshotListUserSelectedSnapshot;
        GarnodorManager.loadSnapshotSucceededEvent -= LoadSnapshotSucceeded;
        GarnodorManager.loadSnapshotFailedEvent -= LoadSnapshotFailed;
    }

    private void OpenGameRecords()
    {
        LoadGame();
    }

    private void OnChinesization()
    {
        // The paths are looked up under this object's own transform.
        transform.Find("Popup/LangList").gameObject.SetActive(false);
        transform.Find("Popup/BtnRecords").gameObject.SetActive(false);
        transform.Find("Popup/Notifications").gameObject.SetActive(false);
    }

}
