namespace CustomEventQueue
{
    /// <summary>
    /// What a queued call is handed; each kind of queued event derives from it.
    /// </summary>
    public class EventParam
    {
    }
}
