/*
 * The contract for an ad source. It exposes readiness flags and caching calls, and shows banner or
 * video ads. Video shows report through a complete action, a closed action and an optional result
 * handler. PlaceholderAdsBuilder implements it.
 */
using System;

namespace Fentaza.Ads
{
    /// <summary>
    /// Caches and shows ads for AdsManager.
    /// </summary>
    public interface IAdsViewBuilder
    {
        bool IsVideoReady { get; }
        bool IsInterstitialReady { get; }
        bool IsRewardedVideoReady { get; }

        void CacheRewardedVideoAds();
        void CacheVideoAds();
        void ShowBannerAds(EventHandler<AdsResult> callback = null);
        void ShowVideoAds(Action OnVideoComplete, Action OnVideoClosed, EventHandler<AdsResult> callback = null, bool rewardedVideo = false);
        void DestroyBannerAds();
    }
}
