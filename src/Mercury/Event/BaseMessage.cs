/*
 * The root of every message; Messenger keys handlers by a message's exact runtime type.
 */
namespace Mercury.Event
{
    public class BaseMessage
    {
    }
}
