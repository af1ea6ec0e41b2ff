/*
 * The kind of video ad reported to analytics.
 */
namespace Analytics
{
    public enum VideoType { unincentiveAds }
}
