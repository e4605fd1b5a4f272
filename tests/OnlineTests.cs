/*
 * Runs the game against a local settings server. The Online base starts the server on a free port,
 * points the settings and CDN hosts at it through WWW_HOSTS, launches the game and lets 0.5 s
 * pass. Dispose removes both the server and the variable. Relaunch saves prefs and starts a new
 * process, so tests can check what survives a restart and whether a new sync happens.
 */
using System;
using System.IO;
using System.Linq;
using Android;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;

/// <summary>The settings server stand-in on a free loopback port, with the game's hosts pointed at it.</summary>
public abstract class Online : Fresh, IDisposable
{
    protected SettingsServer server;
    protected MenuManager menu;

    protected void Start(string settingsFile = null)
    {
        // Any earlier server is disposed first, so Start can run again after Relaunch within one
        // test.
        server?.Dispose();
        // Port 0 lets the system choose a free port, which is read back from server.port.
        server = new SettingsServer(0, settingsFile ?? Path.Combine(AppContext.BaseDirectory, "settings.json"));
        Environment.SetEnvironmentVariable("WWW_HOSTS", $"settings.example=127.0.0.1:{server.port},cdn.looptaxi.example=127.0.0.1:{server.port}");
        Driver.Launch();
        Engine.Run(0.5f);
        menu = MenuManager.ins;
    }

    protected static void Relaunch()
    {
        // Prefs are saved before NewProcess so the next launch reads them.
        PlayerPrefs.Save();
        NewProcess();
    }

    public void Dispose()
    {
        server?.Dispose();
        Environment.SetEnvironmentVariable("WWW_HOSTS", null);
    }
}

public class SyncTests : Online
{
    [Fact]
    public void SettingsAreFetchedSavedAndAppliedOnce()
    {
        // This pref is set before launch, so the synced rateUs free pack arrives marked collected.
        UserPrefs.SetBool("rateUs", true);
        Start();
        Assert.Equal(1, server.syncs);
        var saved = JsonConvert.DeserializeObject<SettingsData>(UserPrefs.GetString("Settings"));
        // The saved settings keep the MD5 of the served file and a positive local timestamp.
        Assert.Equal(Security.Md5Sum(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "settings.json"))), saved.hash);
        Assert.True(saved.localTimeStamp > 0);
        Assert.True(OnlineSettings.GetFreePackWithID("rateUs").collected);
        Assert.Equal("$0.99", OnlineSettings.GetCoinPackWithID("coins_1000").price);
        Assert.All(OnlineSettings.ins.settings.gameOffers, o => Assert.NotNull(o.texture));
        Assert.True(menu.footerFreeOffers.activeSelf);
        Assert.StartsWith("offer", menu.gameOfferId.name);

        Relaunch();
        // Right after a sync, the next launch makes no request and uses the saved settings.
        Start();
        Assert.Equal(0, server.syncs);
        Assert.Equal(7200, OnlineSettings.ins.settings.giftBoxTimeMax);
    }

    [Fact]
    public void ADownServerOrBadJsonKeepsTheSavedSettings()
    {
        Start();
        string saved = UserPrefs.GetString("Settings");
        var bad = Path.GetTempFileName();
        File.WriteAllText(bad, "<html>not json</html>");
        // With no clock offset, moving the saved stamp back 60 s makes the next launch sync, as
        // the count of 1 shows. The HTML reply still leaves the saved string and its two exit apps
        // in place.
        UnbiasedTime.Instance.offset = TimeSpan.Zero;
        var stale = JsonConvert.DeserializeObject<SettingsData>(saved);
        stale.localTimeStamp -= 60;
        UserPrefs.SetString("Settings", saved = JsonConvert.SerializeObject(stale));

        Relaunch();
        Start(bad);
        Assert.Equal(1, server.syncs);
        Assert.Equal(saved, UserPrefs.GetString("Settings"));
        Assert.Equal(2, OnlineSettings.ins.settings.exitApps.Count);

        // With the server gone, the launch still keeps the saved settings.
        server.Dispose();
        Relaunch();
        Driver.Launch();
        Engine.Run(0.5f);
        Assert.Equal(saved, UserPrefs.GetString("Settings"));
    }
}

public class ExitAppsTests : Online
{
    [Fact]
    public void SyncedExitAppsShowWithIconsButNotInstalledOnes()
    {
        // An installed app is dropped from the synced list. One entry remains, and its icon
        // texture was fetched.
        Sharing.installed.Add("mobi.garnodor.parking");
        Start();
        Driver.Tap("ExitBox", "Show");
        var names = Driver.Find("ExitBox/Popup/FreeGames").GetComponentsInChildren<UILabel>().Where(l => l.name == "name").Select(l => l.text);
        Assert.Equal(new[] { "Sky Jump" }, names);
        Assert.NotNull(Driver.Find("ExitBox/Popup/FreeGames/newItem/icon").GetComponent<UITexture>().mainTexture);
    }
}

public class NetworkBannerTests : Online
{
    [Fact]
    public void TheBannerShowsOnceAndOpensItsUrl()
    {
        Start();
        // The banner shows on first launch and network_1 records it, so it stays hidden after a
        // relaunch. Tapping it opens the store link and closes it.
        Assert.True(NetworkManager.ins.popupState);
        Assert.Equal(1, NetworkManager.ins.banner.width);
        Assert.True(UserPrefs.GetBool("network_1"));
        Driver.Tap("NetworkManager", "BtnBanner");
        Assert.Contains("market://details?id=mobi.garnodor.citybus", Application.openedURLs);
        Assert.False(NetworkManager.ins.popupState);

        Relaunch();
        Start();
        Assert.False(NetworkManager.ins.popupState);
    }

    [Fact]
    public void NoBannerForAnInstalledGame()
    {
        // If the banner's app is already installed, the banner never shows.
        Sharing.installed.Add("mobi.garnodor.citybus");
        Start();
        Assert.False(NetworkManager.ins.popupState);
    }
}
