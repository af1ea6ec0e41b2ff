/*
 * A message with no data; triggering it reaches only its own subscribers.
 */
namespace Mercury.Event
{
    public class QuitStageMessage : BaseMessage
    {
    }
}
