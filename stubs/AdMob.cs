// Stand-in for the AdMob plug-in for Android, an ad service that is not rebuilt: it keeps one interstitial and
// writes a line where a phone would show an ad.
using System;

public enum AdMobAndroidAd { Banner }

public enum AdMobAdPlacement { bottom }

public static class AdMobAndroid
{
    static bool interstitialReady;

    public static void requestInterstital(string adUnitId) { interstitialReady = true; }

    public static bool isInterstitalReady() { return interstitialReady; }

    public static void displayInterstital()
    {
        interstitialReady = false;
        Console.WriteLine("[ad] interstitial");
    }

    public static void createBanner(string adUnitId, AdMobAndroidAd adType, AdMobAdPlacement placement)
    {
        Console.WriteLine("[ad] " + adType + " at the " + placement);
    }
}
