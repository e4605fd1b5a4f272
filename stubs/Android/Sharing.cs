// Stand-in for the Java side of app sharing and the advertising id (mobi.garnodor.tools.Sharing, .Analytics):
// no app is installed until a test adds its package.
using System.Collections.Generic;
using UnityEngine;

namespace Android
{
    [JavaClass("mobi.garnodor.tools.Sharing")]
    public static class Sharing
    {
        public static readonly HashSet<string> installed = new HashSet<string>();

        public static bool isAppInstalled(string packageName) { return installed.Contains(packageName); }

        internal static void Reset() { installed.Clear(); }
    }
}
