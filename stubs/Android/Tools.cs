// Stand-ins for the small Java-side tools: the clipboard (mobi.garnodor.tools.General), analytics and the
// advertising id (mobi.garnodor.tools.Analytics: its log calls are only logged by the bridge; com.google.android.gms.ads.identifier.AdvertisingIdClient).
using UnityEngine;

namespace Android
{
    [JavaClass("mobi.garnodor.tools.General")]
    public static class General
    {
        public static string clipboard;

        public static void setClipboard(string text) { clipboard = text; }

        internal static void Reset() { clipboard = null; }
    }

    [JavaClass("mobi.garnodor.tools.Analytics")]
    public static class Analytics
    {
        public const string advertisingId = "00000000-0000-4000-8000-000000000001";

        public static string getAdvertisingID() { return advertisingId; }
    }

    [JavaClass("com.google.android.gms.ads.identifier.AdvertisingIdClient")]
    public static class AdvertisingIdClient
    {
        public class Info
        {
            public string getId() { return Analytics.advertisingId; }
        }

        public static Info getAdvertisingIdInfo(object activity) { return new Info(); }
    }
}
