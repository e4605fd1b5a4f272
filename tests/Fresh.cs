using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts each test as a new launch of the game: a clean engine, prefs in a new file and the game's statics as
/// they were when first loaded (a static constructor runs once a process, so their first values are kept and put back).</summary>
public abstract class Fresh
{
    private static Dictionary<FieldInfo, object> firstValues;

    protected Fresh()
    {
        // A new file name for every test means no test can read prefs left behind by an earlier
        // one.
        PlayerPrefs.path = Path.Combine(Path.GetTempPath(), "looptaxi-" + Guid.NewGuid() + ".json");
        Android.PGS.path = Path.Combine(Path.GetTempPath(), "looptaxi-pgs-" + Guid.NewGuid() + ".json");
        NewProcess();
    }

    /// <summary>The game as a new process finds it: only what PlayerPrefs saved is left.</summary>
    protected static void NewProcess()
    {
        Engine.Reset();
        if (firstValues == null)
        {
            firstValues = new Dictionary<FieldInfo, object>();
            // Open generic types are skipped because their static fields have no single value to
            // read.
            foreach (Type t in typeof(MenuManager).Assembly.GetTypes().Where(t => !t.Name.Contains('<') && !t.ContainsGenericParameters))
            {
                RuntimeHelpers.RunClassConstructor(t.TypeHandle);
                foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                    if (!f.IsLiteral && !f.IsInitOnly) firstValues[f] = f.GetValue(null);
            }
            // The class constructors may have made engine objects, so a second reset starts the
            // test from an empty engine.
            Engine.Reset();
        }
        // This runs on every launch, including the first one, so each test begins from the values
        // captured before any test changed them.
        foreach (var pair in firstValues) pair.Key.SetValue(null, pair.Value);
        // What GarnodorManager's static constructor made at the first launch.
        UnityEngine.Object.DontDestroyOnLoad(new GameObject("GarnodorManager").AddComponent<GarnodorManager>());
    }
}

/// <summary>A test on the game as the start launches it: Splash, then the Menu scene.</summary>
public abstract class Launched : Fresh
{
    protected MenuManager menu;

    protected Launched()
    {
        Driver.Launch();
        // This is read after Launch, so it is the instance from the Menu scene.
        menu = MenuManager.ins;
    }

    protected static void Tap(string objectName, string method, string args = "") { Driver.Tap(objectName, method, args); }

    protected static string Text(string path) { return Driver.Find(path).GetComponent<UILabel>().text; }

    protected static bool Active(string path) { return Driver.Find(path).activeSelf; }

    protected static bool Open(string popup) { return Driver.Find(popup).GetComponent<Animator>().state == "PopupOpen"; }
}

/// <summary>A test in a map: launched, then BtnCity (or another map) with the tutorial seen.</summary>
public abstract class Playing : Launched
{
    protected GameManager game { get { return GameManager.ins; } }

    protected void Play(string button = "BtnCity", bool tutorialSeen = true)
    {
        // This is written before the tap so the map finds it as it loads.
        UserPrefs.SetBool("TutorialShowed", tutorialSeen);
        Tap("MenuGUI", button);
        Engine.Step();
    }

    /// <summary>No more traffic, bonuses or pedestrians: only what the test sends.</summary>
    protected void Quiet()
    {
        game.StopAllCoroutines();
        game.CancelInvoke("CreateBonus");
        game.CancelInvoke("SendToPathWay");
        // Each car is taken off its lane's list as well as destroyed, so lane counts never include
        // a car that is gone.
        foreach (TrafficCar car in UnityEngine.Object.FindObjectsOfType(typeof(TrafficCar))) { car.lane.cars.Remove(car); UnityEngine.Object.Destroy(car.gameObject); }
        foreach (Bonus bonus in UnityEngine.Object.FindObjectsOfType(typeof(Bonus))) UnityEngine.Object.Destroy(bonus.gameObject);
        // Destroy takes effect only at the end of the frame, so this step clears the objects.
        Engine.Step();
    }

    protected TrafficCar Send(int laneIndex, VehicleTypes type, float speed = 20f)
    {
        var car = ((GameObject)UnityEngine.Object.Instantiate(game.cars[0])).GetComponent<TrafficCar>();
        car.vehicleType = type;
        car.lane = game.lanes[laneIndex];
        car.Drive(speed);
        // The car joins its lane's list the same way traffic does, so lane logic can see it.
        car.lane.cars.Add(car);
        return car;
    }
}
