// Stand-in for the Java side of Google Play Games (mobi.garnodor.tools.PGS): one local player whose world (signed in
// or not, scores, achievements, event totals, snapshots, friends' requests and quests) is kept in one JSON file, the
// working folder's pgs.json or the file PGS_FILE names: read on first use, written on each change. It answers through
// UnitySendMessage to GarnodorManager, as the device does. The achievements and leaderboards screens are logged; the
// quest screen claims the quests whose event total is reached; the snapshot list waits for the player's pick.
using System;
using System.Collections.Generic;
using System.IO;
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

        public class Quest
        {
            public string id, questId, eventId, rewardData;
            public int target;
            public bool claimed;
        }

        /// <summary>What the file keeps.</summary>
        public class World
        {
            public bool signedIn;
            public Dictionary<string, int> scores = new Dictionary<string, int>();
            public HashSet<string> achievements = new HashSet<string>();
            public Dictionary<string, int> events = new Dictionary<string, int>();
            public Dictionary<string, (byte[] data, string description)> snapshots = new Dictionary<string, (byte[], string)>();
            /// <summary>Friends' pending requests, and those the game is opened with.</summary>
            public List<Request> requests = new List<Request>(), launchRequests = new List<Request>();
            public List<Quest> quests = new List<Quest>();
        }

        public static string path = Environment.GetEnvironmentVariable("PGS_FILE") ?? "pgs.json";
        private static World world;
        /// <summary>For tests: the next sign-in fails (the player cancels it).</summary>
        public static bool failNextSignIn;
        public static readonly List<string> sent = new List<string>();
        private static bool snapshotListShown;

        private static World State
        {
            get
            {
                if (world == null) world = File.Exists(path) ? JsonConvert.DeserializeObject<World>(File.ReadAllText(path)) : new World();
                return world;
            }
        }

        private static void Save() { File.WriteAllText(path, JsonConvert.SerializeObject(State, Formatting.Indented)); }

        public static bool signedIn { get { return State.signedIn; } set { State.signedIn = value; Save(); } }
        public static Dictionary<string, int> scores { get { return State.scores; } }
        public static HashSet<string> achievements { get { return State.achievements; } }
        public static Dictionary<string, int> events { get { return State.events; } }
        public static Dictionary<string, (byte[] data, string description)> snapshots { get { return State.snapshots; } }
        public static List<Request> requests { get { return State.requests; } }
        public static List<Quest> quests { get { return State.quests; } }

        private static void Send(string method, string message) { AndroidJavaObject.UnitySendMessage("GarnodorManager", method, message); }

        /// <summary>For tests: a friend's gift or wish arrives (at launch, it is one the game was opened with).</summary>
        public static void AddRequest(string id, string carName, string type, string senderName, bool atLaunch = false)
        {
            var request = new Request { ID = id, PayLoad = carName, Type = type, SenderName = senderName, SenderIconURI = string.Empty };
            (atLaunch ? State.launchRequests : State.requests).Add(request);
            Save();
            if (!atLaunch && signedIn) Send("requestReceived", string.Empty);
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
            if (requests.Count > 0) Send("requestReceived", string.Empty);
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

        /// <summary>Signed out, the service keeps nothing: 4 is its "sign-in required".</summary>
        public static void submitScore(string leaderboardId, int score)
        {
            if (!signedIn) { Send("submitScoreFailed", "4"); return; }
            if (!scores.TryGetValue(leaderboardId, out int best) || score > best) scores[leaderboardId] = score;
            Save();
            Send("submitScoreSucceeded", string.Empty);
        }

        public static void unlockAchievement(string achievementId)
        {
            if (!signedIn) { Send("unlockAchievementFailed", achievementId); return; }
            achievements.Add(achievementId);
            Save();
            Send("unlockAchievementSucceeded", achievementId);
        }

        public static void incrementEvent(string eventId, int count)
        {
            events.TryGetValue(eventId, out int total);
            events[eventId] = total + count;
            Save();
        }

        public static void showAchievements() { Debug.Log("Play Games: achievements " + string.Join(", ", achievements)); }
        public static void showLeaderboards() { Debug.Log("Play Games: leaderboards " + string.Join(", ", scores.Select(s => s.Key + "=" + s.Value))); }

        /// <summary>The quest screen: each unclaimed quest whose event total has reached its target is claimed.</summary>
        public static void showQuests()
        {
            Debug.Log("Play Games: quests " + string.Join(", ", quests.Select(q => q.questId + (q.claimed ? " claimed" : " " + events.GetValueOrDefault(q.eventId) + "/" + q.target))));
            foreach (Quest quest in quests.Where(q => !q.claimed && events.GetValueOrDefault(q.eventId) >= q.target).ToList())
            {
                quest.claimed = true;
                Save();
                Send("questListLauncherClaimedRewardsForQuestMilestone", JsonConvert.SerializeObject(new { quest.id, quest.questId, quest.rewardData }));
            }
        }

        public static void loadGifts() { Send("giftsLoaded", JsonConvert.SerializeObject(requests)); }

        public static string getLaunchGifts()
        {
            string json = JsonConvert.SerializeObject(State.launchRequests);
            State.launchRequests.Clear();
            Save();
            return json;
        }

        public static void sendGift(string payLoad, string description) { sent.Add("Gift:" + payLoad); }
        public static void sendWish(string payLoad, string description) { sent.Add("Wish:" + payLoad); }

        public static void handleGift(string requestId, bool accept)
        {
            Debug.Log("Play Games: request " + requestId + (accept ? " accepted" : " declined"));
            requests.RemoveAll(r => r.ID == requestId);
            Save();
        }

        public static void saveSnapshot(string name, bool createIfMissing, byte[] data, string description)
        {
            if (createIfMissing || snapshots.ContainsKey(name)) snapshots[name] = (data, description);
            Save();
        }

        public static void showSnapshotList(int maxSnapshots, string title, bool allowAdd, bool allowDelete)
        {
            snapshotListShown = true;
            Debug.Log("Play Games: " + title + " (pick <name>):" + string.Concat(snapshots.Take(maxSnapshots).Select(s => "\n  " + s.Key + ": " + s.Value.description)));
        }

        /// <summary>The player's choice on the snapshot list: a saved game's name, or any other name to cancel.</summary>
        public static void Pick(string name)
        {
            if (!snapshotListShown) { Debug.Log("Play Games: no snapshot list is shown"); return; }
            snapshotListShown = false;
            if (snapshots.TryGetValue(name, out var snapshot))
                Send("snapshotListUserSelectedSnapshot", JsonConvert.SerializeObject(new { Name = name, Description = snapshot.description }));
            else
                Send("snapshotListCanceled", string.Empty);
        }

        public static void loadSnapshot(string name)
        {
            if (snapshots.TryGetValue(name, out var snapshot))
                Send("loadSnapshotSucceeded", JsonConvert.SerializeObject(new { Data = snapshot.data, Metadata = new { Name = name, Description = snapshot.description } }));
            else
                Send("loadSnapshotFailed", "4000");
        }

        /// <summary>A new process: what is in memory is forgotten, the file is read again on first use.</summary>
        internal static void Reset()
        {
            world = null;
            failNextSignIn = snapshotListShown = false;
            sent.Clear();
        }
    }
}
