// Stand-in for the Google Mobile Ads SDK's types, which are not rebuilt here: empty, as only
// src/GoogleMobileAds/Common/IAdLoaderClient.cs names them and nothing loads an ad.
using System;

namespace GoogleMobileAds.Api
{
    public class AdRequest { }

    public class CustomNativeEventArgs : EventArgs { }

    public class AdFailedToLoadEventArgs : EventArgs { }
}
