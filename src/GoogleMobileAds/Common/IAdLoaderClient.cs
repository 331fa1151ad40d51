/*
 * Contract for a platform ad loader: LoadAd starts a request, and its outcome arrives through one
 * of the two events.
 */
using System;

using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common
{
    public interface IAdLoaderClient
    {
        event EventHandler<CustomNativeEventArgs> OnCustomNativeTemplateAdLoaded;

        event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        /// <summary>
        /// Makes an ad request.
        /// </summary>
        void LoadAd(AdRequest request);
    }
}
