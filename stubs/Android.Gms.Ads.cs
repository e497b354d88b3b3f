// Stand-in for Google's mobile ads library (Android.Gms.Ads), which can't be had here: no ad is
// fetched or drawn. An interstitial is loaded as soon as it is asked to load, and showing it prints
// a line in place of the ad.
using System;
using Android.Content;

namespace Android.Gms.Ads
{
    public abstract class AdListener
    {
        public virtual void OnAdLoaded()
        {
        }

        public virtual void OnAdClosed()
        {
        }

        public virtual void OnAdOpened()
        {
        }
    }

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
        public string AdUnitId { get; set; }
        public AdListener AdListener { get; set; }
        public bool IsLoaded { get; private set; }

        public InterstitialAd(Context context)
        {
        }

        public void LoadAd(AdRequest request)
        {
            IsLoaded = true;
            if (AdListener != null)
                AdListener.OnAdLoaded();
        }

        public void Show()
        {
            if (AdListener != null)
                AdListener.OnAdOpened();
            Console.WriteLine("An interstitial ad was shown");
            // Unloaded before the listener hears of the close, so a listener may load the next ad.
            IsLoaded = false;
            if (AdListener != null)
                AdListener.OnAdClosed();
        }
    }
}
