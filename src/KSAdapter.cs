using System;
using System.Collections.Generic;
using CustomEventQueue;
using KadoSaku.Api;

/// <summary>
/// The game's front for the KadoSaku login, profile and friend list.
/// </summary>
public static class KSAdapter
{
    public static bool IsLogin
    {
        get { return KS.IsLogin; }
    }

    /// <summary>
    /// After a login, OnLoggedInQueue is queued so its subscribers fetch the player's data.
    /// </summary>
    public static void ShowLoginPage(Action<bool> onComplete)
    {
        KS.Authentication.Login(result =>
        {
            if (result.IsSuccess)
            {
                AsyncCallManager.Instance.QueueEvent<OnLoggedInQueue>(new OnLoggedInQueue(), null);
            }
            if (onComplete != null)
            {
                onComplete(result.IsSuccess);
            }
        });
    }

    public static IPlayerModel GetPlayerProfileModel()
    {
        return KS.Profile;
    }

    /// <summary>
    /// Hands back the player's friends; an empty list when they cannot be fetched.
    /// </summary>
    public static void GetKadoSakuFriendsStream(Action<List<IPlayerModel>> onComplete)
    {
        KS.Friend.GetFriendList(result => onComplete(result.Friends ?? new List<IPlayerModel>()));
    }
}
