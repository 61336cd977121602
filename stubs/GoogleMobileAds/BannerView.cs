// Stand-in for Google Mobile Ads' BannerView: no banner is drawn; a requested banner reports loaded on the next frame (failed, while a test's own call says so); a destroyed one raises no more events; it keeps whether it is shown, and logs showing and hiding.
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

        // Tests only: while set, each banner requested in this run fails to load.
        public static bool FailLoadsForTest
        {
            get { return StandInRunner.Session<Failing>().Loads; }
            set { StandInRunner.Session<Failing>().Loads = value; }
        }

        public void LoadAd(AdRequest request)
        {
            if (FailLoadsForTest)
            {
                StandInRunner.NextFrame(() =>
                {
                    if (!destroyed)
                    {
                        OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs());
                    }
                });
                return;
            }
            StandInRunner.NextFrame(() =>
            {
                if (!destroyed)
                {
                    OnAdLoaded?.Invoke(this, EventArgs.Empty);
                }
            });
        }

        bool destroyed;

        // A destroyed banner raises no more events.
        public void Destroy()
        {
            destroyed = true;
            IsShown = false;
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

        sealed class Failing
        {
            public bool Loads;
        }
    }
}
