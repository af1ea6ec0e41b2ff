/*
 * Checks the ad manager through the game test harness. After Start it uses the network builder
 * when online and the placeholder builder when offline. Both video kinds report ready, each show
 * raises the complete and closed events and adds to the shown count, and a failed fill is tried
 * again until one succeeds. The last two tests follow the gameplay_ads_count preference across
 * stage messages and level loads: the forced video plays and the count resets only after enough
 * stages and only when a video is ready.
 */
using System.Linq;
using Fentaza.Ads;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class AdsTests : GameTest
{
    int completed, closed;

    /// <summary>
    /// The counters only see events raised after this call.
    /// </summary>
    void CountVideoEnds()
    {
        AdsManager.OnVideCompleteE += () => completed++;
        AdsManager.OnVideoClosedE += () => closed++;
    }

    [Fact]
    public void NetworkVideosPlayThroughAndAreCachedAgain()
    {
        Start();
        Assert.NotNull(Find("AdsManager").GetComponent<KadoSakuAdsBuilder>());
        Assert.True(AdsManager.IsVideoReady());
        Assert.True(AdsManager.IsRewardedVideoReady());
        CountVideoEnds();

        Do("call AdsManager.ShowVideoAds false");
        // The first show's completion count is the unit: the rewarded show must add as many again,
        // so with 1 here, completed reaches 2.
        int plain = completed;
        Assert.True(plain > 0);
        Assert.Equal(1, closed);
        Assert.Equal(1, AdsManager.GetVideoShownCount());
        // One second of game time, in frames of 1/30 s, must be enough for the next video to be
        // cached.
        GameLoop.Run(1f);
        Assert.True(AdsManager.IsVideoReady());

        Do("call AdsManager.ShowVideoAds true");
        Assert.Equal(2 * plain, completed);
        Assert.Equal(2, closed);
        Assert.Equal(2, AdsManager.GetVideoShownCount());
        GameLoop.Run(1f);
        Assert.True(AdsManager.IsRewardedVideoReady());

        Do("call AdsManager.ShowAdsBannerAds");
        Assert.True(TTAds.Banner.IsShowing);
        Do("call AdsManager.DestroyBannerAds");
        Assert.False(TTAds.Banner.IsShowing);
    }

    [Fact]
    public void AFailedFillIsTriedAgainUntilOneSucceeds()
    {
        TTAds.FailFills(true);
        Start();
        // Three seconds of failing fills leave nothing cached; three more seconds after fills
        // succeed must be enough for a retry to fill both kinds.
        GameLoop.Run(3f);
        Assert.False(Find("AdsManager").GetComponent<KadoSakuAdsBuilder>().IsVideoReady);
        TTAds.FailFills(false);
        GameLoop.Run(3f);
        Assert.True(AdsManager.IsVideoReady());
        Assert.True(AdsManager.IsRewardedVideoReady());
    }

    [Fact]
    public void OfflinePlaceholderAdsShowUntilClosed()
    {
        Start(offline: true);
        Assert.NotNull(Find("AdsManager").GetComponent<PlaceholderAdsBuilder>());
        CountVideoEnds();
        Do("call AdsManager.ShowVideoAds false");
        GameObject ads = Find("PlaceholderAds");
        Assert.True(ads.activeSelf);
        string sprite = Find("Image").GetComponent<Image>().sprite.name;
        Assert.StartsWith("dummy_ad_", sprite);
        Do("PlaceholderAds OnClick");
        // The logged address ends with the last character of the sprite name.
        Assert.Contains("OpenURL: https://example.com/ad" + sprite.Last(), log.ToString());
        Do("PlaceholderAds CloseAds");
        Assert.Equal(new[] { 1, 1 }, new[] { completed, closed });
        Assert.False(ads.activeSelf);

        Do("call AdsManager.ShowAdsBannerAds");
        Assert.True(ads.activeSelf);
        Do("call AdsManager.DestroyBannerAds");
        Assert.False(ads.activeSelf);
    }

    [Fact]
    public void AForcedVideoPlaysOnTheLevelAfterEnoughStages()
    {
        Start();
        Do("message LoadStageMessage");
        // The count of 1 is saved before the second Start; it reaches 2 after one more stage,
        // which shows that it carried over.
        PlayerPrefs.Save();
        Start();
        Do("message QuitStageMessage");
        Do("level 1");
        Assert.DoesNotContain("forcedVideo", log.ToString());

        Do("message LoadStageMessage");
        Assert.Equal(2, Pref("gameplay_ads_count"));
        Do("message QuitStageMessage");
        Do("level 1");
        Assert.Contains("forcedVideo 1 adsView unincentiveAds", log.ToString());
        Assert.Contains("forcedVideo 1 adsComplete unincentiveAds", log.ToString());
        Assert.Equal(0, Pref("gameplay_ads_count"));
    }

    [Fact]
    public void WithNoVideoReadyTheNextQualifyingQuitTriesAgain()
    {
        TTAds.FailFills(true);
        Start();
        Do("message LoadStageMessage");
        Do("message LoadStageMessage");
        Do("message QuitStageMessage");
        Do("level 1");
        // With fills failing, no video is shown and the count stays at 2 instead of being reset.
        Assert.DoesNotContain("adsView", log.ToString());
        Assert.Equal(2, Pref("gameplay_ads_count"));

        TTAds.FailFills(false);
        GameLoop.Run(3f);
        Do("message QuitStageMessage");
        Do("level 2");
        Assert.Contains("adsView", log.ToString());
        Assert.Equal(0, Pref("gameplay_ads_count"));
    }
}
