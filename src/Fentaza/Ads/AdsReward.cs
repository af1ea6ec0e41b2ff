namespace Fentaza.Ads
{
    /// <summary>
    /// What a rewarded video grants once watched to the end.
    /// </summary>
    public class AdsReward
    {
    }
}
