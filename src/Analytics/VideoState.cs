/*
 * A video ad's stage reported to analytics: viewed or completed.
 */
namespace Analytics
{
    public enum VideoState { adsView, adsComplete }
}
