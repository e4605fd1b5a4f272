/*
 * Checks the Play Games flows: sign-in, scores and achievements, gifts and wishes, saved games,
 * quests and local notifications. PGS and Billing record what the game sends. They also let a test
 * queue requests, quests, snapshots or a failure before the tap that uses them.
 * AndroidJavaObject.calls lists the Java methods the game called. Playing tests call Play and
 * Quiet, set Security.score, end the round with menu.GameEnd and run 1.1 s so the results get
 * submitted.
 */
using System;
using System.Linq;
using Android;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;

public class SignInTests : Launched
{
    [Fact]
    public void SignInShowsThePlayerAndSignOutAsksFirst()
    {
        // One button toggles. Signed out, it signs in and shows the player name with a logout
        // mark. Signed in, it asks SignoutConfirm first.
        Tap("MenuGUI", "BtnGoogleLogin");
        Assert.True(PlayCenter.IsSignedIn());
        Assert.Equal("Local Player", Text("MenuGUI/Footer/GooglePlus/Label"));
        Assert.True(Active("MenuGUI/Footer/GooglePlus/Logout"));
        Assert.False(MainManager.rejectedSignIn);

        Tap("MenuGUI", "BtnGoogleLogin");
        Assert.Equal(Localization.Get("SignoutConfirm"), Text("MessageBox/Popup/Text"));
        Tap("MessageBox", "BtnOk");
        Assert.False(PlayCenter.IsSignedIn());
        Assert.Equal(Localization.Get("Signin"), Text("MenuGUI/Footer/GooglePlus/Label"));
        Assert.False(Active("MenuGUI/Footer/GooglePlus/Logout"));

        // A failed sign-in leaves the player signed out and sets rejectedSignIn.
        PGS.failNextSignIn = true;
        Tap("MenuGUI", "BtnGoogleLogin");
        Assert.False(PlayCenter.IsSignedIn());
        Assert.True(MainManager.rejectedSignIn);
    }
}

public class AchievementTests : Playing
{
    [Fact]
    public void GameOverSubmitsScoresAndPlaysUnlockAchievementsOnlyWhileSignedIn()
    {
        Tap("MenuGUI", "BtnGoogleLogin");
        Play();
        Quiet();
        // A score of 21 reaches the 7 and 21 thresholds but not 42. nearmissCount 9 plus one
        // Nearmiss gives the 10 sent to the near-miss event and achievement.
        Security.score = 21;
        game.nearmissCount = 9;
        game.Nearmiss();
        game.NonStop();
        menu.GameEnd();
        Engine.Run(1.1f);
        Assert.Equal(21, PGS.scores["LEADERBOARD_ID_CITY"]);
        Assert.Subset(PGS.achievements, new[] { "ACHIEVEMENT_ID_SCORE_7", "ACHIEVEMENT_ID_SCORE_21", "ACHIEVEMENT_ID_NEARMISS_10", "ACHIEVEMENT_ID_NONSTOP_1" }.ToHashSet());
        Assert.DoesNotContain("ACHIEVEMENT_ID_SCORE_42", PGS.achievements);
        Assert.Equal(10, PGS.events["PGS_EVENT_NEARMISS_ID"]);
        Assert.Equal(21, PGS.events["PGS_EVENT_SCORE_ID"]);

        MainManager.playerCoin = 5000;
        Tap("MenuGUI", "BtnCars");
        Tap("MenuGUI", "ShowCar", "Police");
        // Buying Police while signed out unlocks no achievement. Buying TankBrown with a paid
        // purchase while signed in does.
        PGS.signedIn = false;
        Tap("MenuGUI", "BtnCarCoin");
        Assert.DoesNotContain("PGS_ACHIEVEMENT_POLICE_ID", PGS.achievements);
        PGS.signedIn = true;
        Tap("MenuGUI", "ShowCar", "TankBrown");
        Billing.PayNextPurchase();
        Tap("MenuGUI", "BtnCarBuy");
        Assert.Contains("PGS_ACHIEVEMENT_TANK_ID", PGS.achievements);

        // These three buttons open the Java-side achievement, leaderboard and quest screens.
        foreach (string button in new[] { "BtnAchievements", "BtnLeaderBoard", "BtnMissions" }) Tap("MenuGUI", button);
        Assert.Contains("mobi.garnodor.tools.PGS.showAchievements()", AndroidJavaObject.calls);
        Assert.Contains("mobi.garnodor.tools.PGS.showLeaderboards()", AndroidJavaObject.calls);
        Assert.Contains("mobi.garnodor.tools.PGS.showQuests()", AndroidJavaObject.calls);
    }
}

public class GiftTests : Launched
{
    [Fact]
    public void GiftsAndWishesPendingAtSignInAreListedAcceptedAndRejected()
    {
        // Two gifts and two wishes are pending before sign-in. The gift box then opens on tab 1
        // with the wish list shown.
        PGS.AddRequest("g1", "Police", "Gift", "Ann");
        PGS.AddRequest("g2", "TaxiYellow", "Gift", "Bob");
        PGS.AddRequest("w1", "TaxiYellow", "Wish", "Cem");
        PGS.AddRequest("w2", "TankBrown", "Wish", "Dan");
        Tap("MenuGUI", "BtnGoogleLogin");
        Tap("MenuGUI", "BtnGiftBox");
        Assert.True(GiftManager.ins.popupState);
        Assert.True(GiftManager.ins.tabToggles[1].value);
        Assert.True(Active("GiftManager/Popup/WishList"));
        // Each gift row is named by its request ID, and the sender fills %1 of GiftSent.
        Assert.Equal(Localization.Get("GiftSent").Replace("%1", "Ann"), Text("GiftManager/Popup/GiftList/g1/label"));

        // A gift for an unowned car unlocks it and shows the prize box. A gift for an owned car
        // shows AlreadyHaveVehicle instead.
        Tap("GiftManager", "AcceptGift", "GiftManager/Popup/GiftList/g1");
        Assert.True(UserPrefs.GetBool("Police_Avaiable"));
        Assert.True(PrizeBox.ins.popupState);
        PrizeBox.ins.Close();
        Tap("GiftManager", "AcceptGift", "GiftManager/Popup/GiftList/g2");
        Assert.Contains(Localization.Get("AlreadyHaveVehicle"), Text("MessageBox/Popup/Text"));
        Tap("MessageBox", "BtnOk");

        // Granting a wish for an owned car raises its _Gift count and removes the request. A wish
        // for an unowned car shows NotHaveVehicle, and its OK opens the garage on that car.
        Tap("GiftManager", "AcceptWish", "GiftManager/Popup/WishList/w1");
        Assert.Equal(2, UserPrefs.GetInt("TaxiYellow_Gift"));
        Assert.DoesNotContain(PGS.requests, r => r.ID == "w1");
        Tap("MessageBox", "BtnOk");
        Tap("GiftManager", "AcceptWish", "GiftManager/Popup/WishList/w2");
        Assert.Contains(Localization.Get("NotHaveVehicle"), Text("MessageBox/Popup/Text"));
        Tap("MessageBox", "BtnOk");
        Assert.Equal(Pages.Cars, menu.currentPage);
        Assert.Equal("TankBrown", menu.selectedCarName);

        // Rejecting the last wish empties the request list.
        Tap("GiftManager", "RejectWish", "GiftManager/Popup/WishList/w2");
        Assert.Empty(PGS.requests);

        // Sending and requesting both use the car selected in the menu, recorded as type:car.
        menu.selectedCarName = "Police";
        Tap("GiftManager", "SendGift");
        Tap("GiftManager", "RequestGift");
        Assert.Equal(new[] { "Gift:Police", "Wish:Police" }, PGS.sent);
    }
}

public class LaunchGiftTests : Fresh
{
    [Fact]
    public void AGiftTheGameWasOpenedWithIsTaken()
    {
        PGS.signedIn = true;
        // atLaunch marks this as the gift the game was opened with. Within 1.2 s of launch, with
        // no tap, it unlocks TankBrown and sets its _Gift count to 1.
        PGS.AddRequest("g1", "TankBrown", "Gift", "Ann", atLaunch: true);
        Driver.Launch();
        Engine.Run(1.2f);
        Assert.True(UserPrefs.GetBool("TankBrown_Avaiable"));
        Assert.Equal(1, UserPrefs.GetInt("TankBrown_Gift"));
    }
}

public class SavedGameTests : Launched
{
    [Fact]
    public void AGameSavedBeforeARelaunchIsPickedLoadedAndRestored()
    {
        // The first save, while signed out, asks Java to authenticate. The second writes exactly
        // one snapshot, whose name is kept for the load.
        Tap("SettingManager", "SaveGame");
        Assert.Contains("mobi.garnodor.tools.PGS.authenticate()", AndroidJavaObject.calls);
        MainManager.playerCoin = 1234;
        MainManager.playerTicket = 7;
        UserPrefs.SetBool("Upstate", true);
        UserPrefs.SetBool("Police_Avaiable", true);
        Tap("SettingManager", "SaveGame");
        string name = PGS.snapshots.Keys.Single();
        Assert.Equal(Localization.Get("GameSaved"), Text("MessageBox/Popup/Text"));
        Tap("MessageBox", "BtnCancel");

        // Prefs are wiped and saved before the new process, so every value checked below can only
        // come from the snapshot.
        UserPrefs.DeleteAll();
        PlayerPrefs.Save();
        NewProcess();
        Driver.Launch();
        Tap("SettingManager", "LoadGame");
        // Typing pick answers the snapshot chooser, but the load still waits for the
        // LoadGameConfirm OK.
        Driver.Line("pick " + name);
        Assert.Contains(Localization.Get("LoadGameConfirm"), Text("MessageBox/Popup/Text"));
        Tap("MessageBox", "BtnOk");
        Assert.Equal(1234, UserPrefs.GetInt("PlayerCoin"));
        Assert.Equal(7, UserPrefs.GetInt("PlayerTicket"));
        Assert.True(UserPrefs.GetBool("Upstate"));
        Assert.True(UserPrefs.GetBool("Police_Avaiable"));
        // TankBrown was never saved as owned, so it stays locked.
        Assert.False(UserPrefs.GetBool("TankBrown_Avaiable"));
        Assert.Equal(name, UserPrefs.GetString("CurrentRecordName"));
        // About 0.6 s after loading, the game asks for a restart, and OK quits.
        Engine.Run(0.6f);
        Assert.Contains(Localization.Get("ResetMessage"), Text("MessageBox/Popup/Text"));
        Tap("MessageBox", "BtnOk");
        Assert.True(Application.quitting);
    }

    [Fact]
    public void OldOrBadDataIsRefused()
    {
        PGS.signedIn = true;
        foreach (var (data, message) in new[] { ("{\"dataVersion\":0}", "GameDataOldVersion"), ("{{{", "GameLoadFailed") })
        {
            // BitConverter.GetBytes turns each char into two bytes, so the snapshot holds the text
            // as UTF-16 in the machine's byte order. Version 0 gives GameDataOldVersion and the
            // unparsable text gives GameLoadFailed, each after the confirm OK.
            PGS.snapshots["old"] = (data.SelectMany(c => BitConverter.GetBytes(c)).ToArray(), "old");
            Tap("SettingManager", "LoadGame");
            Driver.Line("pick old");
            Tap("MessageBox", "BtnOk");
            Assert.Equal(Localization.Get(message), Text("MessageBox/Popup/Text"));
            Tap("MessageBox", "BtnOk");
        }
    }
}

public class QuestTests : Playing
{
    [Fact]
    public void AQuestReachedByPlayingPaysItsRewardsOneAfterAnotherOnce()
    {
        // The quest completes at 5 on the score event and rewards 500 coins, 2 tickets and the
        // Police car.
        PGS.quests.Add(new PGS.Quest { id = "m1", questId = "q1", eventId = "PGS_EVENT_SCORE_ID", target = 5,
            rewardData = "{\"wincoins\":\"500\",\"wintickets\":\"2\",\"unlockcar\":\"Police\"}" });
        Play();
        Quiet();
        Security.score = 5;
        menu.GameEnd();
        Engine.Run(1.1f);
        int coins = MainManager.playerCoin, tickets = MainManager.playerTicket;

        // Missions pays the rewards in turn: coins at once, tickets within 2.6 s, then the car
        // with the prize box after another 2.6 s. A second visit pays nothing.
        Tap("MenuGUI", "BtnMissions");
        Assert.Equal(coins + 500, MainManager.playerCoin);
        Engine.Run(2.6f);
        Assert.Equal(tickets + 2, MainManager.playerTicket);
        Assert.False(UserPrefs.GetBool("Police_Avaiable"));
        Engine.Run(2.6f);
        Assert.True(UserPrefs.GetBool("Police_Avaiable"));
        Assert.True(PrizeBox.ins.popupState);

        Tap("MenuGUI", "BtnMissions");
        Engine.Run(5.2f);
        Assert.Equal(tickets + 2, MainManager.playerTicket);
    }
}

public class NotificationTests : Launched
{
    [Fact]
    public void TheFourPushesAreScheduledAndCancelled()
    {
        // The fourth push is only scheduled when today is neither Thursday nor Friday.
        bool saturday = DateTime.Today.DayOfWeek != DayOfWeek.Thursday && DateTime.Today.DayOfWeek != DayOfWeek.Friday;
        Assert.Equal(saturday ? 4 : 3, Notification.scheduled.Count);
        // The first three delays are 1, 7 and 30 days in seconds; for example, 86400 = 24 × 3600.
        Assert.Equal(new long[] { 86400, 604800, 2592000 }, Notification.scheduled.Take(3).Select(n => n.delay));
        Assert.Equal(Localization.Get("BonusPushMessage"), Notification.scheduled[0].message);
        // The daily-bonus push ID is saved, and the Saturday ID is non-zero only when that push
        // exists.
        Assert.Equal(Notification.scheduled[0].id, UserPrefs.GetInt("dailyBonusPushID"));
        Assert.Equal(saturday, UserPrefs.GetInt("saturdayPushID") != 0);

        // Picking a language reschedules the pushes, restoring the same count after the cancel.
        MainManager.CancelAllNotifications();
        Assert.Empty(Notification.scheduled);
        Tap("SettingManager", "BtnLanguageItem", "SettingManager/Popup/LangList/English true");
        Assert.Equal(saturday ? 4 : 3, Notification.scheduled.Count);
    }

    [Fact]
    public void TheClipboardKeepsTheText()
    {
        // setClipboard stores the text where General.clipboard reads it.
        CyraRex.General.setClipboard("LOOP-TAXI");
        Assert.Equal("LOOP-TAXI", General.clipboard);
    }
}
