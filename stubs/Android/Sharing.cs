// Stand-in for the Java side of app sharing (mobi.garnodor.tools.Sharing): the apps installed are the packages
// that the setting INSTALLED_APPS names (pkg,pkg), and those a test adds.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Android
{
    [JavaClass("mobi.garnodor.tools.Sharing")]
    public static class Sharing
    {
        public static readonly HashSet<string> installed = new HashSet<string>();

        public static bool isAppInstalled(string packageName)
        {
            return installed.Contains(packageName) || (Environment.GetEnvironmentVariable("INSTALLED_APPS") ?? string.Empty).Split(',').Contains(packageName);
        }

        internal static void Reset() { installed.Clear(); }
    }
}
