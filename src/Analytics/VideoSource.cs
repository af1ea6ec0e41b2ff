/*
 * The source of a video ad reported to analytics.
 */
namespace Analytics
{
    public enum VideoSource { forcedVideo }
}
