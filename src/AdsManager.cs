/*
 * Gives the rest of the game static calls for banner, video and rewarded video ads, and forwards
 * them all to one IAdsViewBuilder that Awake picks and keeps on the persistent singleton. The
 * static methods reach the builder through Instance, so Awake must have run before any of them is
 * called. Builder outcomes come back to VideoCompleted and VideoClosed, which fan out to static
 * delegates. Other classes join those delegates through the public events, so their subscriptions
 * outlive any single AdsManager object.
 */
using UnityEngine;
using Fentaza.Ads;

public class AdsManager : HiddenSingleton<AdsManager> {

    public delegate void OnVideoEndHandler();
    public delegate void OnInstersitialClosedHandler();


    /// <summary>
    /// Set once in Awake and never replaced; every static method dereferences it.
    /// </summary>
    IAdsViewBuilder adsBuilder;

    /// <summary>
    /// Backing delegates for the events below; the add and remove accessors only combine into
    /// these, so a handler added twice runs twice.
    /// </summary>
    static OnVideoEndHandler OnVideCompleted;
    static OnVideoEndHandler OnVideoClosed;
    static OnInstersitialClosedHandler OnInstersitialClosed;

    public static event OnVideoEndHandler OnVideCompleteE {
        add {
            OnVideCompleted += value;
        }
        remove {
            OnVideCompleted -= value;
        }
    }

    public static event OnVideoEndHandler OnVideoClosedE {
        add {
            OnVideoClosed += value;
        }
        remove {
            OnVideoClosed -= value;
        }
    }

    public static event OnInstersitialClosedHandler OnInterstitialClosedE {
        add {
            OnInstersitialClosed += value;
        }
        remove {
            OnInstersitialClosed -= value;
        }
    }
    /// <summary>
    /// Counts show requests made through _ShowVideoAds, not confirmed plays; it is kept only in
    /// memory and starts at 0 for each instance.
    /// </summary>
    int videoCountShown;

    void Awake() {
        // This need to be called here, cannot simply just set this value as inspector property
        // I have no idea why, but unity inspector keep resetting this value to null, this simpler and easier :)
        DontDestroyOnLoad(gameObject);

        adsBuilder = gameObject.GetSafeInterface<IAdsViewBuilder>();

        // A builder already returned by GetSafeInterface wins; otherwise a device with a
        // connection gets KadoSakuAdsBuilder and one without gets PlaceholderAdsBuilder.
        if (adsBuilder == null) {
            if (Utilities.ConnectionCheck.IsConnectionAvailable()) {
                Debug.Log("<color=orange>KadoSakuAds</color>");
                adsBuilder = gameObject.AddComponent<KadoSakuAdsBuilder>();
            } else {
                Debug.Log("<color=orange>Placeholderads</color>");
                adsBuilder = gameObject.AddComponent<PlaceholderAdsBuilder>();
            }
        }

        // Last fallback, so adsBuilder is set before any static call dereferences it.
        if (adsBuilder == null) {
            Debug.LogError("Ads builder not specified, using placeholder");
            adsBuilder = gameObject.AddComponent<PlaceholderAdsBuilder>();
        }

        
    }



    /// <summary>
    /// Returns the flag as read now; when it is false this also starts caching, so this call
    /// reports false and a later poll may report true.
    /// </summary>
    public static bool IsVideoReady() {
        bool isReady = Instance.adsBuilder.IsVideoReady;
        if (!isReady) {
            Instance.adsBuilder.CacheVideoAds();
        }

        return isReady;
    }
    public static bool IsRewardedVideoReady() {
        
        bool isReady = Instance.adsBuilder.IsRewardedVideoReady;
        if (!isReady) {
            Instance.adsBuilder.CacheRewardedVideoAds();
        }
        
        return isReady;
    }

    /// <summary>
    /// Unlike the two video checks, this one starts no caching.
    /// </summary>
    public static bool IsInterstitialReady() {
        return Instance.adsBuilder.IsInterstitialReady;
    }

    public static void CacheAds() {
        Debug.Log("<color=cyan>Caching ads</color>");
        Instance.adsBuilder.CacheRewardedVideoAds();
        Instance.adsBuilder.CacheVideoAds();
    }

    public static int GetVideoShownCount() {
        return Instance.videoCountShown;
    }

    public static void DestroyBannerAds() {
        Instance._DestroyBannerAds();
    }

    public static void ShowAdsBannerAds() {
        Instance._ShowBannerAds();
    }

    public static void ShowVideoAds(bool rewardedVideo = false) {
        Instance._ShowVideoAds(rewardedVideo);
    }


    public void _DestroyBannerAds() {
        adsBuilder.DestroyBannerAds();
    }


    public void _ShowBannerAds() {
        adsBuilder.ShowBannerAds(null);
    }

    public void _ShowVideoAds(bool rewardedVideo) {
        // VideoCompleted is passed as the completion action and is also called from the result
        // callback when e.IsSuccess, so completion subscribers can be reached from either path.
        adsBuilder.ShowVideoAds(VideoCompleted, VideoClosed, (sender, e) => {
            if (e.IsSuccess) {
                Debug.Log("Show video success");
                VideoCompleted();
            }
        }, rewardedVideo);
        // Incremented as soon as the request is handed to the builder, whatever the outcome.
        videoCountShown++;
    }

    private void VideoCompleted() {
        Debug.Log("Video Completed");
        if (OnVideCompleted != null) {
            OnVideCompleted();
        }
    }

    private void VideoClosed() {
        Debug.Log("Video Closed");

        if (OnVideoClosed != null) {
            OnVideoClosed();
        }
    }
}
