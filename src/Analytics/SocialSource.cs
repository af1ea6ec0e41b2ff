/*
 * Where a social share reported to analytics came from.
 */
namespace Analytics
{
    public enum SocialSource { inviteFriends, unlockWorld, getHelp, getLives }
}
