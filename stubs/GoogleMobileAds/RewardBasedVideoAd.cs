// Stand-in for Google Mobile Ads' RewardBasedVideoAd: no video is played; a requested ad reports loaded on the next frame (failed, while a test's own call says so); a shown ad opens, is watched to the end and closes over the next frames; showing is logged.
using System;
using StandIns;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public sealed class RewardBasedVideoAd
    {
        bool loaded;

        RewardBasedVideoAd()
        {
        }

        // One instance per run of the engine.
        public static RewardBasedVideoAd Instance
        {
            get { return StandInRunner.Session<Holder>().Ad; }
        }

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdStarted;
        public event EventHandler<EventArgs> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        // Tests only: while set, each load requested in this run fails.
        public static bool FailLoadsForTest
        {
            get { return StandInRunner.Session<Holder>().FailLoads; }
            set { StandInRunner.Session<Holder>().FailLoads = value; }
        }

        public void LoadAd(AdRequest request, string adUnitId)
        {
            if (FailLoadsForTest)
            {
                StandInRunner.NextFrame(() => OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs()));
                return;
            }
            StandInRunner.NextFrame(() =>
            {
                loaded = true;
                OnAdLoaded?.Invoke(this, EventArgs.Empty);
            });
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        // No mediation network served the ad.
        public string MediationAdapterClassName()
        {
            return null;
        }

        public void Show()
        {
            if (!loaded)
            {
                return;
            }
            loaded = false;
            Debug.Log("Ads: rewarded video shown");
            StandInRunner.NextFrame(() =>
            {
                OnAdOpening?.Invoke(this, EventArgs.Empty);
                OnAdStarted?.Invoke(this, EventArgs.Empty);
                StandInRunner.NextFrame(() =>
                {
                    OnAdRewarded?.Invoke(this, EventArgs.Empty);
                    StandInRunner.NextFrame(() => OnAdClosed?.Invoke(this, EventArgs.Empty));
                });
            });
        }

        sealed class Holder
        {
            public readonly RewardBasedVideoAd Ad = new RewardBasedVideoAd();
            public bool FailLoads;
        }
    }
}
