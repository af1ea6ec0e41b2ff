/*
 * Implements IAdsViewBuilder with the scene's PlaceholderAdsBehaviour. Show finds the behaviour
 * even while it is inactive, sets its ad type and close callback, and activates it. A banner
 * reports success to its callback right away. A video calls its complete action and then its
 * closed action from the close callback, and its result handler is never called.
 */
using System;
using Fentaza.Ads;
using UnityEngine;

/// <summary>
/// Shows the scene's PlaceholderAdsBehaviour in place of the ad network's ads; always ready. A video
/// is reported complete and closed when the player closes it.
/// </summary>
public class PlaceholderAdsBuilder : MonoBehaviour, IAdsViewBuilder
{
    public bool IsVideoReady { get { return true; } }
    public bool IsInterstitialReady { get { return true; } }
    public bool IsRewardedVideoReady { get { return true; } }

    public void CacheRewardedVideoAds()
    {
        Debug.Log("Placeholder ads need no caching");
    }

    public void CacheVideoAds()
    {
        Debug.Log("Placeholder ads need no caching");
    }

    public void ShowBannerAds(EventHandler<AdsResult> callback = null)
    {
        // Closing a banner does nothing further.
        Show(AdsType.Banner, type => { });
        if (callback != null)
        {
            callback(this, new AdsResult(true));
        }
    }

    public void ShowVideoAds(Action OnVideoComplete, Action OnVideoClosed, EventHandler<AdsResult> callback = null, bool rewardedVideo = false)
    {
        Show(rewardedVideo ? AdsType.RewardedVideo : AdsType.Video, type =>
        {
            OnVideoComplete();
            OnVideoClosed();
        });
    }

    public void DestroyBannerAds()
    {
        PlaceholderAdsBehaviour ads = FindObjectOfType<PlaceholderAdsBehaviour>();
        // Only a banner is hidden here, so a video on screen stays up.
        if (ads != null && ads.adsType == AdsType.Banner)
        {
            ads.gameObject.SetActive(false);
        }
    }

    static void Show(AdsType type, Action<AdsType> onClosed)
    {
        // Inactive objects are searched because Scene leaves the placeholder inactive; if none
        // exists, ads is null and the next line throws.
        PlaceholderAdsBehaviour ads = FindObjectOfType<PlaceholderAdsBehaviour>(true);
        ads.adsType = type;
        // This replaces any earlier close callback, so only the latest ad shown reports its close.
        ads.OnClosed = onClosed;
        ads.gameObject.SetActive(true);
    }
}
