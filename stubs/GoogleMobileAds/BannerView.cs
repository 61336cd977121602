// Stand-in for Google Mobile Ads' BannerView: no banner is drawn; a requested banner reports loaded on the next frame; it keeps whether it is shown, and logs showing and hiding.
using System;
using StandIns;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public sealed class BannerView
    {
        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
        }

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        public void LoadAd(AdRequest request)
        {
            StandInRunner.NextFrame(() => OnAdLoaded?.Invoke(this, EventArgs.Empty));
        }

        // Nothing is drawn; showing and hiding set this and are logged.
        public bool IsShown { get; private set; }

        public void Show()
        {
            IsShown = true;
            Debug.Log("Ads: banner shown");
        }

        public void Hide()
        {
            IsShown = false;
            Debug.Log("Ads: banner hidden");
        }
    }
}
