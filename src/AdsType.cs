/// <summary>
/// The kind of ad being shown; PlaceholderAdsBuilder sets it and checks it before hiding a banner.
/// </summary>
public enum AdsType { Video, RewardedVideo, Banner }
