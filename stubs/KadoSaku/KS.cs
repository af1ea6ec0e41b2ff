// Stand-in for the KadoSaku backend SDK and its game server and sign-in service: one in-memory
// server (KSServer) for this device's player and their friends. Every answer comes on a later
// frame of the engine stand-in's player loop, never inside the call.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace KadoSaku.Api
{
    public static class KS
    {
        public static bool IsLogin { get; internal set; }
        public static readonly GiftingApi Gifting = new GiftingApi();
        public static readonly AuthenticationApi Authentication = new AuthenticationApi();
        public static readonly MailApi Mail = new MailApi();
        public static readonly LeaderboardApi Leaderboard = new LeaderboardApi();
        public static readonly FriendApi Friend = new FriendApi();

        /// <summary>
        /// The logged-in player's profile; null when not logged in.
        /// </summary>
        public static IPlayerModel Profile
        {
            get { return IsLogin ? KSServer.data.player : null; }
        }

        internal static void Answer<T>(Action<T> callback, Result result) where T : class
        {
            GameLoop.Post(() => callback(result as T));
        }
    }

    public class AuthenticationApi
    {
        public event Action<IActionResult> onAutoLoginCompleteEvent;

        /// <summary>
        /// Succeeds when a session is saved on the server; IsLogin follows.
        /// </summary>
        internal void AutoLogin()
        {
            GameLoop.Post(() =>
            {
                KS.IsLogin = KSServer.data.session;
                if (onAutoLoginCompleteEvent != null)
                {
                    onAutoLoginCompleteEvent(new Result { Error = KS.IsLogin ? null : "no saved session" });
                }
            });
        }

        /// <summary>
        /// The login page: the player signs in and the session is saved.
        /// </summary>
        public void Login(Action<IActionResult> callback)
        {
            GameLoop.Post(() =>
            {
                KS.IsLogin = KSServer.data.session = true;
                callback(new Result());
            });
        }

        internal void Reset()
        {
            onAutoLoginCompleteEvent = null;
        }
    }

    public class GiftingApi
    {
        public void GetGiftNotification(Action<IGiftListResult> callback)
        {
            KS.Answer(callback, KS.IsLogin
                ? new Result { GiftList = KSServer.PlayerGifts().Select(g => (IGiftModel)g.Copy()).ToList() }
                : new Result { Error = "not logged in" });
        }

        public void ArchiveGift(string giftId, Action<IActionResult> callback)
        {
            KS.Answer(callback, Take(giftId, false));
        }

        public void AcceptGift(string giftId, Action<IActionResult> callback)
        {
            KS.Answer(callback, Take(giftId, true));
        }

        /// <summary>
        /// One gift per friend, from the player; Dialogue ones wait for the friend's answer.
        /// </summary>
        public void SendGift(GiftRequestModel request, Action<IActionResult> callback)
        {
            string error = !KS.IsLogin ? "not logged in"
                : !KSServer.data.items.ContainsKey(request.ItemId) ? "unknown item " + request.ItemId
                : request.FriendIds.Where(id => KSServer.Friend(id) == null).Select(id => "unknown friend " + id).FirstOrDefault();
            if (error == null)
            {
                foreach (string friendId in request.FriendIds)
                {
                    KSServer.AddGift(request.Type, request.Type == GiftType.Dialogue ? GiftStatus.Pending : GiftStatus.Ended,
                        request.ItemId, KSServer.data.player, KSServer.Friend(friendId));
                }
            }
            KS.Answer(callback, new Result { Error = error });
        }

        static Result Take(string giftId, bool accept)
        {
            GiftModel gift = KS.IsLogin ? KSServer.PlayerGifts().FirstOrDefault(g => g.Id == giftId) : null;
            if (gift == null)
            {
                return new Result { Error = "no gift " + giftId };
            }
            gift.listed = false;
            if (accept)
            {
                gift.Status = GiftStatus.Ended;
            }
            return new Result();
        }
    }

    public class FriendApi
    {
        public void GetFriendList(Action<IFriendListResult> callback)
        {
            KS.Answer(callback, KS.IsLogin
                ? new Result { Friends = KSServer.data.friends.Cast<IPlayerModel>().ToList() }
                : new Result { Error = "not logged in" });
        }
    }

    public class MailApi
    {
        public void CheckAnnouncements(Action<IMailResult> callback)
        {
            KS.Answer(callback, new Result { Announcements = KSServer.data.announcements.ToList() });
        }
    }

    public class LeaderboardApi
    {
        public void GetLeaderboardInfo(string leaderboardId, Action<ILeadeboardInfoResult> callback)
        {
            Dictionary<string, int> scores;
            KS.Answer(callback, KSServer.data.leaderboards.TryGetValue(leaderboardId, out scores)
                ? new Result { Scores = scores }
                : new Result { Error = "no leaderboard " + leaderboardId });
        }
    }
}
