/*
 * UI-level tests drive the app through taps and read back labels, the coin and ticket statics on
 * MainManager, and UserPrefs flags. Billing stands in for the store, and a purchase succeeds only
 * after PayNextPurchase is called. BoxTests feed OnlineSettings their own gift-box timings, free
 * packs and game offers. They then check how the gift, rate and offer boxes pay out and unlock
 * across game-overs, pauses and simulated elapsed time.
 */
using System.Collections.Generic;
using Android;
using UnityEngine;
using Xunit;

public class StoreTests : Launched
{
    [Fact]
    public void PacksAreListedAndOnlyAPaidPurchaseAddsThem()
    {
        Tap("MenuGUI", "BtnStore");
        Assert.True(Open("StoreManager"));
        // The amount label groups thousands and appends a markup suffix, so the expected text must
        // match the full string.
        Assert.Equal("5,000[FED518]©[-]", Text("StoreManager/Popup/List/coins_5000/amount"));

        // No purchase has been paid for, so buying fails, shows the PurchaseFailed message and
        // leaves the coins at 0.
        Tap("StoreManager", "BtnItem", "coins_5000");
        Assert.Equal(Localization.Get("PurchaseFailed"), Text("MenuGUI/MessageBox/Popup/Text"));
        Assert.Equal(0, MainManager.playerCoin);
        // The message box is dismissed so that the next tap reaches the store list.
        Tap("MessageBox", "BtnOk");

        Billing.PayNextPurchase();
        Tap("StoreManager", "BtnItem", "coins_5000");
        Assert.Equal(5000, MainManager.playerCoin);
        Assert.False(MessageBox.popupState);

        Tap("StoreManager", "Close");
        // With no tickets, rotating the wheel brings up a message. Once it is dismissed, the
        // 20-ticket entry must be active in the store list.
        MainManager.playerTicket = 0;
        Tap("WheelManager", "Show");
        Tap("WheelManager", "BtnRotate");
        Tap("MessageBox", "BtnOk");
        Assert.True(Driver.Find("StoreManager/Popup/List/tickets_20").activeSelf);
        Billing.PayNextPurchase();
        Tap("StoreManager", "BtnItem", "tickets_20");
        Assert.Equal(20, MainManager.playerTicket);
    }

    [Fact]
    public void PacksShowTheInventoryPricesAndAProductNotOnSaleKeepsBuy()
    {
        Tap("StoreManager", "Show", "Coin");
        Assert.Equal("$3.99", Text("StoreManager/Popup/List/coins_5000/price"));
        Tap("StoreManager", "Show", "Ticket");
        Assert.Equal("$0.99", Text("StoreManager/Popup/List/tickets_5/price"));
        // The 20-ticket product has no inventory price, so its label falls back to the localized
        // Buy text.
        Assert.Equal(Localization.Get("Buy"), Text("StoreManager/Popup/List/tickets_20/price"));
    }

    [Fact]
    public void ACarProductUnlocksOnlyWhenPaid()
    {
        Tap("MenuGUI", "BtnCars");
        Tap("MenuGUI", "ShowCar", "TankBrown");
        // The first attempt is unpaid, so the car's availability flag stays false.
        Tap("MenuGUI", "BtnCarBuy");
        Assert.False(UserPrefs.GetBool("TankBrown_Avaiable"));
        Tap("MessageBox", "BtnOk");

        Billing.PayNextPurchase();
        Tap("MenuGUI", "BtnCarBuy");
        Assert.True(UserPrefs.GetBool("TankBrown_Avaiable"));
        // Once the car is paid for and unlocked, the select button takes the place of buying.
        Assert.True(Active("MenuGUI/Cars/BottomRight/BtnSelect"));
    }
}

public class BoxTests : Playing
{
    /// <summary>
    /// With min 60, factor 3 and max 200, successive gift periods run 60, 180 (60×3), then 540,
    /// which is capped to 200.
    /// </summary>
    private void Settings()
    {
        var settings = OnlineSettings.ins.settings;
        settings.giftBoxTimeMin = 60;
        settings.giftBoxTimeMax = 200;
        settings.giftBoxTimeFactor = 3;
        settings.interstitialsMinInterval = 100;
        settings.interstitialsDailyLimit = 5;
        settings.freePacks = new List<FreePackData> { new FreePackData { id = "rateUs", coins = 300, show = true } };
        settings.gameOffers = new List<GameOfferData> { new GameOfferData { id = "offer1", name = "Other Game", package = "com.example.other", url = "market://details?id=com.example.other", coins = 500, percent = 1 } };
    }

    /// <summary>
    /// The 1.1-second run lets the menu finish reacting to GameEnd before any assertions.
    /// </summary>
    private void GameOver()
    {
        Play();
        menu.GameEnd();
        Engine.Run(1.1f);
    }

    [Fact]
    public void TheGiftBoxOpensWhenItsTimeIsUpAndEachGiftWaitsLonger()
    {
        Settings();
        MainManager.launchCount = 3;
        GameOver();
        Assert.True(Active("MenuGUI/Boxes/BoxGift"));
        Assert.True(GetChild.Button(menu.boxes, "BoxGift").isEnabled);
        // The first game-over should record exactly one interstitial call.
        Assert.Single(AndroidJavaObject.calls, c => c.Contains("displayInterstitial"));

        int tickets = MainManager.playerTicket;
        Tap("MenuGUI", "BtnGift");
        // A gift opens one of three mini-game popups and adds one ticket.
        Assert.True(WheelManager.ins.popupState || FindManager.ins.popupState || WordManager.ins.popupState);
        Assert.Equal(tickets + 1, MainManager.playerTicket);
        Assert.Equal(60, UserPrefs.GetInt("BoxTimePeriod" + System.DateTime.Today));
        Tap("MenuGUI", "BtnGift");
        Assert.Equal(180, UserPrefs.GetInt("BoxTimePeriod" + System.DateTime.Today));
        Tap("MenuGUI", "BtnGift");
        Tap("MenuGUI", "BtnGift");
        Assert.Equal(200, UserPrefs.GetInt("BoxTimePeriod" + System.DateTime.Today));
        PrizeBox.ins.Close();

        OnlineSettings.ins.settings.freePacks.Clear();
        OnlineSettings.ins.settings.gameOffers.Clear();
        GameOver();
        Assert.False(GetChild.Button(menu.boxes, "BoxGift").isEnabled);
        // The count is still one, so the second game-over adds no interstitial call.
        Assert.Single(AndroidJavaObject.calls, c => c.Contains("displayInterstitial"));
        // Shifting the clock 250 seconds passes the 200-second period, and the box re-enables
        // after the next update.
        UnbiasedTime.Instance.offset = System.TimeSpan.FromSeconds(250);
        Engine.Run(1.1f);
        Assert.True(GetChild.Button(menu.boxes, "BoxGift").isEnabled);
    }

    [Fact]
    public void TheRateAndGameOfferBoxesPayOnce()
    {
        Settings();
        Tap("MenuGUI", "BtnRate");
        Assert.Contains(MainManager.rateURL, Application.openedURLs);
        Assert.Equal(300, MainManager.playerCoin);
        // A second rate tap pays nothing, because the rateUs flag is already set.
        Tap("MenuGUI", "BtnRate");
        Assert.Equal(300, MainManager.playerCoin);
        Assert.True(UserPrefs.GetBool("rateUs"));

        menu.FillWallGameOffers();
        Assert.Equal("offer1", menu.gameOfferId.name);
        Assert.Equal("Other Game", Text("MenuGUI/FooterButtons/FreeOffers/Offer/Label"));
        Tap("MenuGUI", "BtnGame", "MenuGUI/FooterButtons/FreeOffers/Offer/offer1");
        Assert.Contains("market://details?id=com.example.other", Application.openedURLs);
        Assert.True(UserPrefs.GetBool("offer1_Started"));
        Tap("MenuGUI", "BtnStore");
        // Starting the offer only marks it as started, so opening the store pays nothing yet.
        Assert.Equal(300, MainManager.playerCoin);

        Sharing.installed.Add("com.example.other");
        // On resume the installed package is detected, and the offer pays 500 on top of 300,
        // giving 800.
        Driver.Find("StoreManager").SendMessage("OnApplicationPause", false);
        Assert.Equal(800, MainManager.playerCoin);
        Assert.True(UserPrefs.GetBool("offer1"));
        Tap("StoreManager", "Show", "Coin");
        Assert.Equal(800, MainManager.playerCoin);
        menu.FillWallGameOffers();
        // With the only offer already paid, the footer offers section is hidden.
        Assert.False(menu.footerFreeOffers.activeSelf);
    }
}
