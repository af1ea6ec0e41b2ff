// Stand-in for the Fentaza studio SDK's social layer: the invite view is only logged.
using UnityEngine;

namespace Fentaza.Social
{
    public static class TTSocial
    {
        public static class Facebook
        {
            public static void ShowInviteFriendsView(string title, string message)
            {
                Debug.Log("Invite friends view: " + title + " - " + message);
            }
        }
    }
}
