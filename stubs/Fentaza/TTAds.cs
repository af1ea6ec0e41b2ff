// Stand-in for the Fentaza studio SDK's ad network: an ad is filled after a short wait and a
// filled one plays through to the end; every answer comes on a later frame. No ads are shown.
using System;
using UnityEngine;

namespace Fentaza.Ads
{
    public static class TTAds
    {
        public const float FillTime = 0.5f;
        public static Action<bool> InitAdsComplete;
        public static readonly Placement Video = new Placement("video");
        public static readonly Placement RewardedVideo = new Placement("rewarded video");
        public static readonly Placement Interstitial = new Placement("interstitial");
        public static readonly Placement Banner = new Placement("banner");

        static bool failFills;

        /// <summary>
        /// For the host and the tests: with true, every fill fails until this is called again with false.
        /// </summary>
        public static void FailFills(bool fail)
        {
            failFills = fail;
        }

        public class Placement
        {
            readonly string kind;
            bool filled;

            internal Placement(string kind)
            {
                this.kind = kind;
            }

            public bool IsShowing { get; private set; }

            public void Cache(EventHandler<AdsResult> callback)
            {
                GameLoop.Post(() =>
                {
                    filled = !failFills;
                    callback(this, new AdsResult(filled));
                }, FillTime);
            }

            public void Show(Action onComplete, Action onClosed, EventHandler<AdsResult> callback = null)
            {
                Play(onComplete, onClosed, callback);
            }

            public void Show(Action<AdsReward> onRewarded, Action onClosed, EventHandler<AdsResult> callback = null)
            {
                Play(() => onRewarded(new AdsReward()), onClosed, callback);
            }

            /// <summary>
            /// A banner is filled and stays shown until destroyed.
            /// </summary>
            public void Show(EventHandler<AdsResult> callback = null)
            {
                Cache((sender, e) =>
                {
                    IsShowing = e.IsSuccess;
                    Debug.Log(kind + (IsShowing ? " shown" : " not filled"));
                    if (callback != null)
                    {
                        callback(this, e);
                    }
                });
            }

            public void Destroy()
            {
                IsShowing = filled = false;
                Debug.Log(kind + " destroyed");
            }

            void Play(Action onComplete, Action onClosed, EventHandler<AdsResult> callback)
            {
                bool played = filled;
                filled = false;
                Debug.Log(kind + (played ? " playing" : " not filled"));
                GameLoop.Post(() =>
                {
                    if (played)
                    {
                        onComplete();
                        onClosed();
                    }
                    if (callback != null)
                    {
                        callback(this, new AdsResult(played));
                    }
                }, FillTime);
            }
        }
    }
}
