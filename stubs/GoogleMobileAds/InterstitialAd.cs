// Stand-in for Google Mobile Ads' InterstitialAd: no ad is drawn; a requested ad reports loaded, and a shown one opens and closes over the next frames; showing is logged.
using System;
using StandIns;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public sealed class InterstitialAd
    {
        bool loaded;
        bool destroyed;

        public InterstitialAd(string adUnitId)
        {
        }

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;

        public void LoadAd(AdRequest request)
        {
            Later(() =>
            {
                loaded = true;
                OnAdLoaded?.Invoke(this, EventArgs.Empty);
            });
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        public void Show()
        {
            if (!loaded)
            {
                return;
            }
            loaded = false;
            Debug.Log("Ads: interstitial shown");
            Later(() =>
            {
                OnAdOpening?.Invoke(this, EventArgs.Empty);
                Later(() => OnAdClosed?.Invoke(this, EventArgs.Empty));
            });
        }

        // A destroyed ad raises no more events.
        public void Destroy()
        {
            destroyed = true;
            loaded = false;
        }

        void Later(Action action)
        {
            StandInRunner.NextFrame(() =>
            {
                if (!destroyed)
                {
                    action();
                }
            });
        }
    }
}
