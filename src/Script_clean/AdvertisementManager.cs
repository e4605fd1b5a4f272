using UnityEngine;

public class MyAdvertisementManager
{
    public static bool isFirstInGame = true;
    public static int account = 0;

    public static void OnShowInnerAds(int indexborder)
    {
        Debug.Log("lumo--弹出插屏广告：" + indexborder);
        if (Random.Range(0, 10) < indexborder)
        {
            AndroidJavaClass jc3 = new AndroidJavaClass("org.roid.sharp.ILBridge");
            jc3.CallStatic("mediaLoadInter");
        }
    }

    public static void OnShowBannerAds(bool istop)
    {
        Debug.Log("lumo--弹出Banner广告：" + istop.ToString());
        AndroidJavaClass jc3 = new AndroidJavaClass("org.roid.sharp.ILBridge");
        jc3.CallStatic("mediaLoadBanner", istop);
    }

    public static void OnShowNativeAds(int indexborder)
    {
        Debug.Log("lumo--弹出原生插屏广告：" + indexborder);
        if (Random.Range(0, 10) < indexborder)
        {
            AndroidJavaClass jc3 = new AndroidJavaClass("org.roid.sharp.ILBridge");
            jc3.CallStatic("mediaLoadNative");
        }
    }

    public static int OnGetMediaFlag()
    {
        AndroidJavaClass jc3 = new AndroidJavaClass("org.roid.sharp.ILBridge");
        return jc3.CallStatic<int>("getMediaFlag");
    }

    public static void OnShowVideoAds()
    {
        Debug.Log("lumo--弹出视频广告：");
        AndroidJavaClass jc3 = new AndroidJavaClass("org.roid.sharp.ILBridge");
        jc3.CallStatic("mediaLoadVideo");
    }

    public static void OnShowConfirmVideoAds()
    {
        Debug.Log("lumo--弹出视频广告：");
        AndroidJavaClass jc3 = new AndroidJavaClass("org.roid.sharp.ILBridge");
        jc3.CallStatic("mediaLoadConfirmVideo");
    }

    public static void OnShowScreenVideoAds(int indexborder)
    {
        Debug.Log("lumo--弹出全屏视频广告：" + indexborder);
        if (Random.Range(0, 10) < indexborder)
        {
            AndroidJavaClass jc3 = new AndroidJavaClass("org.roid.sharp.ILBridge");
            jc3.CallStatic("mediaLoadInterVideo");
        }
    }

    public static void OnShowLoopBannerAds(bool istop)
    {
        Debug.Log("lumo--弹出LoopBanner广告：" + istop.ToString());
        AndroidJavaClass jc3 = new AndroidJavaClass("org.roid.sharp.ILBridge");
        jc3.CallStatic("mediaLoopBanner");
    }
}
