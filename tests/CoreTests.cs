using System;
using UnityEngine;
using Xunit;

public class CoreTests : Fresh
{
    [Fact]
    public void StatsKeepBestDailyAndAverageScoresPerMap()
    {
        var stats = new GameObject("StatsManager").AddComponent<StatsManager>();
        // Scores 10, 30 and 20 give a best of 30 and an average of (10 + 30 + 20) / 3 = 20. All
        // three are set on the same day, so the daily score is 30 as well.
        foreach (int score in new[] { 10, 30, 20 }) stats.SetScore(Maps.City, score);
        stats.SetScore(Maps.Upstate, 5);
        foreach (int score in new[] { 1, 2, 3, 3 }) stats.SetScore(Maps.Military, score);

        Assert.Equal(30, stats.GetHighScore(Maps.City));
        Assert.Equal(30, stats.GetDailyScore(Maps.City));
        Assert.Equal(20, stats.GetAverageScore(Maps.City));
        Assert.Equal(5, stats.GetHighScore(Maps.Upstate));
        Assert.Equal(5, stats.GetAverageScore(Maps.Upstate));
        // 1 + 2 + 3 + 3 = 9 over four plays is 2.25, so the expected 2 shows that the average is
        // kept as a whole number.
        Assert.Equal(2, stats.GetAverageScore(Maps.Military));
        Assert.Equal(0, stats.GetHighScore(Maps.Airport));
    }

    [Fact]
    public void NextDayIsAlwaysAheadAndCoinsNeverGoNegative()
    {
        var thursday = new DateTime(2026, 12, 10);
        // Next always returns a later date. Asking for the weekday the date already falls on gives
        // the date a week ahead, not the same day.
        Assert.Equal(new DateTime(2026, 12, 12), thursday.Next(DayOfWeek.Saturday));
        Assert.Equal(new DateTime(2026, 12, 17), thursday.Next(DayOfWeek.Thursday));

        MainManager.playerCoin = 5;
        // 5 - 20 would be -15. The setter clamps the coins to 0 and writes that 0 to PlayerCoin in
        // the prefs.
        MainManager.playerCoin -= 20;
        Assert.Equal(0, MainManager.playerCoin);
        Assert.Equal(0, UserPrefs.GetInt("PlayerCoin", -1));
    }

    [Fact]
    public void WheelNeverPicksACarThePlayerHas()
    {
        var wheel = new GameObject("WheelManager").AddComponent<WheelManager>();
        wheel.prizeItems = new[]
        {
            new PrizeItem { id = 0, prizeType = PrizeTypes.FreeCar, car = "Police", percent = 50 },
            new PrizeItem { id = 1, prizeType = PrizeTypes.Coin, prize = 100, percent = 1 },
        };
        UserPrefs.SetBool("Police_Avaiable", true);
        // Police carries the larger weight, but it is already owned, so all twenty draws land on
        // the coin piece.
        for (int i = 0; i < 20; i++) Assert.Equal(1, wheel.ChooseWinningPiece());
    }
}
