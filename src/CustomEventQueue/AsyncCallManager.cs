/*
 * Runs queued calls one at a time. QueueAsync adds an entry and starts it if nothing is running.
 * RunNext takes the highest priority and subscribes to its stream. Finish clears the running flag,
 * reports success and starts the next entry. Separately, Subscribe keeps a list of calls for each
 * EventParam type. QueueEvent queues a single entry that runs a snapshot of that list in order
 * through RunEach, where a failing call is logged and the next one runs anyway. The manager lives
 * on a hidden object that survives level loads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;

namespace CustomEventQueue
{
    /// <summary>
    /// Runs queued calls one at a time, highest priority first: the next starts when the last
    /// one's stream completes or fails.
    /// </summary>
    public class AsyncCallManager : HiddenSingleton<AsyncCallManager>
    {
        class QueuedCall
        {
            public Func<EventParam, IObservable<Unit>> call;
            public EventParam param;
            public Action<bool> onComplete;
            public int priority;
        }

        readonly List<QueuedCall> queue = new List<QueuedCall>();
        readonly Dictionary<Type, List<Func<EventParam, IObservable<Unit>>>> subscribers = new Dictionary<Type, List<Func<EventParam, IObservable<Unit>>>>();
        /// <summary>
        /// While this is true, no other entry starts; it clears only when the running stream
        /// completes or errors.
        /// </summary>
        bool running;

        void Awake()
        {
            DontDestroyOnLoad(gameObject);
        }

        public void QueueAsync(Func<EventParam, IObservable<Unit>> call, EventParam param = null, Action<bool> onComplete = null, int priority = 0)
        {
            queue.Add(new QueuedCall { call = call, param = param, onComplete = onComplete, priority = priority });
            RunNext();
        }

        public void Subscribe<T>(Func<EventParam, IObservable<Unit>> call) where T : EventParam
        {
            Calls<T>().Add(call);
        }

        public void Unsubscribe<T>(Func<EventParam, IObservable<Unit>> call) where T : EventParam
        {
            Calls<T>().Remove(call);
        }

        public void ClearQueue<T>() where T : EventParam
        {
            // This empties the subscriber list for T; entries already waiting in the queue stay.
            Calls<T>().Clear();
        }

        /// <summary>
        /// Queues one run of every call subscribed to T, one after another, then onComplete.
        /// </summary>
        public void QueueEvent<T>(EventParam param, Action onComplete) where T : EventParam
        {
            QueueAsync(e => Observable.Create<Unit>(observer =>
            {
                // The copy fixes this run's calls, so subscribing or unsubscribing during the run
                // only affects later events.
                RunEach(Calls<T>().ToList(), 0, e, observer);
                return Disposable.Empty;
            }), param, ok =>
            {
                if (onComplete != null)
                {
                    onComplete();
                }
            });
        }

        List<Func<EventParam, IObservable<Unit>>> Calls<T>()
        {
            if (!subscribers.ContainsKey(typeof(T)))
            {
                subscribers[typeof(T)] = new List<Func<EventParam, IObservable<Unit>>>();
            }
            return subscribers[typeof(T)];
        }

        static void RunEach(List<Func<EventParam, IObservable<Unit>>> calls, int index, EventParam param, IObserver<Unit> observer)
        {
            // Past the last call, one Unit is emitted and the stream completes, which makes
            // RunNext's Finish report success. With two subscribers, indexes 0 and 1 run, then
            // index 2 equals Count.
            if (index == calls.Count)
            {
                observer.OnNext(Unit.Default);
                observer.OnCompleted();
                return;
            }
            // Each call starts only from the previous call's error or completion callback, so they
            // never overlap.
            calls[index](param).Subscribe(x => { }, e =>
            {
                Debug.LogException(e);
                RunEach(calls, index + 1, param, observer);
            }, () => RunEach(calls, index + 1, param, observer));
        }

        void RunNext()
        {
            if (running || queue.Count == 0)
            {
                return;
            }
            // OrderByDescending is stable, so with priorities [0, 5, 5] the first-added 5 runs,
            // and equal priorities run in the order they were queued.
            QueuedCall next = queue.OrderByDescending(q => q.priority).First();
            // The entry is removed before it runs, so the RunNext in Finish cannot pick it again.
            queue.Remove(next);
            running = true;
            // A stream that completes during Subscribe runs Finish, and the next entry, before
            // this line returns.
            next.call(next.param).Subscribe(x => { }, e =>
            {
                Debug.LogException(e);
                Finish(next, false);
            }, () => Finish(next, true));
        }

        void Finish(QueuedCall call, bool success)
        {
            // The flag is cleared before onComplete, so a call queued from onComplete can start at
            // once, still chosen by priority among all waiting entries.
            running = false;
            if (call.onComplete != null)
            {
                call.onComplete(success);
            }
            RunNext();
        }
    }
}
