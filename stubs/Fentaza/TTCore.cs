// Stand-in for the Fentaza studio SDK's core: init answers on a later frame, then reports the ad
// network ready and starts the backend's auto-login.
using System;
using Fentaza.Ads;
using KadoSaku.Api;
using UnityEngine;

namespace Fentaza.Core
{
    public static class TTCore
    {
        public static void Init(Action<bool, Exception> callback)
        {
            GameLoop.Post(() =>
            {
                callback(true, null);
                if (TTAds.InitAdsComplete != null)
                {
                    TTAds.InitAdsComplete(true);
                }
                KS.Authentication.AutoLogin();
            });
        }
    }
}
