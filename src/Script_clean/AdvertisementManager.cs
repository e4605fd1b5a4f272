/*
 * Static wrappers that log a message and then ask an Android Java bridge class, reached through
 * Unity's AndroidJavaClass, to load interstitial, banner, native, video, full-screen video or
 * looping banner ads, or to return an integer media flag. Each call builds a fresh bridge handle,
 * and no state passes between calls. The interstitial, native and full-screen video requests are
 * skipped at random according to their indexborder argument.
 */
using UnityEngine;

public class MyAdvertisementManager
{
    public static bool isFirstInGame = true;
    public static int account = 0;

    public static void OnShowInnerAds(int indexborder)
    {
        Debug.Log("lumo--弹出插屏广告：" + indexborder);
        // Random.Range with ints excludes the upper bound and yields 0 to 9, so indexborder is the
        // chance in tenths: 3 loads the ad 30% of the time, 0 or less never does, and 10 or more
        // always does.
        if (Random.Range(0, 10) < indexborder)
        {
            AndroidJavaClass bridge = new AndroidJavaClass("org.roid.sharp.ILBridge");
            bridge.CallStatic("mediaLoadInter");
        }
    }

    public static void OnShowBannerAds(bool istop)
    {
        Debug.Log("lumo--弹出Banner广告：" + istop.ToString());
        AndroidJavaClass bridge = new AndroidJavaClass("org.roid.sharp.ILBridge");
        bridge.CallStatic("mediaLoadBanner", istop);
    }

    public static void OnShowNativeAds(int indexborder)
    {
        Debug.Log("lumo--弹出原生插屏广告：" + indexborder);
        if (Random.Range(0, 10) < indexborder)
        {
            AndroidJavaClass bridge = new AndroidJavaClass("org.roid.sharp.ILBridge");
            bridge.CallStatic("mediaLoadNative");
        }
    }

    public static int OnGetMediaFlag()
    {
        AndroidJavaClass bridge = new AndroidJavaClass("org.roid.sharp.ILBridge");
        return bridge.CallStatic<int>("getMediaFlag");
    }

    public static void OnShowVideoAds()
    {
        Debug.Log("lumo--弹出视频广告：");
        AndroidJavaClass bridge = new AndroidJavaClass("org.roid.sharp.ILBridge");
        bridge.CallStatic("mediaLoadVideo");
    }

    public static void OnShowConfirmVideoAds()
    {
        Debug.Log("lumo--弹出视频广告：");
        AndroidJavaClass bridge = new AndroidJavaClass("org.roid.sharp.ILBridge");
        bridge.CallStatic("mediaLoadConfirmVideo");
    }

    public static void OnShowScreenVideoAds(int indexborder)
    {
        Debug.Log("lumo--弹出全屏视频广告：" + indexborder);
        if (Random.Range(0, 10) < indexborder)
        {
            AndroidJavaClass bridge = new AndroidJavaClass("org.roid.sharp.ILBridge");
            bridge.CallStatic("mediaLoadInterVideo");
        }
    }

    public static void OnShowLoopBannerAds(bool istop)
    {
        Debug.Log("lumo--弹出LoopBanner广告：" + istop.ToString());
        AndroidJavaClass bridge = new AndroidJavaClass("org.roid.sharp.ILBridge");
        // istop is only logged here; unlike the plain banner call, no argument is passed to the
        // bridge.
        bridge.CallStatic("mediaLoopBanner");
    }
}
