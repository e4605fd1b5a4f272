/*
 * Holds game-wide constants and static settings, most of them stored in UserPrefs. Stored values
 * use a cached backing field with a sentinel, -1 for numbers and null for the push token. The
 * first get loads from UserPrefs, and every set writes straight back, keeping cache and storage in
 * step. The notification helpers schedule local reminders and keep their IDs so they can be
 * cancelled before the next schedule. The static constructor applies frame-rate and screen
 * settings and seeds tmpCoin on first use of the class.
 */
using UnityEngine;
using CyraRex;

public static class MainManager
{

    #region VARIABLES

    // UNITY & CONSTANTS

    public const string gameName = "Loop Taxi"; // Anasayfadaki Title GUI içindeki isim ile aynı olmalı. Bildirimlerde gözüken isim
    public const string gameBundle = "mobi.garnodor.looptaxi";          // Android Package Name
    public const string gameVersion = "1.46";                          // Server Settings console panel version editbox
    public const int gameVersionCode = 36; // (Will show on settings screen)
    public const string settingsURL = "http://s.looptaxi.example/looptaxi/sync.php";
    public const string inviteURL = "http://s.looptaxi.example/looptaxi";
    public const string moreGamesUrl = "market://search?q=pub:Garnodor";
    public const string plusOneURL = "https://market.android.com/details?id=mobi.garnodor.looptaxi";
    public const string rateURL = "market://details?id=mobi.garnodor.looptaxi";
    public static Maps currentMap;
    
    public static int difficulty = 1;

    public static bool gameEnded;                               // Killswitch which sets when 0 player health
    public static bool gamePaused;                              // Pause state

    //USER PREFS

    #region ------ DATA ------ //        
    private static int _dailyBonusPushID = -1;
    /// <summary>
    /// -1 means not yet loaded; a stored 0 means no notification is scheduled.
    /// </summary>
    private static int _recall1PushID = -1;
    private static int _recall2PushID = -1;
    private static int _saturdayPushID = -1;
    #endregion

    #region ------ PLAYER DATA ------ //        
    private static string _playerName = string.Empty;
    private static int _playerCoin = -1;
    /// <summary>
    /// Copied from playerCoin once, in the static constructor.
    /// </summary>
    public static int tmpCoin;
    private static int _playerTicket = -1;
    public static int tmpTicket;

    /// <summary>
    /// Reads storage on every get. An empty stored name is replaced by the localized "Driver" plus
    /// a random number, for example "Driver 482913", and saved so the same name comes back later.
    /// Random.Range with ints excludes the upper bound, so the number lies in 100000..999998.
    /// </summary>
    public static string playerName // Player name
    {
        get
        {
            _playerName = UserPrefs.GetString("PlayerName", string.Empty);
            if (_playerName == string.Empty)
            {
                _playerName = Localization.Get("Driver") + " " + Random.Range(100000, 999999).ToString();
            }
            
            UserPrefs.SetString("PlayerName", _playerName);
            return _playerName;
        }
        set
        {
            _playerName = value;
            UserPrefs.SetString("PlayerName", _playerName);
        }
    }

    public static Texture playerPhoto;

    public static int playerCoin
    {
        get
        {
            if (_playerCoin < 0)
            {
                _playerCoin = UserPrefs.GetInt("PlayerCoin", 0);
            }
            return _playerCoin;
        }
        set
        {
            _playerCoin = value;
            // Negative amounts are stored as 0, so the saved balance never goes below zero.
            if (_playerCoin < 0) _playerCoin = 0;
            UserPrefs.SetInt("PlayerCoin", _playerCoin);
        }
    }

    public static int playerTicket
    {
        get
        {
            if (_playerTicket < 0)
            {
                // A player with nothing stored starts with 2 tickets.
                _playerTicket = UserPrefs.GetInt("PlayerTicket", 2);
            }
            return _playerTicket;
        }
        set
        {
            _playerTicket = value;
            UserPrefs.SetInt("PlayerTicket", _playerTicket);
        }
    }

    #endregion

    #region ------ EXTRA PROPERTIES ------ //

    /// <summary>
    /// An empty stored referrer falls back to Tools.referrer. That value is saved only when it is
    /// non-empty, so later reads come from storage.
    /// </summary>
    public static string referrer // Referrer
    {
        get
        {
            string str = UserPrefs.GetString("Referrer", string.Empty);
            if (str.Equals(string.Empty))
            {
                str = CyraRex.Tools.referrer;
                if (!str.Equals(string.Empty))
                {
                    UserPrefs.SetString("Referrer", str);
                }
            }
            return str;
        }
        set
        {
            UserPrefs.SetString("Referrer", value);
        }
    }

    #endregion

    #region ------ PUSH NOTIFICATION STUFFS ------ //

    /// <summary>
    /// Here null, not -1, marks the not-yet-loaded state; an empty string is a valid loaded value.
    /// </summary>
    private static string _pushToken = null;
    public static string pushToken
    {
        get
        {
            if (_pushToken == null)
            {
                _pushToken = UserPrefs.GetString("PushToken", string.Empty);
            }
            return _pushToken;
        }
        set
        {
            _pushToken = value;
            UserPrefs.SetString("PushToken", _pushToken);
        }
    }

    public static int dailyBonusPushID
    {
        get
        {
            if (_dailyBonusPushID < 0)
            {
                _dailyBonusPushID = UserPrefs.GetInt("dailyBonusPushID", 0);
            }
            return _dailyBonusPushID;
        }
        set
        {
            _dailyBonusPushID = value;
            UserPrefs.SetInt("dailyBonusPushID", _dailyBonusPushID);
        }
    }

    public static int recall1PushID
    {
        get
        {
            if (_recall1PushID < 0)
            {
                _recall1PushID = UserPrefs.GetInt("recall1PushID", 0);
            }
            return _recall1PushID;
        }
        set
        {
            _recall1PushID = value;
            UserPrefs.SetInt("recall1PushID", _recall1PushID);
        }
    }

    public static int recall2PushID
    {
        get
        {
            if (_recall2PushID < 0)
            {
                _recall2PushID = UserPrefs.GetInt("recall2PushID", 0);
            }
            return _recall2PushID;
        }
        set
        {
            _recall2PushID = value;
            UserPrefs.SetInt("recall2PushID", _recall2PushID);
        }
    }

    public static int saturdayPushID
    {
        get
        {
            if (_saturdayPushID < 0)
            {
                _saturdayPushID = UserPrefs.GetInt("saturdayPushID", 0);
            }
            return _saturdayPushID;
        }
        set
        {
            _saturdayPushID = value;
            UserPrefs.SetInt("saturdayPushID", _saturdayPushID);
        }
    }
    #endregion

    /// <summary>
    /// Queries the Android advertising ID client through JNI on every get. Any exception is
    /// swallowed and the empty string is returned.
    /// </summary>
    public static string advertising_id
    {
        get
        {
            string retVal = string.Empty;

            try
            {
                AndroidJavaClass unityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject unityActivity = unityClass.GetStatic<AndroidJavaObject>("currentActivity");

                AndroidJavaClass advertisingClass = new AndroidJavaClass("com.google.android.gms.ads.identifier.AdvertisingIdClient");
                AndroidJavaObject idInfo = advertisingClass.CallStatic<AndroidJavaObject>("getAdvertisingIdInfo", unityActivity);

                retVal = idInfo.Call<string>("getId");
                idInfo.Dispose();
                advertisingClass.Dispose();
                unityActivity.Dispose();
                unityClass.Dispose();
            }
            catch (System.Exception)
            {
            }

            return retVal;
        }
    }

    public static bool rejectedSignIn
    {
        // Defaults to true when nothing is stored.
        get { return UserPrefs.GetBool("RejectedSignIn", true); }
        set { UserPrefs.SetBool("RejectedSignIn", value); }
    }

    public static int launchCount
    {
        get
        {
            if (_launchCount < 0)
            {
                _launchCount = UserPrefs.GetInt("LaunchCount", 0);
            }
            return _launchCount;
        }
        set
        {
            _launchCount = value;
            UserPrefs.SetInt("LaunchCount", _launchCount);
        }
    }

    private static int _launchCount = -1;

    public static int rateShow
    {
        get
        {
            if (_rateShow < 0)
            {
                _rateShow = UserPrefs.GetInt("RateShow", 0);
            }

            return _rateShow;
        }
        set
        {
            _rateShow = value;
            UserPrefs.SetInt("RateShow", _rateShow);
        }
    }

    private static int _rateShow = -1;
    #endregion

    #region FUNCTIONS

    /// <summary>
    /// A stored ID of 0 means there is nothing to cancel; each cancelled ID is reset to 0 and
    /// saved.
    /// </summary>
    public static void CancelAllNotifications()
    {
        if (dailyBonusPushID != 0)
        {
            Notification.cancelNotification(dailyBonusPushID);
            dailyBonusPushID = 0;
        }

        if (recall1PushID != 0)
        {
            Notification.cancelNotification(recall1PushID);
            recall1PushID = 0;
        }

        if (recall2PushID != 0)
        {
            Notification.cancelNotification(recall2PushID);
            recall2PushID = 0;
        }

        if (saturdayPushID != 0)
        {
            Notification.cancelNotification(saturdayPushID);
            saturdayPushID = 0;
        }
    }

    public static void SetupAllNotifications()
    {
        // Cancelling first clears the stored IDs before new ones are scheduled.
        CancelAllNotifications();

        if (UserPrefs.GetBool("Notifications", true))
        {
            // Delays are in seconds: 86400 for one day, 604800 for seven days and 2592000 for
            // thirty.
            dailyBonusPushID = Notification.scheduleNotification(60 * 60 * 24 * 1, gameName, Localization.Get("BonusPushMessage"), Localization.Get("BonusPushMessage"), "push1", "small_notification", string.Empty, -1);
            recall1PushID = Notification.scheduleNotification(60 * 60 * 24 * 7, gameName, Localization.Get("Pushmessage"), Localization.Get("Pushmessage"), "push2", "small_notification", string.Empty, -1);
            recall2PushID = Notification.scheduleNotification(60 * 60 * 24 * 30, gameName, Localization.Get("Pushmessage"), Localization.Get("Pushmessage"), "push3", "small_notification", string.Empty, -1);

            // No Saturday reminder is scheduled on Thursday or Friday.
            if (System.DateTime.Today.DayOfWeek != System.DayOfWeek.Thursday
                && System.DateTime.Today.DayOfWeek != System.DayOfWeek.Friday)
            {
                // Whole-day gap from today's date to next Saturday's, in seconds: from a Monday, 5
                // days gives 432000. On a Saturday it is 7 days, because Next never returns the
                // same day.
                int seconds = (int)System.DateTime.Today.Next(System.DayOfWeek.Saturday).Subtract(System.DateTime.Today).TotalSeconds;
                saturdayPushID = Notification.scheduleNotification(seconds, gameName, Localization.Get("Pushmessage"), Localization.Get("Pushmessage"), "push4", "small_notification", string.Empty, -1);
            }
        }
    }

    /// <summary>
    /// Extension that returns the first date after from that falls on dayOfWeek. Monday (1) to
    /// Saturday (6) adds 5 days, Saturday to Saturday adds 7, and Saturday (6) to Sunday (0) gives
    /// 0 + 7 - 6 = 1.
    /// </summary>
    public static System.DateTime Next(this System.DateTime from, System.DayOfWeek dayOfWeek)
    {
        int start = (int)from.DayOfWeek;
        int target = (int)dayOfWeek;
        if (target <= start)
            target += 7;
        return from.AddDays(target - start);
    }

    #endregion

    /// <summary>
    /// Runs once, before the first use of any MainManager member. It caps the frame rate at 45, and
    /// a sleepTimeout of -1 keeps the screen from dimming. Reading playerCoin here also loads the
    /// stored coin count into its cache.
    /// </summary>
    static MainManager()
    {
        Application.targetFrameRate = 45;
        Screen.sleepTimeout = -1;
        CyraRex.Mediation.Init();

        tmpCoin = playerCoin;
    }

    /// <summary>
    /// Scores seven hardware checks at one point each, 0 to 7: a score of 6 or 7 gives 2, 3 to 5
    /// gives 1, and 0 to 2 gives 0. Example: 4 cores, shader level 30, 256 MB video memory, a
    /// 1280-wide screen and 1024 MB RAM score 5, since 1024 is not above 1024 and 1280 is below
    /// 1920, so the result is 1.
    /// </summary>
    public static int calculateDeviceQualityLevel()
    {
        int points = 0;
        if (SystemInfo.processorCount >= 4) points++;
        if (SystemInfo.graphicsShaderLevel >= 30) points++;
        if (SystemInfo.graphicsMemorySize >= 220) points++;
        if (Screen.width >= 1280) points++;
        if (Screen.width >= 1920) points++;
        if (SystemInfo.systemMemorySize > 512) points++;
        if (SystemInfo.systemMemorySize > 1024) points++;

        if (points > 5) return 2;
        else if (points > 2) return 1;
        else return 0;
    }

}
