/*
 * Event data for ad callbacks, holding whether the ad succeeded.
 */
using System;

namespace Fentaza.Ads
{
    public class AdsResult : EventArgs
    {
        public AdsResult(bool isSuccess)
        {
            IsSuccess = isSuccess;
        }

        public bool IsSuccess { get; private set; }
    }
}
