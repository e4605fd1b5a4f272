// The host's part of the start: what Unity does when the game is launched (the first scene, the frame loop)
// and what a player's fingers do (typed taps on the objects of the screen).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Driver
{
    /// <summary>Registers the scenes and prefabs and launches the game on Splash.</summary>
    public static void Launch()
    {
        Scenes.Register();
        Engine.LoadFirst("Splash");
        Engine.Step();
        Engine.Step();
    }

    /// <summary>The object of that name (or path), active ones first.</summary>
    public static GameObject Find(string name)
    {
        string[] parts = name.Split('/');
        GameObject first = GameObject.Find(parts[0]) ?? Engine.All.FirstOrDefault(o => o.name == parts[0]);
        if (first == null || parts.Length == 1) return first;
        return first.transform.Find(string.Join("/", parts.Skip(1)))?.gameObject;
    }

    /// <summary>Runs one typed line; false when the game has quit.</summary>
    public static bool Line(string line)
    {
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#")) return true;
        switch (words[0])
        {
            case "wait": Engine.Run(float.Parse(words[1], CultureInfo.InvariantCulture)); break;
            case "key": Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1])); Engine.Step(); break;
            case "screen": foreach (string text in Screen()) Console.WriteLine(text); break;
            case "pick": Android.PGS.Pick(words.Length > 1 ? words[1] : string.Empty); Engine.Step(); break;
            default:
                if (words.Length < 2) { Console.WriteLine("? " + line); break; }
                string trimmed = line.Trim();
                string rest = trimmed.Substring(trimmed.IndexOf(words[1], words[0].Length) + words[1].Length).Trim();
                Tap(words[0], words[1], rest);
                break;
        }
        return !Application.quitting;
    }

    /// <summary>Public members that the game calls itself once a car, coins, a map or a continue is paid or won: no button calls them.</summary>
    private static readonly HashSet<string> paidFor = new HashSet<string> { "UnlockCar", "UnlockCurrentCar", "UnlockCarProduct", "AddCoin", "AddScore", "PlayGame", "GameContinue" };

    /// <summary>A tap: calls a public method of the object's script (not the engine's own) that has it, then runs a frame. GarnodorManager, the
    /// Java side's receiver, takes no taps, and the handler of a button that is not shown or not enabled is refused.</summary>
    public static void Tap(string objectName, string method, string args = "")
    {
        GameObject target = Find(objectName);
        if (target == null) { Console.WriteLine("No object " + objectName); return; }
        if (target.GetComponent<GarnodorManager>() != null) { Console.WriteLine("Refused: " + objectName + " hears only the Java side"); return; }
        if (paidFor.Contains(method)) { Console.WriteLine("Refused: " + method + " on " + objectName + " is no button's handler"); return; }
        var buttons = Engine.All.SelectMany(o => o.GetComponents<UIButton>()).Where(b => b.eventReceiver == target && b.functionName == method).ToList();
        if (buttons.Count > 0 && !buttons.Any(b => b.isEnabled && b.gameObject.activeInHierarchy))
        {
            Console.WriteLine("Refused: " + objectName + " " + method + ", " + PathOf(buttons[0].transform) + " is not shown");
            return;
        }
        string[] words = args.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        foreach (var script in target.GetComponents<MonoBehaviour>())
            foreach (var m in script.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public).Where(m => m.Name == method && m.DeclaringType.Namespace != "UnityEngine"))
            {
                var ps = m.GetParameters();
                object[] values = ps.Length == 1 && ps[0].ParameterType == typeof(string) ? new object[] { args }
                    : ps.Length == words.Length ? ps.Select((p, i) => Arg(words[i], p.ParameterType)).ToArray() : null;
                if (values == null || values.Any(v => v == null)) continue;
                Console.WriteLine("> " + objectName + " " + method + (args == string.Empty ? "" : " " + args));
                try { m.Invoke(script, values); }
                catch (TargetInvocationException e) { Console.WriteLine("! " + e.InnerException); }
                Engine.Step();
                return;
            }
        bool hidden = target.GetComponents<MonoBehaviour>().Any(s => s.GetType().GetMethods(BindingFlags.Instance | BindingFlags.NonPublic).Any(m => m.Name == method));
        Console.WriteLine(hidden ? "Refused: " + method + " on " + objectName + " is not public" : "No method " + method + "(" + args + ") on " + objectName);
    }

    private static object Arg(string word, Type type)
    {
        if (type == typeof(GameObject)) return Find(word);
        if (type == typeof(bool)) return bool.TryParse(word, out bool b) ? (object)b : null;
        if (type == typeof(int)) return int.TryParse(word, out int i) ? (object)i : null;
        if (type == typeof(float)) return float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? (object)f : null;
        if (type.IsEnum) return Enum.TryParse(type, word, out object e) ? e : null;
        if (type == typeof(string)) return word;
        return null;
    }

    /// <summary>What the player sees: the path and text of every shown label. A popup shows while its Animator is on PopupOpen.</summary>
    public static List<string> Screen()
    {
        var shown = new List<string>();
        foreach (var label in Engine.All.SelectMany(o => o.GetComponents<UILabel>()))
        {
            if (string.IsNullOrEmpty(label.text) || !Shown(label.transform)) continue;
            shown.Add(PathOf(label.transform) + ": " + label.text);
        }
        return shown;
    }

    private static bool Shown(Transform t)
    {
        for (; t != null; t = t.parent)
        {
            Animator anim = t.GetComponent<Animator>();
            if (anim != null && anim.state != "PopupOpen") return false;
            bool openPopup = t.name == "Popup" && t.parent != null && t.parent.GetComponent<Animator>()?.state == "PopupOpen";
            if (!t.gameObject.activeSelf && !openPopup && anim == null) return false;
        }
        return true;
    }

    public static string PathOf(Transform t) { return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name; }
}
