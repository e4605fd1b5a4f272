/*
 * Drives the menu scene through its test driver. Each test taps named buttons or types console
 * lines, then checks labels, active flags, saved prefs and static manager fields. Classes deriving
 * from Launched start with the menu already loaded for a new player, as the first test confirms.
 * SplashTests derives from Fresh and loads the splash scene itself.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class LaunchTests : Launched
{
    [Fact]
    public void SplashOpensTheHomePageOfANewPlayer()
    {
        Assert.Equal("Menu", Application.loadedLevelName);
        Assert.Equal(Pages.Home, menu.currentPage);
        Assert.Equal("0", Text("MenuGUI/Home/BestScore"));
        Assert.Equal("0", Text("MenuGUI/Home/DailyScore"));
        // A new player starts with 2 tickets (®) and 0 coins (©). The bracketed hex codes are NGUI
        // colour tags, and each [-] closes one.
        Assert.Equal("[5bac2f]®[-]2  [FED518]©[-]0", Text("MenuGUI/Footer/Coins"));
        // The home car show builds the current car under CarPivot, so its first child is the clone
        // of the TaxiYellow car a new player owns.
        Assert.Equal("TaxiYellow(Clone)", Driver.Find("MenuGUI/CarShow/CarPivot").transform.GetChild(0).name);
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void BackOnHomeExitsThroughTheAdBridge()
    {
        // Escape on the home page first makes the Java exit call recorded in
        // AndroidJavaObject.calls, then sets the quitting flag.
        Driver.Line("key Escape");
        Assert.Contains(AndroidJavaObject.calls, c => c.StartsWith("org.roid.sharp.ILBridge.exit"));
        Assert.True(Application.quitting);
    }
}

public class SplashTests : Fresh
{
    [Fact]
    public void EscapeOnTheSplashQuits()
    {
        // Scenes must be registered before LoadFirst can build the splash scene. The Escape press
        // only takes effect on the next Engine.Step.
        Scenes.Register();
        Engine.LoadFirst("Splash");
        Input.PressKey(KeyCode.Escape);
        Engine.Step();
        Assert.True(Application.quitting);
    }
}

public class GarageTests : Launched
{
    [Fact]
    public void CarsShowTheirValuesAndButtons()
    {
        Tap("MenuGUI", "BtnCars");
        // Opening the garage centres the list on the car in use. That car is owned, so it shows
        // speed 80 and the Select button.
        Assert.Equal("TaxiYellow", Driver.Find("MenuGUI/CarsList/Scroll View/UIGrid").GetComponent<UICenterOnChild>().centeredObject.name);
        Assert.Equal("80", Text("MenuGUI/Cars/Speed/value"));
        Assert.True(Active("MenuGUI/Cars/BottomRight/BtnSelect"));

        // Police is sold for coins, so the coin button with the 5,000 price replaces Select.
        Tap("MenuGUI", "ShowCar", "Police");
        Assert.Equal("警车", Text("MenuGUI/Cars/CarName"));
        Assert.True(Active("MenuGUI/Cars/BottomRight/BtnCoin"));
        Assert.False(Active("MenuGUI/Cars/BottomRight/BtnSelect"));
        Assert.Equal("5,000[FED518]©[-]", Text("MenuGUI/Cars/BottomRight/BtnCoin/Label"));

        // TankBrown is sold for real money, so the Buy button shows and the coin button hides.
        Tap("MenuGUI", "ShowCar", "TankBrown");
        Assert.Equal("8", Text("MenuGUI/Cars/Passengers/value"));
        Assert.True(Active("MenuGUI/Cars/BottomRight/BtnBuy"));
        Assert.False(Active("MenuGUI/Cars/BottomRight/BtnCoin"));
    }

    [Fact]
    public void CoinsBuyACarAndTooFewAskForTheStore()
    {
        Tap("MenuGUI", "BtnCars");
        Tap("MenuGUI", "ShowCar", "Police");
        // With 0 coins the purchase shows NotEnoughCoins, and OK opens the store, which is closed
        // before the next step.
        Tap("MenuGUI", "BtnCarCoin");
        Assert.Equal("NotEnoughCoins", Text("MenuGUI/MessageBox/Popup/Text") == Localization.Get("NotEnoughCoins") ? "NotEnoughCoins" : null);
        Tap("MessageBox", "BtnOk");
        Assert.True(StoreManager.ins.popupState);
        StoreManager.ins.Close();

        // Buying Police takes its 5,000 price from 6000, leaving 1000. Ownership is saved under
        // "<car>_Avaiable", spelled as the game reads it.
        MainManager.playerCoin = 6000;
        Tap("MenuGUI", "BtnCarCoin");
        Assert.Equal(1000, MainManager.playerCoin);
        Assert.True(UserPrefs.GetBool("Police_Avaiable"));
        Assert.True(Active("MenuGUI/Cars/BottomRight/BtnSelect"));

        // Selecting an owned car saves CurrentCar and moves straight on to the Maps page.
        Tap("MenuGUI", "BtnCarSelect");
        Assert.Equal("Police", UserPrefs.GetString("CurrentCar"));
        Assert.Equal(Pages.Maps, menu.currentPage);
    }

    [Fact]
    public void TypedLinesReachOnlyShownButtonsAndPublicHandlers()
    {
        // Driver.Line reports refusals on the console, so output is captured here and the previous
        // writer is put back before the asserts.
        var output = new System.IO.StringWriter();
        var console = System.Console.Out;
        System.Console.SetOut(output);
        foreach (string line in new[] { "MenuGUI BtnCars", "MenuGUI ShowCar TankBrown", "MenuGUI BtnCarSelect", "MenuGUI BtnCarCoin", "MenuGUI UnlockCar TankBrown",
            "GarnodorManager purchaseSucceeded {\"productId\":\"coins_20000\",\"orderId\":\"x\",\"purchaseToken\":\"y\"}",
            "StoreManager WatchVideoFinish", "SettingManager/Popup/Sounds Set false" })
            Driver.Line(line);
        System.Console.SetOut(console);

        // Each refusal names its reason: a hidden button, a method no button calls, a method that
        // is not public, or a manager that only takes calls from Java.
        Assert.Contains("Refused: MenuGUI BtnCarSelect, MenuGUI/Cars/BottomRight/BtnSelect is not shown", output.ToString());
        Assert.Contains("Refused: MenuGUI BtnCarCoin", output.ToString());
        Assert.Contains("Refused: GarnodorManager hears only the Java side", output.ToString());
        Assert.Contains("Refused: UnlockCar on MenuGUI is no button's handler", output.ToString());
        Assert.Contains("Refused: WatchVideoFinish on StoreManager is not public", output.ToString());
        // The refused lines change nothing: TankBrown stays unowned and not current, coins stay 0
        // and tickets stay 2. The one accepted line, the sound toggle, saves Sounds as false.
        Assert.NotEqual("TankBrown", UserPrefs.GetString("CurrentCar"));
        Assert.False(UserPrefs.GetBool("TankBrown_Avaiable"));
        Assert.Equal(0, MainManager.playerCoin);
        Assert.Equal(2, MainManager.playerTicket);
        Assert.False(UserPrefs.GetBool("Sounds", true));
    }
}

public class MapsTests : Launched
{
    [Fact]
    public void MapsAreBoughtWithCoinsThenPlayed()
    {
        // Upstate is locked and priced at 1,000 coins, while City is open from the start.
        Tap("MenuGUI", "BtnMaps");
        Assert.True(Active("MenuGUI/Maps/Upstate/lock"));
        Assert.Equal("1,000[FED518]©[-]", Text("MenuGUI/Maps/Upstate/BtnBuy/Label"));
        Assert.False(Active("MenuGUI/Maps/City/lock"));

        Tap("MenuGUI", "BtnMilitary");
        Assert.True(MessageBox.popupState);
        Tap("MessageBox", "BtnCancel");
        Assert.False(UserPrefs.GetBool("Military"));

        // Buying Upstate takes 1000 from 1500, leaving 500. The map then loses its lock and shows
        // a score of 0.
        MainManager.playerCoin = 1500;
        Tap("MenuGUI", "BtnUpstate");
        Assert.Equal(500, MainManager.playerCoin);
        Assert.False(Active("MenuGUI/Maps/Upstate/lock"));
        Assert.Equal("0", Text("MenuGUI/Maps/Upstate/score"));

        // A second tap on an owned map plays it. A scene factory for Upstate must exist for the
        // load to build anything. The page then switches to Loading.
        Engine.scenes["Upstate"] = () => new GameObject("UpstateMap");
        Tap("MenuGUI", "BtnUpstate");
        Assert.Equal("Upstate", Application.loadedLevelName);
        Assert.Equal(Maps.Upstate, MainManager.currentMap);
        Assert.Equal(Pages.Loading, menu.currentPage);
    }
}

public class StatsTests : Launched
{
    [Fact]
    public void StatsShowTheLastScoresOfEachMap()
    {
        // City gets 4, then 8. The newest score fills the last bar, Bar9. Bar8 holds the 4, at
        // half of 8 (0.5). The average is (4+8)/2 = 6 and the play count is 2.
        foreach (int score in new[] { 4, 8 }) StatsManager.ins.SetScore(Maps.City, score);
        StatsManager.ins.SetScore(Maps.Airport, 3);
        Tap("MenuGUI", "BtnStats");
        Assert.True(Open("StatsManager"));
        Assert.Equal("8", Text("MenuGUI/StatsManager/Popup/Bar9/score"));
        Assert.Equal(0.5f, Driver.Find("MenuGUI/StatsManager/Popup/Bar8").GetComponent<UISlider>().value);
        Assert.Equal("6", Text("MenuGUI/StatsManager/Popup/AverageScore"));
        Assert.EndsWith("2", Text("MenuGUI/StatsManager/Popup/TotalPlay"));

        // Left from City goes to Airport, whose best is its only score, 3. Two steps right pass
        // City and reach the next map.
        Tap("StatsManager", "BtnLeft");
        Assert.Equal("机场", Text("MenuGUI/StatsManager/Popup/MapName"));
        Assert.Equal("3", Text("MenuGUI/StatsManager/Popup/BestScore"));
        Tap("StatsManager", "BtnRight");
        Tap("StatsManager", "BtnRight");
        Assert.Equal("乡村", Text("MenuGUI/StatsManager/Popup/MapName"));
    }
}

public class MessageBoxTests : Launched
{
    [Fact]
    public void QueuedMessagesWaitTheirTurnAndOkRunsItsHandlerOnce()
    {
        int ok = 0;
        // The first message shows at once with the YesNo Cancel button. The second waits in a
        // queue behind it.
        MessageBox.Show("GameSaved", MessageBoxTypes.YesNo, AlertTypes.Info);
        // The OK handler is added after the first Show, so it is attached while only the first
        // message is up.
        MessageBox.messageOk += () => ok++;
        MessageBox.Show("GameLoadFailed", MessageBoxTypes.OnlyOk, AlertTypes.Warning);
        Assert.Equal(Localization.Get("GameSaved"), Text("MenuGUI/MessageBox/Popup/Text"));
        Assert.True(Active("MenuGUI/MessageBox/Popup/ButtonCancel"));

        Tap("MessageBox", "BtnOk");
        Assert.Equal(1, ok);
        // The queued message appears within 0.3 s of the first closing, using the single
        // full-width button of OnlyOk.
        Engine.Run(0.3f);
        Assert.Equal(Localization.Get("GameLoadFailed"), Text("MenuGUI/MessageBox/Popup/Text"));
        Assert.True(Active("MenuGUI/MessageBox/Popup/ButtonFull"));
        Assert.False(Active("MenuGUI/MessageBox/Popup/ButtonCancel"));

        Tap("MessageBox", "BtnOk");
        // The count stays 1 because OK on the second message does not rerun the handler added for
        // the first. With the queue empty, the box closes.
        Assert.Equal(1, ok);
        Assert.False(MessageBox.popupState);
    }
}
