// Stand-in for Google Mobile Ads' BannerView: no banner is drawn; a requested banner reports loaded on the next frame.
using System;
using StandIns;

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

        // Nothing is drawn, so showing and hiding change nothing on screen.
        public void Show()
        {
        }

        public void Hide()
        {
        }
    }
}
