/*
 * One shared Messenger keeps a handler list for each message type. TriggerMessage looks up the
 * message's exact runtime type, so handlers subscribed to a base type never receive derived
 * messages. It calls a copy of the list, so handlers may subscribe or unsubscribe while it runs.
 * What handlers return is ignored.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mercury.Event
{
    /// <summary>
    /// Hands each triggered message to the handlers subscribed to its type.
    /// </summary>
    public class Messenger
    {
        public static readonly Messenger Instance = new Messenger();

        readonly Dictionary<Type, List<Func<BaseMessage, bool>>> handlers = new Dictionary<Type, List<Func<BaseMessage, bool>>>();

        public void Subscribe<T>(Func<BaseMessage, bool> handler) where T : BaseMessage
        {
            if (!handlers.ContainsKey(typeof(T)))
            {
                handlers[typeof(T)] = new List<Func<BaseMessage, bool>>();
            }
            // The same handler added twice is called twice, and each Unsubscribe removes only one
            // copy.
            handlers[typeof(T)].Add(handler);
        }

        public void Unsubscribe<T>(Func<BaseMessage, bool> handler) where T : BaseMessage
        {
            if (handlers.ContainsKey(typeof(T)))
            {
                handlers[typeof(T)].Remove(handler);
            }
        }

        public void TriggerMessage(BaseMessage message)
        {
            List<Func<BaseMessage, bool>> list;
            // A message type with no subscribers is silently dropped.
            if (handlers.TryGetValue(message.GetType(), out list))
            {
                foreach (Func<BaseMessage, bool> handler in list.ToList())
                {
                    handler(message);
                }
            }
        }
    }
}
