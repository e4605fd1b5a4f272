// Stand-in for the Java side of the ad bridge (org.roid.sharp.ILBridge): ads are logged, a video plays
// for a few seconds of device time and then calls back the object that asked for it.
using UnityEngine;

namespace Android
{
    [JavaClass("org.roid.sharp.ILBridge")]
    public static class ILBridge
    {
        public static float videoSeconds = 2f;
        /// <summary>Only a test's own call sets this: the next video fails to play.</summary>
        public static bool failNextVideo;
        private static string[] complete, fail;

        public static void exit(object activity) { Application.Quit(); }

        public static void mediaLoadInter() { Debug.Log("Ad: interstitial shown"); }
        public static void mediaLoadInterVideo() { Debug.Log("Ad: interstitial video shown"); }
        public static void mediaLoadNative() { Debug.Log("Ad: native ad shown"); }
        public static void mediaLoadBanner(bool top) { Debug.Log("Ad: banner shown " + (top ? "at the top" : "at the bottom")); }
        public static void mediaLoopBanner() { Debug.Log("Ad: looping banner shown"); }
        public static int getMediaFlag() { return 0; }

        public static void setVideoCompleteCallback(string objectName, string method, string id) { complete = new[] { objectName, method, id }; }
        public static void setVideoFailCallback(string objectName, string method, string id) { fail = new[] { objectName, method, id }; }

        public static void mediaLoadVideo()
        {
            string[] callback = failNextVideo ? fail : complete;
            failNextVideo = false;
            Debug.Log("Ad: video playing");
            if (callback != null)
                Engine.AfterRealtime(videoSeconds, () => AndroidJavaObject.UnitySendMessage(callback[0], callback[1], callback[2]));
        }

        public static void mediaLoadConfirmVideo() { mediaLoadVideo(); }

        internal static void Reset() { failNextVideo = false; complete = fail = null; }
    }

    [JavaClass("com.unity3d.player.UnityPlayer")]
    public static class UnityPlayer
    {
        public class Activity { }

        public static readonly Activity currentActivity = new Activity();
    }
}
