/*
 * Wraps static methods of Android Java helper classes so game code can call them from C#. It also
 * defines the plain data types that these calls and the GarnodorManager events carry as JSON. Each
 * wrapper creates an AndroidJavaClass for a single call and disposes it through using, so no Java
 * class handle is kept between calls. Results come back as primitives, as strings with null turned
 * into empty, or as JSON deserialized with Json.NET. Void methods such as Purchase or LoadSnapshot
 * report nothing directly; GarnodorManager declares events whose names match their outcomes.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace CyraRex {
    public class General {
        public static void setClipboard(string text) {
            using (var javaClass = new AndroidJavaClass("mobi.garnodor.tools.General")) {
                javaClass.CallStatic("setClipboard", text);
            }
        }
    }
}

namespace CyraRex {
    public class Analytics {
        public static string AdvertisingID {
            get {
                using (var javaClass = new AndroidJavaClass("mobi.garnodor.tools.Analytics")) {
                    // A null from Java becomes an empty string, so callers never see null for this
                    // value.
                    return javaClass.CallStatic<string>("getAdvertisingID") ?? string.Empty;
                }
            }
        }

        public static void LogScreen(string screenName) {
            using (var javaClass = new AndroidJavaClass("mobi.garnodor.tools.Analytics")) {
                javaClass.CallStatic("logScreen", screenName);
            }
        }

        public static void LogEvent(string category, string action, string label) {
            using (var javaClass = new AndroidJavaClass("mobi.garnodor.tools.Analytics")) {
                javaClass.CallStatic("logEvent", category, action, label);
            }
        }
    }

    public class Sharing {
        public static bool IsAppInstalled(string packageName) {
            using (var javaClass = new AndroidJavaClass("mobi.garnodor.tools.Sharing")) {
                return javaClass.CallStatic<bool>("isAppInstalled", packageName);
            }
        }
    }

    public class Tools {
        public static string referrer {
            get {
                using (var javaClass = new AndroidJavaClass("mobi.garnodor.tools.Tools")) {
                    // Follows the same null-to-empty rule as AdvertisingID.
                    return javaClass.CallStatic<string>("getReferrer") ?? string.Empty;
                }
            }
        }
    }

    public enum AdPlacement {
        GameOver
    }

    public class Mediation {
        public static void Init() {
            using (var javaClass = new AndroidJavaClass("mobi.garnodor.tools.Mediation")) {
                javaClass.CallStatic("init");
            }
        }

        public static void CreateBanner(AdPlacement placement) {
            using (var javaClass = new AndroidJavaClass("mobi.garnodor.tools.Mediation")) {
                // The enum member's name is sent, so AdPlacement.GameOver travels as "GameOver".
                // Renaming a member changes the string the Java side receives.
                javaClass.CallStatic("createBanner", placement.ToString());
            }
        }

        public static void DestroyBanner() {
            using (var javaClass = new AndroidJavaClass("mobi.garnodor.tools.Mediation")) {
                javaClass.CallStatic("destroyBanner");
            }
        }

        public static void RequestInterstitial() {
            using (var javaClass = new AndroidJavaClass("mobi.garnodor.tools.Mediation")) {
                javaClass.CallStatic("requestInterstitial");
            }
        }

        public static void DisplayInterstitial() {
            using (var javaClass = new AndroidJavaClass("mobi.garnodor.tools.Mediation")) {
                javaClass.CallStatic("displayInterstitial");
            }
        }
    }

    public class PGS {
        /// <summary>
        /// args is forwarded as CallStatic's own params array, so each element becomes one Java
        /// argument. For example, SubmitScore("board", 10) calls submitScore with two arguments.
        /// </summary>
        private static void Call(string method, params object[] args) {
            using (var javaClass = new AndroidJavaClass("mobi.garnodor.tools.PGS")) {
                javaClass.CallStatic(method, args);
            }
        }

        /// <summary>
        /// Reads a JSON string from a no-argument Java method. A null string gives default(T),
        /// which is null for the reference types used here, so GetLocalPlayerInfo and
        /// GetLaunchGifts can return null.
        /// </summary>
        private static T Read<T>(string method) {
            using (var javaClass = new AndroidJavaClass("mobi.garnodor.tools.PGS")) {
                string json = javaClass.CallStatic<string>(method);
                return json == null ? default(T) : JsonConvert.DeserializeObject<T>(json);
            }
        }

        public static bool IsSignedIn() {
            using (var javaClass = new AndroidJavaClass("mobi.garnodor.tools.PGS")) {
                return javaClass.CallStatic<bool>("isSignedIn");
            }
        }

        public static void Authenticate() { Call("authenticate"); }

        public static void SignOut() { Call("signOut"); }

        public static PlayerInfo GetLocalPlayerInfo() { return Read<PlayerInfo>("getLocalPlayerInfo"); }

        public static void SubmitScore(string leaderboardId, int score) { Call("submitScore", leaderboardId, score); }

        public static void UnlockAchievement(string achievementId) { Call("unlockAchievement", achievementId); }

        public static void IncrementEvent(string eventId, int count) { Call("incrementEvent", eventId, count); }

        public static void ShowAchievements() { Call("showAchievements"); }

        public static void ShowLeaderboards() { Call("showLeaderboards"); }

        public static void ShowQuests() { Call("showQuests"); }

        public static void LoadGifts() { Call("loadGifts"); }

        public static List<GiftRequest> GetLaunchGifts() { return Read<List<GiftRequest>>("getLaunchGifts"); }

        public static void SendGift(string payLoad, string description, Texture2D icon) { Call("sendGift", payLoad, description); }

        public static void SendWish(string payLoad, string description, Texture2D icon) { Call("sendWish", payLoad, description); }

        public static void HandleGift(string requestId, bool accept) { Call("handleGift", requestId, accept); }

        public static void SaveSnapshot(string name, bool createIfMissing, byte[] data, string description) {
            // The byte array is one element of the forwarded array, so it reaches Java as a single
            // argument beside the other three.
            Call("saveSnapshot", name, createIfMissing, data, description);
        }

        public static void ShowSnapshotList(int maxSnapshots, string title, bool allowAdd, bool allowDelete) {
            Call("showSnapshotList", maxSnapshots, title, allowAdd, allowDelete);
        }

        public static void LoadSnapshot(string name) { Call("loadSnapshot", name); }
    }

    /// <summary>
    /// The field names of this and the following data classes act as JSON keys, and Json.NET
    /// matches them case-insensitively when reading.
    /// </summary>
    public class PlayerInfo {
        public string playerId;
        public string name;
        public string avatarUrl;
    }

    /// <summary>
    /// Json.NET reads this from either the name, "Gift" or "Wish", or the number 0 or 1.
    /// </summary>
    public enum GiftRequestType {
        Gift,
        Wish
    }

    public class GiftRequest {
        public string ID;
        public string PayLoad;
        public GiftRequestType Type;
        public string SenderName;
        public string SenderIconURI;
    }

    public class SnapshotMetadata {
        public string Name;
        public string Description;
    }

    public class Snapshot {
        public byte[] Data;
        public SnapshotMetadata Metadata;
    }

    public class Quest {
        public string id;
        public string name;
    }

    public class QuestMilestone {
        public string id;
        public string questId;
        public string rewardData;
    }

    public class Purchase {
        public string productId;
        public string orderId;
        public string purchaseToken;
    }

    public class SkuInfo {
        public string productId;
        public string price;
        public string title;
    }

    /// <summary>
    /// Used only to unpack the inventory JSON into the two lists that queryInventorySucceededEvent
    /// delivers.
    /// </summary>
    public class QueryInventoryResult {
        public List<Purchase> purchases;
        public List<SkuInfo> skus;
    }

    public enum Orientation {
        Portrait,
        Landscape
    }
}

namespace CyraRex {
    public class Billing {
        public static void Purchase(string productId) {
            using (var javaClass = new AndroidJavaClass("mobi.garnodor.tools.Billing")) {
                javaClass.CallStatic("purchase", productId);
            }
        }

        public static void QueryInventory(string[] skus) {
            using (var javaClass = new AndroidJavaClass("mobi.garnodor.tools.Billing")) {
                // Wrapping skus in an object array makes the whole string array one Java argument.
                // Passed bare, the array would be taken as the params array itself, and each SKU
                // would become a separate argument.
                javaClass.CallStatic("queryInventory", new object[] { skus });
            }
        }
    }
}
