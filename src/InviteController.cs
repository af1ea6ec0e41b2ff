/*
 * Opens the Facebook invite-friends view and logs one invite share when the player is logged in;
 * otherwise it only shows the login page, with an empty callback.
 */
using KadoSaku.Api;
using UnityEngine;
using Fentaza.Social;

public class InviteController : MonoBehaviour 
{
    public void ShowInviteView()
    {
        if(KS.IsLogin)
        {
            TTSocial.Facebook.ShowInviteFriendsView("Cooking Blitz", "Main Yuk");
            AnalyticsManager.SendSocialShare(Analytics.SocialSource.inviteFriends, 1);
        }
        else
        {
            KSAdapter.ShowLoginPage((a)=>{ });
        }
    }
}
