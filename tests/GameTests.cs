using System.Linq;
using Android;
using Core;
using UnityEngine;
using Xunit;

public class PlayTests : Playing
{
    [Fact]
    public void CityStartsWithCarTrafficBusAndBonuses()
    {
        Play(tutorialSeen: false);
        Assert.Equal("City", Application.loadedLevelName);
        Assert.True(Active("MenuGUI/Tutorial"));
        Assert.Equal(0f, Time.timeScale);
        Tap("MenuGUI", "BtnHideTutorial");
        Assert.Equal(Pages.Game, menu.currentPage);
        Assert.Equal("TaxiYellow(Clone)", CarController.ins.name);

        Engine.Run(6f);
        Assert.NotEmpty(UnityEngine.Object.FindObjectsOfType(typeof(TrafficCar)));
        // With the tutorial dismissed and 6 s of play, between 2 and 5 people are waiting at the
        // station.
        Assert.InRange(game.stationPeoples.Count, 2, 5);
        Assert.Contains(game.carPos.GetComponentsInChildren<Bonus>(), b => b.transform.parent.name == "Stop");
        Assert.Empty(Engine.errors);

        Play();
        Assert.False(Active("MenuGUI/Tutorial"));
    }

    [Fact]
    public void AnEmergencyVehicleComesAtMostOnceInFiveSeconds()
    {
        Play();
        // A set is used because the same car is found on many steps but must count only once.
        var seen = new System.Collections.Generic.HashSet<TrafficCar>();
        for (int i = 0; i < 300; i++)
        {
            Engine.Run(0.1f);
            foreach (TrafficCar car in UnityEngine.Object.FindObjectsOfType(typeof(TrafficCar)))
                if (car.vehicleType == VehicleTypes.Emergency) seen.Add(car);
        }
        // 300 steps of 0.1 s make 30 s. At most one vehicle every 5 s gives 6, plus one at the
        // boundary, so the upper limit is 7.
        Assert.InRange(seen.Count, 1, 7);
    }
}

public class DriveTests : Playing
{
    [Fact]
    public void PassengersBoardAtTheStationAndPayAtHome()
    {
        Play();
        Quiet();
        Engine.Run(3f);
        int waiting = game.stationPeoples.Count;
        Tap("MenuGUI", "BtnGasDown");
        Engine.Run(2f);
        Assert.True(CarController.ins.driving);
        Tap("MenuGUI", "BtnBreakDown");
        Engine.Run(0.2f);
        Assert.False(CarController.ins.driving);
        Tap("MenuGUI", "BtnBreakUp");

        Engine.Run(12.5f);   // the rest of the first lap, back to the station
        int boarded = CarController.ins.carTransform.GetComponentsInChildren<People>().Length;
        // The car takes no more passengers than its capacity, and when fewer are waiting, all of
        // them board.
        Assert.Equal(System.Math.Min(waiting, CarController.ins.capacity), boarded);
        Assert.Equal(boarded.ToString(), Text("MenuGUI/CarBalloon/Balloon/Count"));
        // The prizes are summed now, while the passengers are still aboard, before they pay at
        // home.
        int prizes = CarController.ins.carTransform.GetComponentsInChildren<People>().Sum(p => p.prize);

        Engine.Run(5f);      // station to home
        Assert.Equal(boarded, Security.score);
        Assert.Equal(prizes, Security.coin);
        Assert.Equal(2, MainManager.difficulty);
        Assert.False(CarBalloon.ins.state);
        Assert.NotEmpty(game.stationPeoples);   // the bus came again
    }

    [Fact]
    public void NearMissesBonusesAndANonStopLapPay()
    {
        Play();
        Quiet();
        // The car is placed beside lane 0, close enough for a near miss but not in the sent car's
        // path.
        CarController.ins.transform.position = new Vector3(-5f, 0f, 7f);
        Send(0, VehicleTypes.Car);
        Engine.Run(4f);
        // One near miss pays one coin.
        Assert.Equal(1, Security.coin);
        Assert.Equal(1, game.nearmissCount);

        foreach (BonusTypes type in new[] { BonusTypes.Coin, BonusTypes.Nitro, BonusTypes.TrafficLight })
        {
            var bonus = (GameObject)UnityEngine.Object.Instantiate(game.bonus.First(b => b.GetComponent<Bonus>().type == type));
            bonus.transform.position = CarController.ins.transform.position;
            // Two steps are needed because a destroyed object reads as null only once its Destroy
            // has taken effect.
            Engine.Step();
            Engine.Step();
            // This uses Unity's overloaded ==, which is true for a destroyed object. Assert.Null
            // would not see it.
            Assert.True(bonus == null);
        }
        // The total is 1 from the near miss plus 20 from the coin bonus, giving 21.
        Assert.Equal(21, Security.coin);
        Assert.Equal(1, game.nitroCount);
        // The traffic light bonus takes every lane off Open.
        Assert.All(game.lanes, l => Assert.NotEqual(LaneState.Open, l.light));

        CarController.ins.InitForGame();
        Tap("MenuGUI", "BtnGasDown");
        Engine.Run(20f);     // nitro, station, home, and home again with no stop
        Assert.Equal(1, game.nonStopCount);
        Assert.Contains(AndroidJavaObject.calls, c => c.Contains("unlockAchievement(ACHIEVEMENT_ID_NONSTOP_1)"));
    }
}

public class CrashTests : Playing
{
    [Fact]
    public void EmergencyCrashCostsCoinsAndEndsTheRun()
    {
        Play();
        Quiet();
        menu.AddCoin(15);
        // At z = 10 the car sits in the lane's path, so this is a crash rather than the near miss
        // seen at z = 7.
        CarController.ins.transform.position = new Vector3(-5f, 0f, 10f);
        Send(0, VehicleTypes.Emergency);
        Engine.Run(4f);
        // The coins go from 15 to 5, so the emergency crash costs 10.
        Assert.Equal(5, Security.coin);
        Assert.Equal(Pages.GameOver, menu.currentPage);
        Assert.Equal(5, MainManager.playerCoin);
        Assert.Equal(1, UserPrefs.GetInt("CityTotalPlay"));
    }

    [Fact]
    public void ACloseScoreGoesToTheContinueBoxAndAVideoGoesOnWithAnEmptyCar()
    {
        // With a best of 10, the later scores of 8 and 9 are close enough to offer the continue
        // box.
        StatsManagerScore(10);
        Play();
        Quiet();
        Engine.Run(3f);
        game.Load(2);
        Assert.Equal("2", Text("MenuGUI/CarBalloon/Balloon/Count"));
        Security.score = 8;
        game.Crash(false);
        // 1.1 s is enough for the continue box to open.
        Engine.Run(1.1f);
        Assert.True(menu.continueBox.popupState);

        Tap("ContinueBox", "BtnYes");
        // Time stays stopped while the video plays, and it runs again once the video ends.
        Assert.Equal(0f, Time.timeScale);
        Engine.Run(2.5f);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(MainManager.gameEnded);
        Assert.NotNull(GameManager.ins);
        Assert.Equal(8, Security.score);
        // The run goes on with the score kept and an empty car, so the balloon is hidden.
        Assert.False(CarBalloon.ins.state);
        Engine.Run(3f);
        game.Load(2);
        Assert.Equal("2", Text("MenuGUI/CarBalloon/Balloon/Count"));

        // This video fails, so Yes ends the run instead of continuing.
        ILBridge.failNextVideo = true;
        game.Crash(false);
        Engine.Run(1.1f);
        Tap("ContinueBox", "BtnYes");
        Engine.Run(2.5f);
        Assert.Equal(Pages.GameOver, menu.currentPage);
    }

    [Fact]
    public void TheContinueTimerEndsTheRun()
    {
        StatsManagerScore(10);
        Play();
        Security.score = 9;
        game.Crash(false);
        Engine.Run(1.1f);
        Assert.True(menu.continueBox.popupState);
        // 3.2 s is longer than the continue countdown, so the box closes by itself.
        Engine.Run(3.2f);
        Assert.False(menu.continueBox.popupState);
        Assert.Equal(Pages.GameOver, menu.currentPage);
    }

    private static void StatsManagerScore(int score) { StatsManager.ins.SetScore(Maps.City, score); }
}

public class TowTests : Playing
{
    [Fact]
    public void StoppingOnALaneBringsTheTow()
    {
        Play();
        Quiet();
        menu.AddCoin(30);
        Tap("MenuGUI", "BtnGasDown");
        Engine.Run(1.05f);    // up to the first lane
        // Releasing the gas leaves the car stopped on lane 0, which is what calls the tow.
        Tap("MenuGUI", "BtnGasUp");
        Assert.Equal(0, CarController.ins.currentLane);
        Engine.Run(8f);
        Assert.True(CarController.ins.caught);
        // The coins go from 30 to 10, so the tow costs 20.
        Assert.Equal(10, Security.coin);
        Assert.Equal(Pages.GameOver, menu.currentPage);
    }
}

public class MilitaryTests : Playing
{
    [Fact]
    public void BulletsCrossTheLanesAndCrashTheCar()
    {
        // The map is marked as owned so the button plays it instead of asking to buy it.
        UserPrefs.SetBool("Military", true);
        Play("BtnMilitary");
        Quiet();
        Engine.Run(1.5f);
        Assert.NotEmpty(UnityEngine.Object.FindObjectsOfType(typeof(WeaponBullet)));
        CarController.ins.transform.position = new Vector3(-5f, 0f, 10f);
        var bullet = ((GameObject)UnityEngine.Object.Instantiate(Driver.Find("Weapons").GetComponent<WeaponManager>().bullet)).GetComponent<WeaponBullet>();
        // The bullet flies straight along z = 10 from x = -20 to x = 20, passing through the car
        // at x = -5.
        bullet.transform.position = new Vector3(-20f, 0f, 10f);
        bullet.goingPos = new Vector3(20f, 0f, 10f);
        bullet.Fire();
        Engine.Run(2.5f);
        Assert.True(MainManager.gameEnded);
        Assert.Equal(Pages.GameOver, menu.currentPage);
    }
}

public class PedestrianTests : Playing
{
    [Fact]
    public void APedestrianStopsTheLanesOfItsCrossing()
    {
        Play();
        Engine.Run(3f);
        People walker = game.stationPeoples[0];
        walker.GoPathWay(game.pathWayLeft);
        // The walker is taken off the station list so it is not sent again or boarded.
        game.stationPeoples.Remove(walker);
        Engine.Run(8f);
        Assert.All(game.lanes.Where(l => l.groupId == 0), l => Assert.NotEqual(LaneState.Open, l.light));
        Assert.All(game.lanes.Where(l => l.groupId == 1), l => Assert.Equal(LaneState.Open, l.light));
        Engine.Run(10f);
        // Unity's null check shows the walker is destroyed once it has crossed.
        Assert.True(walker == null);
    }

    [Fact]
    public void AnEmptyStationStillCallsTheNextPedestrian()
    {
        Play();
        game.CancelInvoke("SendToPathWay");
        game.stationPeoples.Clear();
        // Even with an empty station, the call must schedule itself again, or no more pedestrians
        // would come.
        game.SendMessage("SendToPathWay");
        Assert.True(game.IsInvoking("SendToPathWay"));
    }
}

public class PauseTests : Playing
{
    [Fact]
    public void PauseResumeHomeAndGameOver()
    {
        Play();
        Tap("MenuGUI", "BtnPause");
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(Pages.Pause, menu.currentPage);
        // Escape switches between pause and play in both directions.
        Driver.Line("key Escape");
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(Pages.Game, menu.currentPage);
        Driver.Line("key Escape");
        Assert.Equal(Pages.Pause, menu.currentPage);
        Tap("MenuGUI", "BtnResume");
        Assert.Equal(Pages.Game, menu.currentPage);

        Security.score = 3;
        menu.GameEnd();
        Engine.Run(1.1f);
        Assert.True(Active("MenuGUI/GameOver/NewRecord"));
        Assert.Equal("3", Text("MenuGUI/GameOver/NewRecord/Score"));
        Assert.Equal(3, StatsManager.ins.GetHighScore(Maps.City));
        Tap("MenuGUI", "BtnReplay");
        // This step lets the replay reload run.
        Engine.Step();
        Assert.Equal(0, Security.score);
        Tap("MenuGUI", "BtnHome");
        Assert.Equal(Pages.Home, menu.currentPage);
        Assert.Equal("3", Text("MenuGUI/Home/BestScore"));
    }
}

public class HomeSceneTests : Launched
{
    [Fact]
    public void MenuTrafficNeverPilesUpOnALane()
    {
        var lanes = Driver.Find("HomeScene").GetComponent<HomeScene>().lanes;
        int seen = 0;
        for (int i = 0; i < 300; i++)
        {
            Engine.Step();
            Assert.All(lanes, l => Assert.InRange(l.cars.Count, 0, 4));
            seen = System.Math.Max(seen, lanes.Sum(l => l.cars.Count));
        }
        // More than one car at some point shows traffic ran, so the lane limit was not met by an
        // empty road.
        Assert.True(seen > 1);
        Assert.Empty(Engine.errors);
    }
}
