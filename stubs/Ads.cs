// Stand-ins for the ad services that the game calls: Ads (AdMob interstitials and rewarded videos)
// and AdsLocal (full-screen ads for other apps). Each prints one line where an ad would show.
using System;

public static class Ads {
    public static void ShowAdMobInterstitial() { Console.WriteLine("ad: interstitial"); }

    public static void ShowRewardedVideo() { Console.WriteLine("ad: rewarded video"); }
}

public static class AdsLocal {
    public static void RunOtherAppFullscreenAds() { Console.WriteLine("ad: other app full screen"); }
}
