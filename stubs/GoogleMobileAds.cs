// Stand-in for the Google Mobile Ads (AdMob) SDK, GoogleMobileAds.Api: plain, printing each call;
// an interstitial is loaded once LoadAd is called, and Show prints.
using System;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class InterstitialAd
    {
        string adUnitId;
        bool loaded;

        public InterstitialAd(string adUnitId)
        {
            this.adUnitId = adUnitId;
            Console.WriteLine("[AdMob] InterstitialAd " + adUnitId);
        }

        public void LoadAd(AdRequest request)
        {
            loaded = true;
            Console.WriteLine("[AdMob] LoadAd " + adUnitId);
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        public void Show()
        {
            Console.WriteLine("[AdMob] Show interstitial " + adUnitId);
        }
    }
}
