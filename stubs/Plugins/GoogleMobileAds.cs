// Stand-in for the Google Mobile Ads Unity plugin (GoogleMobileAds.Api). No ad network is reached: a load
// succeeds at once and Show prints that the interstitial shows.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            public Builder AddTestDevice(string deviceId) { return this; }
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; }
    }

    public class InterstitialAd
    {
        private readonly string unitId;
        private bool loaded;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<EventArgs> OnAdOpening;

        public InterstitialAd(string unitId) { this.unitId = unitId; }

        public void LoadAd(AdRequest request)
        {
            loaded = true;
            if (OnAdLoaded != null) OnAdLoaded(this, EventArgs.Empty);
        }

        public void Show()
        {
            if (!loaded) return;
            Debug.Log("interstitial shows: " + unitId);
            if (OnAdOpening != null) OnAdOpening(this, EventArgs.Empty);
        }
    }

    public class BannerView { }
}
