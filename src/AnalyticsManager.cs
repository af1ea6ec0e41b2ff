using Analytics;
using UnityEngine;

/// <summary>
/// No analytics service is named, so each event is written to the log.
/// </summary>
public static class AnalyticsManager
{
    public static void SendSocialShare(SocialSource source, int amount)
    {
        Debug.Log("Analytics social share: " + source + " " + amount);
    }

    public static void SendTransactionLog(CurrencyType currency, int amount, TransactionSource source, string item, bool firstBuyer)
    {
        Debug.Log("Analytics transaction: " + currency + " " + amount + " " + source + " " + item + " first buyer " + firstBuyer);
    }

    public static void SendVideoAds(VideoSource source, int shownCount, VideoState state, VideoType type)
    {
        Debug.Log("Analytics video ads: " + source + " " + shownCount + " " + state + " " + type);
    }
}
