// Stand-in for the RSG promise library: pending, resolved or rejected promises whose handlers run
// when they settle (at once if already settled). A rejection skips to the next Catch.
using System;
using System.Collections.Generic;
using System.Linq;

namespace RSG
{
    /// <summary>
    /// An unsettled promise's Resolve or Reject does not throw here; RSG throws when a promise that
    /// is no longer pending is resolved or rejected again.
    /// </summary>
    public interface IPromise
    {
        IPromise Then(Func<IPromise> onResolved);
        IPromise Then(Action onResolved);
        IPromise Catch(Action<Exception> onRejected);
        void Done(Action onResolved);
        void Done(Action onResolved, Action<Exception> onRejected);
    }

    public interface IPromise<T>
    {
        IPromise Then(Action<T> onResolved);
        IPromise<U> Then<U>(Func<T, IPromise<U>> onResolved);
        void Done(Action<T> onResolved);
    }

    public class Promise : Promise<object>, IPromise
    {
        public void Resolve()
        {
            Resolve(null);
        }

        public IPromise Then(Func<IPromise> onResolved)
        {
            Promise next = new Promise();
            Settle(x => ((Promise)onResolved()).Forward(y => next.Resolve(), next), next);
            return next;
        }

        public IPromise Then(Action onResolved)
        {
            return Then(() =>
            {
                onResolved();
                return Resolved();
            });
        }

        public IPromise Catch(Action<Exception> onRejected)
        {
            Promise next = new Promise();
            Listen(() =>
            {
                if (error != null)
                {
                    onRejected(error);
                }
                next.Resolve();
            });
            return next;
        }

        public void Done(Action onResolved)
        {
            Done(x => onResolved());
        }

        public void Done(Action onResolved, Action<Exception> onRejected)
        {
            Catch(onRejected);
            Done(onResolved);
        }

        /// <summary>
        /// Calls each function only after the promise of the one before it resolves.
        /// </summary>
        public static IPromise Sequence(IEnumerable<Func<IPromise>> fns)
        {
            return fns.Aggregate((IPromise)Resolved(), (chain, fn) => chain.Then(fn));
        }

        static Promise Resolved()
        {
            Promise p = new Promise();
            p.Resolve();
            return p;
        }
    }

    public class Promise<T> : IPromise<T>
    {
        readonly List<Action> listeners = new List<Action>();
        bool settled;
        T value;
        protected Exception error;

        public void Resolve(T value)
        {
            this.value = value;
            Finish();
        }

        public void Reject(Exception ex)
        {
            error = ex;
            Finish();
        }

        public IPromise Then(Action<T> onResolved)
        {
            Promise next = new Promise();
            Settle(x =>
            {
                onResolved(x);
                next.Resolve();
            }, next);
            return next;
        }

        public IPromise<U> Then<U>(Func<T, IPromise<U>> onResolved)
        {
            Promise<U> next = new Promise<U>();
            Settle(x => ((Promise<U>)onResolved(x)).Forward(next.Resolve, next), next);
            return next;
        }

        /// <summary>
        /// A rejection that reaches this Done is dropped silently here; RSG passes it on to its
        /// Promise.UnhandledException event.
        /// </summary>
        public void Done(Action<T> onResolved)
        {
            Listen(() =>
            {
                if (error == null)
                {
                    onResolved(value);
                }
            });
        }

        /// <summary>
        /// On resolution runs onResolved; a rejection, or an exception it throws, rejects next.
        /// </summary>
        protected void Settle<U>(Action<T> onResolved, Promise<U> next)
        {
            Forward(x =>
            {
                try
                {
                    onResolved(x);
                }
                catch (Exception ex)
                {
                    next.Reject(ex);
                }
            }, next);
        }

        /// <summary>
        /// When this settles: its value to onResolved, or its rejection to next.
        /// </summary>
        internal void Forward<U>(Action<T> onResolved, Promise<U> next)
        {
            Listen(() =>
            {
                if (error != null)
                {
                    next.Reject(error);
                }
                else
                {
                    onResolved(value);
                }
            });
        }

        protected void Listen(Action listener)
        {
            if (settled)
            {
                listener();
            }
            else
            {
                listeners.Add(listener);
            }
        }

        void Finish()
        {
            if (settled)
            {
                return;
            }
            settled = true;
            foreach (Action listener in listeners)
            {
                listener();
            }
        }
    }
}
