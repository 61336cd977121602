// Stand-in for Google Mobile Ads' AdRequest, AdSize, AdPosition and AdFailedToLoadEventArgs (no ad network here).
using System;

namespace GoogleMobileAds.Api
{
    public sealed class AdRequest
    {
        AdRequest()
        {
        }

        public sealed class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public sealed class AdSize
    {
        public static readonly AdSize Banner = new AdSize();

        AdSize()
        {
        }
    }

    public enum AdPosition
    {
        Top,
    }

    public sealed class AdFailedToLoadEventArgs : EventArgs
    {
    }
}
