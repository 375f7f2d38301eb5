// Stand-in for the ad network SDK: banners are shown and hidden in state only, a full-screen ad is
// printed, and a rewarded ad reports that it was watched to the end.
using System;
using UnityEngine;

public static class AdNetwork
{
    public static bool BannerVisible { get; private set; }

    public static void ShowBanner()
    {
        BannerVisible = true;
    }

    public static void HideBanner()
    {
        BannerVisible = false;
    }

    public static void ShowInterstitial()
    {
        Host.Print("[ad] full-screen ad");
    }

    public static void ShowRewarded(Action<bool> onClosed)
    {
        Host.Print("[ad] rewarded ad watched");
        onClosed(true);
    }
}
