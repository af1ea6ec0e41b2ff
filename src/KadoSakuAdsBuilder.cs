/*
 * Implements IAdsViewBuilder on top of TTAds and keeps one video and one rewarded video cached.
 * Caching starts when TTAds reports init complete and again on each level load. Each cache request
 * is guarded by a ready flag and an in-progress flag, and its reply is moved to Unity's main
 * thread through MainThreadDispatcher. A failed request clears the in-progress flag and retries
 * after two seconds. Showing a video clears its ready flag at once, and closing it caches the next
 * one.
 */
using UnityEngine;
using System.Collections;
using Fentaza.Ads;
using UniRx;

public class KadoSakuAdsBuilder : MonoBehaviour, IAdsViewBuilder {

    string bannerAdsId;

    /// <summary>
    /// True while a cache request is outstanding, so repeated calls during that time send no second
    /// request.
    /// </summary>
    bool isCachingRewardedVideo;
    bool isCachingVideo;

    /// <summary>
    /// One WaitForSeconds is reused by every retry, so retries allocate no new wait object.
    /// </summary>
    WaitForSeconds coroutineWait = new WaitForSeconds(2);

    void Awake() {
        IsVideoReady = false;
        IsInterstitialReady = false;

        // Initial caching starts from OnInitAdsComplete once TTAds reports init finished.
        TTAds.InitAdsComplete = OnInitAdsComplete;
    }

    /// <summary>
    /// Unity calls this after each scene load; the guards in the cache methods make it do nothing
    /// for a format already ready or loading.
    /// </summary>
    void OnLevelWasLoaded() {
        CacheRewardedVideoAds();
        CacheVideoAds();
    }

    #region IAdsViewBuilder implementation
    public bool IsVideoReady {
        get;
        private set;
    }

    public bool IsInterstitialReady {
        get;
        private set;
    }

    public bool IsRewardedVideoReady {
        get;
        private set;
    }

    public void CacheRewardedVideoAds() {
        // For example, two calls in a row send one request, since the first sets
        // isCachingRewardedVideo before the reply arrives; once the ad is ready, further calls do
        // nothing until a show clears the flag.
        if (!IsRewardedVideoReady && !isCachingRewardedVideo) {
            isCachingRewardedVideo = true;
            TTAds.RewardedVideo.Cache((object sender, AdsResult e) => {
                // Posting to the main thread keeps the flag updates and the coroutine start on
                // Unity's main thread, whatever thread the reply comes on.
                UniRx.MainThreadDispatcher.Post((x) => {
                    Debug.Log("<color=orange>Caching rewarded video ads</color>");

                    if (e.IsSuccess) {
                        IsRewardedVideoReady = true;
                        isCachingRewardedVideo = false;
                        Debug.Log("<color=orange>Rewarded video caching complete</color>");
                    } else {
                        Debug.Log("<color=orange>Rewarded video caching failed, retrying...</color>");
                        // The in-progress flag must be cleared before the retry, or the guard
                        // would block the call that waitAndCache makes two seconds later.
                        isCachingRewardedVideo = false;
                        IsRewardedVideoReady = false;

                        UniRx.Observable.FromCoroutine(() => waitAndCache(CacheRewardedVideoAds))
                            .Subscribe();
                        
                    }
                }, new object());
            });
        }
    }

    public void CacheInterstitial() {
        // Unlike the video methods this has no guard flags, and OnCacheInterstitialComplete
        // retries at once on failure, with no delay.
        TTAds.Interstitial.Cache(OnCacheInterstitialComplete);
        Debug.Log("<color=orange>Interstitial caching complete</color>");
    }

    public void CacheVideoAds() {
        if (!IsVideoReady && !isCachingVideo) {
            isCachingVideo = true;
            TTAds.Video.Cache((object sender, AdsResult e) => {
                UniRx.MainThreadDispatcher.Post((x) => {
                    Debug.Log("<color=orange>Caching video ads</color>");

                    if (e.IsSuccess) {
                        IsVideoReady = true;
                        isCachingVideo = false;
                        Debug.Log("<color=orange>Video caching complete</color>");
                    } else {
                        isCachingVideo = false;
                        IsVideoReady = false;
                        
                        UniRx.Observable.FromCoroutine(() => waitAndCache(CacheVideoAds))
                            .Subscribe();

                        Debug.Log("<color=orange>Video caching failed</color>");
                    }
                }, new object());
            });
        }
    }
    /// <summary>
    /// Waits the shared two seconds, then calls the given cache method, which checks its own guard
    /// again.
    /// </summary>
    IEnumerator waitAndCache(System.Action cacheFunction) {
        yield return coroutineWait;
        cacheFunction();
    }
    public void ShowBannerAds(System.EventHandler<AdsResult> callback = null) {
        TTAds.Banner.Show(callback);
    }

    public void ShowVideoAds(System.Action OnVideoComplete, System.Action OnVideoClosed, System.EventHandler<AdsResult> callback = null, bool rewardedVideo = false) {
        if (rewardedVideo) {
            // Cleared before showing, so IsRewardedVideoReady reports false during playback and
            // until the recache started on close succeeds.
            IsRewardedVideoReady = false;
            // The three callbacks map as follows: the reward goes to OnVideoComplete, the close
            // goes to OnVideoClosed plus recaching, and the result goes to the optional callback.
            // Each is posted to the main thread.
            TTAds.RewardedVideo.Show((reward) => {
                UniRx.MainThreadDispatcher.Post((obj) => {
                    OnVideoComplete();
                }, null);
            }, () => {
                UniRx.MainThreadDispatcher.Post((obj) => {
                    OnVideoClosed();
                    CacheRewardedVideoAds();
                }, null);
            }, (sender, e) => {
                UniRx.MainThreadDispatcher.Post((arg) => {
                    if (callback != null) {
                        callback(sender, e);
                    }
                }, null);
            });
        } else {
            IsVideoReady = false;
            TTAds.Video.Show(() => {
                UniRx.MainThreadDispatcher.Post((obj) => {
                    OnVideoComplete();
                }, null);
            }, () => {
                UniRx.MainThreadDispatcher.Post((obj) => {
                    OnVideoClosed();
                    CacheVideoAds();
                }, null);
            }, callback);
        }
    }

    public void ShowInterstitial(System.Action OnInteract, System.Action OnClosed, System.EventHandler<AdsResult> callback = null) {
        TTAds.Interstitial.Show(OnInteract, OnClosed, callback);
    }

    public void DestroyBannerAds() {
        TTAds.Banner.Destroy();
    }
    #endregion

    void OnInitAdsComplete(bool obj) {
        // Cache video & rewarded video
        CacheRewardedVideoAds();
        CacheVideoAds();        

    }




    /// <summary>
    /// Same handling as the rewarded lambda in CacheRewardedVideoAds, written as a method that
    /// takes the cache reply.
    /// </summary>
    void OnCacheRewardedVideoComplete(object sender, AdsResult e) {
        UniRx.MainThreadDispatcher.Post((x) => {
            Debug.Log("<color=orange>Caching rewarded video ads</color>");

            if (e.IsSuccess) {
                IsRewardedVideoReady = true;
                isCachingRewardedVideo = false;
                Debug.Log("<color=orange>Rewarded video caching complete</color>");
            } else {
                Debug.Log("<color=orange>Rewarded video caching failed, retrying...</color>");
                isCachingRewardedVideo = false;
                IsRewardedVideoReady = false;
                UniRx.Observable.FromCoroutine<UniRx.Unit>((observer, cancellationToken) => waitAndCache(CacheRewardedVideoAds))
                       .Subscribe();
            }
        }, new object());
    }


    static void onRewarded(AdsReward obj) {
        UniRx.MainThreadDispatcher.Post((arg) => { }, null);
    }



    void OnCacheInterstitialComplete(object sender, AdsResult e) {
        Debug.Log("<color=orange>caching interstitial ads</color>");
        if (e.IsSuccess) {
            IsInterstitialReady = true;
        } else {
            CacheInterstitial();
        }
    }

    /// <summary>
    /// Method form of the video-cache reply handling in CacheVideoAds.
    /// </summary>
    void OnCacheVideoAdsComplete(object sender, AdsResult e) {
        // UniRx used here, MainThreadDispatcher used here so it is executed in the main thread
        UniRx.MainThreadDispatcher.Post((obj) => {
            Debug.Log("<color=orange>Caching video ads</color>");

            if (e.IsSuccess) {
                IsVideoReady = true;
                isCachingVideo = false;
                Debug.Log("<color=orange>Video caching complete</color>");
            } else {
                isCachingVideo = false;
                IsVideoReady = false;
                UniRx.Observable.FromCoroutine<UniRx.Unit>((observer, cancellationToken) => waitAndCache(CacheVideoAds))
                       .Subscribe();
                Debug.Log("<color=orange>Video caching failed</color>");
            }
        }, new object());
        
    }

}
