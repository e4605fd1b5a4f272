// Stand-in for the Java side of Google Play Games (mobi.garnodor.tools.PGS): one local player, and in memory
// the scores, achievements, events, snapshots and gift requests. It answers through UnitySendMessage to
// GarnodorManager, as the device does. A Show... call opens no screen: it is logged.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

namespace Android
{
    [JavaClass("mobi.garnodor.tools.PGS")]
    public static class PGS
    {
        public class Request
        {
            public string ID, PayLoad, SenderName, SenderIconURI;
            public string Type;
        }

        public static bool signedIn;
        /// <summary>For tests: the next sign-in fails (the player cancels it).</summary>
        public static bool failNextSignIn;
        public static readonly Dictionary<string, int> scores = new Dictionary<string, int>();
        public static readonly HashSet<string> achievements = new HashSet<string>();
        public static readonly Dictionary<string, int> events = new Dictionary<string, int>();
        public static readonly Dictionary<string, (byte[] data, string description)> snapshots = new Dictionary<string, (byte[], string)>();
        public static readonly List<Request> requests = new List<Request>();
        public static readonly List<Request> launchRequests = new List<Request>();
        public static readonly List<string> sent = new List<string>();

        private static void Send(string method, string message) { AndroidJavaObject.UnitySendMessage("GarnodorManager", method, message); }

        /// <summary>For tests: a friend's gift or wish arrives (at launch, it is one the game was opened with).</summary>
        public static void AddRequest(string id, string carName, string type, string senderName, bool atLaunch = false)
        {
            var request = new Request { ID = id, PayLoad = carName, Type = type, SenderName = senderName, SenderIconURI = string.Empty };
            if (atLaunch) launchRequests.Add(request);
            else
            {
                requests.Add(request);
                Send("requestReceived", string.Empty);
            }
        }

        public static bool isSignedIn() { return signedIn; }

        public static void authenticate()
        {
            if (failNextSignIn)
            {
                failNextSignIn = false;
                Send("authenticationFailed", "13");
                return;
            }
            signedIn = true;
            Send("authenticationSucceeded", "local-player");
        }

        public static void signOut()
        {
            signedIn = false;
            Send("userSignedOut", string.Empty);
        }

        public static string getLocalPlayerInfo()
        {
            if (!signedIn) return null;
            return JsonConvert.SerializeObject(new { playerId = "local-player", name = "Local Player", avatarUrl = "http://cdn.looptaxi.example/avatars/local-player.png" });
        }

        public static void submitScore(string leaderboardId, int score)
        {
            if (!scores.TryGetValue(leaderboardId, out int best) || score > best) scores[leaderboardId] = score;
            Send("submitScoreSucceeded", string.Empty);
        }

        public static void unlockAchievement(string achievementId)
        {
            achievements.Add(achievementId);
            Send("unlockAchievementSucceeded", achievementId);
        }

        public static void incrementEvent(string eventId, int count)
        {
            events.TryGetValue(eventId, out int total);
            events[eventId] = total + count;
        }

        public static void showAchievements() { Debug.Log("Play Games: achievements " + string.Join(", ", achievements)); }
        public static void showLeaderboards() { Debug.Log("Play Games: leaderboards " + string.Join(", ", scores.Select(s => s.Key + "=" + s.Value))); }
        public static void showQuests() { Debug.Log("Play Games: quests"); }

        public static void loadGifts() { Send("giftsLoaded", JsonConvert.SerializeObject(requests)); }

        public static string getLaunchGifts()
        {
            string json = JsonConvert.SerializeObject(launchRequests);
            launchRequests.Clear();
            return json;
        }

        public static void sendGift(string payLoad, string description) { sent.Add("Gift:" + payLoad); }
        public static void sendWish(string payLoad, string description) { sent.Add("Wish:" + payLoad); }

        public static void handleGift(string requestId, bool accept) { requests.RemoveAll(r => r.ID == requestId); }

        public static void saveSnapshot(string name, bool createIfMissing, byte[] data, string description)
        {
            if (createIfMissing || snapshots.ContainsKey(name)) snapshots[name] = (data, description);
        }

        public static void showSnapshotList(int maxSnapshots, string title, bool allowAdd, bool allowDelete)
        {
            Debug.Log("Play Games: " + title + ": " + string.Join(", ", snapshots.Keys.Take(maxSnapshots)));
        }

        public static void loadSnapshot(string name)
        {
            if (snapshots.TryGetValue(name, out var snapshot))
                Send("loadSnapshotSucceeded", JsonConvert.SerializeObject(new { Data = snapshot.data, Metadata = new { Name = name, Description = snapshot.description } }));
            else
                Send("loadSnapshotFailed", "4000");
        }

        internal static void Reset()
        {
            signedIn = failNextSignIn = false;
            scores.Clear(); achievements.Clear(); events.Clear(); snapshots.Clear();
            requests.Clear(); launchRequests.Clear(); sent.Clear();
        }
    }
}
