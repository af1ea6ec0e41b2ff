/*
 * Shows a non-rewarded forced video after a set number of stage loads. Each LoadStageMessage
 * raises a counter stored in PlayerPrefs. On QuitStageMessage, once the counter reaches
 * numberOfGameplayToShowAds, the next scene change shows a video if one is ready. Any video
 * completion or close reported by AdsManager resets the counter to 0, and analytics record each
 * forced view and its completion.
 */
using Analytics;
using Mercury;
using Mercury.Event;
using UnityEngine;

public class CookingBlitzAds : HiddenSingleton<CookingBlitzAds> {
    
    private int currentGameplayCount = 0;
    public int numberOfGameplayToShowAds;


    void Start() {
        Messenger.Instance.Subscribe<LoadStageMessage>(OnLoadStage);
        Messenger.Instance.Subscribe<QuitStageMessage>(TryShowVideoAds);

        // GetInt gives 0 when the key is absent, so a first run counts from 0.
        currentGameplayCount = PlayerPrefs.GetInt("gameplay_ads_count");
        // Either completion or close resets the count to 0 and ends a forced video's wait for its
        // completion.
        AdsManager.OnVideCompleteE += OnVideoEnd;
        AdsManager.OnVideoClosedE += OnVideoEnd;
    }

    void OnDestroy() {
        if (Messenger.Instance != null) {
            Messenger.Instance.Unsubscribe<LoadStageMessage>(OnLoadStage);
            Messenger.Instance.Unsubscribe<QuitStageMessage>(TryShowVideoAds);
        }

        AdsManager.OnVideCompleteE -= OnVideoEnd;
        AdsManager.OnVideoClosedE -= OnVideoEnd;
    }

    void Awake() {
        DontDestroyOnLoad(this.gameObject);
    }

    public void ShowVideoAds() {
        // IsVideoReady starts caching when it returns false, so a show skipped here prepares a
        // later one; the counter stays as it is until some video ends.
        if (AdsManager.IsVideoReady()) {
            AdsManager.ShowVideoAds();
            SendVideoAnalytics(VideoState.adsView);
            // Removes itself on the first completion; OnVideoEnd removes it on a close too.
            AdsManager.OnVideCompleteE += OnForcedVideoClosed;
        }
    }

    private void SendVideoAnalytics(VideoState state) {
        AnalyticsManager.SendVideoAds(VideoSource.forcedVideo, AdsManager.GetVideoShownCount(), state, VideoType.unincentiveAds);
    }

    private void OnForcedVideoClosed() {
        SendVideoAnalytics(VideoState.adsComplete);
        AdsManager.OnVideCompleteE -= OnForcedVideoClosed;
    }

    private void OnVideoEnd() {
        AdsManager.OnVideCompleteE -= OnForcedVideoClosed;
        currentGameplayCount = 0;
        PlayerPrefs.SetInt("gameplay_ads_count", currentGameplayCount);
    }

    private bool OnLoadStage(BaseMessage msg) {
        // Pre-increment stores the new count; with numberOfGameplayToShowAds at 3, the third load
        // stores 3.
        PlayerPrefs.SetInt("gameplay_ads_count", ++currentGameplayCount);
        return false;
    }

    private void OnSceneChanged(int sceneIdx) {
        MercuryGame.Instance.onSceneChanged -= OnSceneChanged;
        ShowVideoAds();
    }

    bool TryShowVideoAds(BaseMessage message) {
        // Only arms OnSceneChanged, so the video plays on the next scene change rather than during
        // the quit itself.
        if (currentGameplayCount >= numberOfGameplayToShowAds) {
            MercuryGame.Instance.onSceneChanged += OnSceneChanged;
        }

        return false;
    }

}
