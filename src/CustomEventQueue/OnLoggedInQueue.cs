namespace CustomEventQueue
{
    /// <summary>
    /// Queued after every login; its subscribers fetch what depends on the player.
    /// </summary>
    public class OnLoggedInQueue : EventParam
    {
    }
}
