using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts each test as a new launch of the game: a clean engine, prefs in a new file and the game's statics as loaded.</summary>
public abstract class Fresh
{
    protected Fresh()
    {
        PlayerPrefs.path = Path.Combine(Path.GetTempPath(), "looptaxi-" + Guid.NewGuid() + ".json");
        Engine.Reset();
        foreach (Type t in typeof(MenuManager).Assembly.GetTypes().Where(t => !t.Name.Contains('<') && !t.ContainsGenericParameters))
        {
            foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
            try { t.TypeInitializer?.Invoke(null, null); } catch (TargetInvocationException) { }
        }
    }
}
