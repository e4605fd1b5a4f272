/*
 * Checks the menu popups: daily bonus, the wheel, find and word bonus games, the prize box,
 * settings, message box types, the exit box, back-key order and the scene fade. Tests move time
 * with Engine.Run and the UnbiasedTime offset. They carry state across a restart with
 * PlayerPrefs.Save and NewProcess. Results are read from popupState, labels, MainManager's coin
 * and ticket totals and saved prefs. A newly launched player has 2 tickets and 0 coins, and the
 * numbers below build on that.
 */
using System;
using System.Linq;
using Android;
using UnityEngine;
using Xunit;

public class DailyBonusTests : Launched
{
    [Fact]
    public void TheFirstBonusIsDueTheDayAfterInstallAndPaysOnceADay()
    {
        // On install day no bonus is due, so the popup stays closed and BtnReward pays nothing.
        Engine.Run(1.1f);
        Assert.False(DailyBonus.ins.popupState);
        Tap("DailyBonus", "BtnReward");
        Assert.Equal(2, MainManager.playerTicket);

        // Setting NextBonusDate to today and restarting makes the bonus due on this launch.
        UserPrefs.SetString("NextBonusDate", DateTime.Now.ToShortDateString());
        PlayerPrefs.Save();
        NewProcess();
        Driver.Launch();
        Engine.Run(1.1f);
        Assert.True(DailyBonus.ins.popupState);
        Assert.Equal(Localization.Get("Day").Replace("%1", "1"), Text("DailyBonus/Popup/Day1/Title"));
        Assert.Equal("1®", Text("DailyBonus/Popup/Day1/Ticket"));
        // A day not yet reached shows a countdown as hh:mm:ss.
        Assert.Matches(@"^\d\d:\d\d:\d\d$", Text("DailyBonus/Popup/Day2/Timer"));
        // Four pushes are expected, or three on Thursday and Friday. On those days Count is 3, and
        // 3 - (-1) = 4.
        Assert.Equal(4, Notification.scheduled.Count - (DateTime.Today.DayOfWeek == DayOfWeek.Thursday || DateTime.Today.DayOfWeek == DayOfWeek.Friday ? -1 : 0));
        Assert.Equal(UserPrefs.GetInt("dailyBonusPushID"), Notification.scheduled[0].id);

        // Day 1 pays one ticket (2 -> 3) and no coins, and its timer then reads Done.
        Tap("DailyBonus", "BtnReward");
        Assert.Equal(3, MainManager.playerTicket);
        Assert.Equal(0, MainManager.playerCoin);
        Assert.Equal(Localization.Get("Done"), Text("DailyBonus/Popup/Day1/Timer"));
        // The popup closes itself within 3.1 s, and a second reward on the same day pays nothing.
        Engine.Run(3.1f);
        Assert.False(DailyBonus.ins.popupState);
        Tap("DailyBonus", "BtnReward");
        Assert.Equal(3, MainManager.playerTicket);

        // A one-day offset makes day 2 due, which pays one ticket and 150 coins.
        UnbiasedTime.Instance.offset = TimeSpan.FromDays(1);
        Tap("DailyBonus", "BtnReward");
        Assert.Equal(4, MainManager.playerTicket);
        Assert.Equal(150, MainManager.playerCoin);

        // Two days after the last claim, the streak restarts at day 1: one ticket, no coins, and
        // LastBonusDay reads 1.
        UnbiasedTime.Instance.offset = TimeSpan.FromDays(3);
        Tap("DailyBonus", "BtnReward");
        Assert.Equal(5, MainManager.playerTicket);
        Assert.Equal(150, MainManager.playerCoin);
        Assert.Equal(1, UserPrefs.GetInt("LastBonusDay"));
    }

    [Fact]
    public void ALaterWeekShowsAndPaysItsBigPrizeOnItsSeventhDayOnly()
    {
        // LastBonusDay 8 puts the player in a later week, where day 2 shows 2 tickets and day 7
        // shows 3.
        UserPrefs.SetInt("LastBonusDay", 8);
        UserPrefs.SetString("NextBonusDate", DateTime.Now.ToShortDateString());
        PlayerPrefs.Save();
        NewProcess();
        Driver.Launch();
        Engine.Run(1.1f);
        Assert.Equal("2®", Text("DailyBonus/Popup/Day2/Ticket"));
        Assert.Equal("3®", Text("DailyBonus/Popup/Day7/Ticket"));
        // The reward due here pays 2 tickets and 350 coins: tickets go 2 -> 4 and coins 0 -> 350.
        Tap("DailyBonus", "BtnReward");
        Assert.Equal(4, MainManager.playerTicket);
        Assert.Equal(350, MainManager.playerCoin);
    }
}

public class BonusGameTests : Launched
{
    [Fact]
    public void TheWheelSpendsATicketAndPaysItsPrize()
    {
        Tap("BonusGamesManager", "Show");
        // The wheel opens from the bonus menu after a 0.2 s switch, and the bonus menu closes.
        Tap("BonusGamesManager", "BtnBonusWeel");
        Engine.Run(0.2f);
        Assert.True(WheelManager.ins.popupState);
        Assert.False(BonusGamesManager.ins.popupState);

        // Each spin costs one ticket: 2 -> 1.
        Tap("WheelManager", "BtnRotate");
        Assert.Equal(1, MainManager.playerTicket);
        SoundManager.ins.StopAllSounds();
        // Quickly still plays the wheel sound, which is checked after all sounds were stopped.
        Tap("WheelManager", "Quickly");
        Assert.True(SoundManager.ins.pool.Single(p => p.type == AudioType.WHEEL).isPlaying);
        // The prize box appears between 4.8 and 5.1 s after the spin, paying coins, a ticket or
        // the Police car.
        Engine.Run(4.8f);
        Assert.False(PrizeBox.ins.popupState);
        Engine.Run(0.3f);
        Assert.True(PrizeBox.ins.popupState);
        Assert.True(MainManager.playerCoin > 0 || MainManager.playerTicket > 1 || UserPrefs.GetBool("Police_Avaiable"));

        // Each bonus game links to the next: the wheel to find, and find to word.
        Tap("WheelManager", "BtnBonusFind");
        Engine.Run(0.3f);
        Assert.True(FindManager.ins.popupState);
        Tap("FindManager", "BtnBonusWord");
        Engine.Run(0.3f);
        Assert.True(WordManager.ins.popupState);
    }

    [Fact]
    public void FindPaysMorePrizesThanItsTableHoldsAndKeepsItsWeights()
    {
        // The weights are copied first to show they are unchanged after more draws than the table
        // holds.
        int[] weights = FindManager.ins.prizeItems.Select(p => p.percent).ToArray();
        MainManager.playerTicket = 100;
        Tap("FindManager", "Show");
        int rounds = 0, coins = 0, tickets = 0, cars = 0;
        // rounds <= weights.Length runs one more round than the table has entries.
        for (; rounds <= weights.Length; rounds++)
        {
            // Slots are tapped in order, with 2.1 s after each, until the round ends in the prize
            // box.
            for (int i = 0; !PrizeBox.ins.popupState; i++)
            {
                Tap("FindManager", "BtnPrize", "FindManager/Popup/prize" + i);
                Engine.Run(2.1f);
            }
            string message = PrizeBox.ins.msgLabel.text.TrimStart('+');
            // A car prize hides the message label. Otherwise a message ending in the coin tag
            // counts as coins and any other as tickets. The amount is the number before the first
            // colour tag.
            if (!PrizeBox.ins.msgLabel.gameObject.activeSelf) cars++;
            else if (message.EndsWith("©[-]")) coins += int.Parse(message.Split('[')[0]);
            else tickets += int.Parse(message.Split('[')[0]);
            PrizeBox.ins.Close();
        }
        Assert.Equal(weights, FindManager.ins.prizeItems.Select(p => p.percent));
        Assert.Equal(coins, MainManager.playerCoin);
        // Every round costs one ticket, so tickets end at 100 - rounds + tickets won. All coins
        // come from prizes, and at most one car is won.
        Assert.Equal(100 - rounds + tickets, MainManager.playerTicket);
        Assert.True(cars <= 1);
    }

    [Fact]
    public void AWholeWordPaysAndTheNextWordBegins()
    {
        // All four letters of TAXI are marked found and InitWord rereads them, so the next card
        // completes the word.
        foreach (char letter in "TAXI") UserPrefs.SetBool("TAXI_" + letter, true);
        Driver.Find("WordManager").SendMessage("InitWord");
        Tap("WordManager", "Show");
        Tap("WordManager", "BtnCard", "card2");
        Assert.Equal(1, MainManager.playerTicket);
        // Time advances 1 s at a time, for up to 150 s, until the prize box opens.
        for (int i = 0; i < 150 && !PrizeBox.ins.popupState; i++) Engine.Run(1f);
        Assert.True(PrizeBox.ins.popupState);
        // A whole word pays 20000 coins and moves CurrentWord from 0 to 1.
        Assert.Equal(20000, MainManager.playerCoin);
        Assert.Equal(1, UserPrefs.GetInt("CurrentWord"));
        Assert.Equal("L", Text("WordManager/Popup/Letters/letter0"));
    }

    [Fact]
    public void ClosingTheWordWhileItsLetterFliesKeepsTheLetterAndDealsNewCards()
    {
        // The letter on card0 is read before the tap so it can be checked once saved.
        string letter = Text("WordManager/Popup/Cards/card0/letter");
        Tap("WordManager", "Show");
        Tap("WordManager", "BtnCard", "card0");
        // Close is tried every 0.1 s while the letter flies, for up to 10 s, until the popup
        // shuts.
        for (int i = 0; i < 100 && WordManager.ins.popupState; i++)
        {
            Engine.Run(0.1f);
            Tap("WordManager", "Close");
        }
        Engine.Run(3f);
        // The letter is still saved after closing. The new deal takes another ticket, so tickets
        // go 2 -> 1 -> 0.
        Assert.True(UserPrefs.GetBool("TAXI_" + letter));
        Tap("WordManager", "Show");
        Tap("WordManager", "BtnCard", "card1");
        Assert.Equal(0, MainManager.playerTicket);
    }

    [Fact]
    public void WithoutTicketsEachGameAsksForTheStore()
    {
        // With 0 tickets, both find and word show NotEnoughTickets, and OK opens the store.
        MainManager.playerTicket = 0;
        Tap("FindManager", "Show");
        Tap("FindManager", "BtnPrize", "FindManager/Popup/prize0");
        Assert.Equal(Localization.Get("NotEnoughTickets"), Text("MessageBox/Popup/Text"));
        Tap("MessageBox", "BtnOk");
        Assert.True(StoreManager.ins.popupState);
        Tap("WordManager", "BtnCard", "WordManager/Popup/Cards/card0");
        Assert.Equal(Localization.Get("NotEnoughTickets"), Text("MessageBox/Popup/Text"));
    }
}

public class PrizeBoxTests : Launched
{
    [Fact]
    public void CoinsCloseByThemselvesAndAFreeCarGoesToTheGarage()
    {
        // A coin prize is paid when shown, plays the big-win sound and closes itself within 3.1 s.
        PrizeBox.ins.Show(new PrizeItem { prizeType = PrizeTypes.Coin, prize = 500 });
        Assert.Equal(500, MainManager.playerCoin);
        Assert.Equal("+500[FED518]©[-]", PrizeBox.ins.msgLabel.text);
        Assert.True(SoundManager.ins.pool.First(p => p.type == AudioType.WIN_BIG).sources[0].isPlaying);
        Engine.Run(3.1f);
        Assert.False(PrizeBox.ins.popupState);

        Tap("WheelManager", "Show");
        // A free car prize unlocks the car at once and shows its model. OK closes the wheel under
        // it and opens the garage on that car, now selectable.
        PrizeBox.ins.Show(new PrizeItem { prizeType = PrizeTypes.FreeCar, car = "Police" });
        Assert.True(UserPrefs.GetBool("Police_Avaiable"));
        Assert.Equal("Police(Clone)", Driver.Find("PrizeBox/Popup/CarShow/CarPivot").transform.GetChild(0).name);
        Tap("PrizeBox", "BtnOk");
        Assert.False(WheelManager.ins.popupState);
        Assert.Equal(Pages.Cars, menu.currentPage);
        Assert.Equal("Police", menu.selectedCarName);
        Assert.True(Active("MenuGUI/Cars/BottomRight/BtnSelect"));
    }
}

public class SettingsTests : Launched
{
    [Fact]
    public void SoundMusicAndNotificationTogglesWorkTogether()
    {
        Tap("MenuGUI", "BtnSettings");
        Assert.True(SettingManager.ins.popupState);
        // The language list holds one toggle per language, inactive ones included.
        Assert.Contains("English", Driver.Find("SettingManager/Popup/LangList").GetComponentsInChildren<UIToggle>(true).Select(t => t.name));
        Assert.Contains("Chinese [zh-CN]", Driver.Find("SettingManager/Popup/LangList").GetComponentsInChildren<UIToggle>(true).Select(t => t.name));
        Assert.True(SoundManager.ins.audioMusic.isPlaying);

        // Turning sounds off also turns music off and stops it. Turning music back on turns sounds
        // on too.
        Tap("SettingManager/Popup/Sounds", "Set", "false");
        Assert.False(SettingManager.ins.music.value);
        Assert.False(SoundManager.ins.audioMusic.isPlaying);
        Assert.False(UserPrefs.GetBool("Sounds", true));
        Assert.False(UserPrefs.GetBool("Music", true));

        Tap("SettingManager/Popup/Music", "Set", "true");
        Assert.True(SettingManager.ins.sounds.value);
        Assert.True(SoundManager.ins.sounds);
        Assert.True(SoundManager.ins.audioMusic.isPlaying);

        // Turning notifications off cancels every push, and turning them on schedules at least
        // three again.
        Tap("SettingManager/Popup/Notifications", "Set", "false");
        Assert.Empty(Notification.scheduled);
        Tap("SettingManager/Popup/Notifications", "Set", "true");
        Assert.True(Notification.scheduled.Count >= 3);
        Tap("SettingManager", "Close");
        Assert.False(SettingManager.ins.popupState);
    }
}

public class MessageTypeTests : Launched
{
    [Fact]
    public void EachTypeShowsItsButtonsAndCancelRunsItsHandler()
    {
        int cancelled = 0;
        // OkCancel shows both labelled buttons, and Cancel runs the cancel handler once.
        MessageBox.Show("GameSaved", MessageBoxTypes.OkCancel, AlertTypes.Info);
        MessageBox.messageCancel += () => cancelled++;
        Assert.Equal(Localization.Get("BtnOk"), Text("MessageBox/Popup/ButtonOk/Text"));
        Assert.Equal(Localization.Get("Cancel"), Text("MessageBox/Popup/ButtonCancel/Text"));
        Tap("MessageBox", "BtnCancel");
        Assert.Equal(1, cancelled);

        MessageBox.Show("NotEnoughTickets", MessageBoxTypes.YesNo, AlertTypes.Warning);
        MessageBox.messageOk += () => cancelled = -1;
        MessageBox.messageCancel += () => cancelled++;
        // On a YesNo box, Escape acts as No. cancelled goes from 1 to 2, and the OK handler, which
        // would set it to -1, does not run.
        Driver.Line("key Escape");
        Assert.Equal(2, cancelled);

        MessageBox.Show("GameSaved", MessageBoxTypes.OnlyCancel, AlertTypes.Info);
        Assert.Equal(Localization.Get("Cancel"), Text("MessageBox/Popup/ButtonFull/Text"));
        MessageBox.Close();
        // OnlyCancel uses the full-width button. Wait shows the spinner with no button and ignores
        // Escape.
        MessageBox.Show("PleaseWait", MessageBoxTypes.Wait, AlertTypes.None);
        Assert.True(Active("MessageBox/Popup/Waiting"));
        Assert.False(Active("MessageBox/Popup/ButtonFull"));
        Driver.Line("key Escape");
        Assert.True(MessageBox.popupState);
    }
}

public class ExitBoxTests : Launched
{
    [Fact]
    public void ExitAppsAreListedAndOpened()
    {
        // The exit list is replaced, and SettingsChanged makes the box rebuild from it.
        OnlineSettings.ins.settings.exitApps = new System.Collections.Generic.List<ExitApp>
        {
            new ExitApp { name = "Other Game", url = "market://details?id=com.example.other", iconTexture = new Texture2D(64, 64) },
            new ExitApp { name = "Third Game", url = "market://details?id=com.example.third" },
        };
        Driver.Find("ExitBox").SendMessage("SettingsChanged");
        Tap("ExitBox", "Show");
        var items = Driver.Find("ExitBox/Popup/FreeGames").GetComponentsInChildren<UILabel>().Where(l => l.name == "name").Select(l => l.text).ToArray();
        Assert.Equal(new[] { "Other Game", "Third Game" }, items);
        // The 64 px icon texture is shown 100 wide.
        Assert.Equal(100, Driver.Find("ExitBox/Popup/FreeGames/newItem/icon").GetComponent<UITexture>().width);

        // GotoApp opens the first app's URL, and BtnYes quits.
        Tap("ExitBox", "GotoApp", "ExitBox/Popup/FreeGames/newItem");
        Assert.Contains("market://details?id=com.example.other", Application.openedURLs);
        Tap("ExitBox", "BtnYes");
        Assert.True(Application.quitting);
    }
}

public class BackTests : Launched
{
    [Fact]
    public void BackClosesTheTopmostPopupFirst()
    {
        // Stats, settings and a message box are stacked, and each Escape closes only the topmost.
        Tap("MenuGUI", "BtnStats");
        Tap("MenuGUI", "BtnSettings");
        MessageBox.Show("GameSaved", MessageBoxTypes.YesNo, AlertTypes.Info);
        Driver.Line("key Escape");
        Assert.False(MessageBox.popupState);
        Assert.True(SettingManager.ins.popupState);
        Driver.Line("key Escape");
        Assert.False(SettingManager.ins.popupState);
        Assert.True(StatsManager.ins.popupState);
        // BtnBack closes the stats popup. From the garage it returns Home without quitting.
        Tap("MenuGUI", "BtnBack");
        Assert.False(StatsManager.ins.popupState);
        Tap("MenuGUI", "BtnCars");
        Tap("MenuGUI", "BtnBack");
        Assert.Equal(Pages.Home, menu.currentPage);
        Assert.False(Application.quitting);
    }
}

public class SceneTransitionTests : Launched
{
    [Fact]
    public void GoingToTheMenuFadesAndLoadsAsynchronously()
    {
        // GoToMenu sets state while the fade runs. By 0.5 s the black panel is opaque, and by 0.7
        // s the menu is loaded and state is cleared.
        SceneTransition.ins.GoToMenu();
        Assert.True(SceneTransition.ins.state);
        Engine.Run(0.5f);
        Assert.Equal(1f, SceneTransition.ins.blackScreenPanel.alpha);
        Engine.Run(0.2f);
        Assert.False(SceneTransition.ins.state);
        Assert.Equal("Menu", Application.loadedLevelName);
    }
}
