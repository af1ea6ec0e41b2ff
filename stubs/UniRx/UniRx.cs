// Stand-in for UniRx: the few reactive types the scripts call, over System.IObservable and the
// engine stand-in's player loop.
using System;
using System.Collections;
using System.Threading;
using UnityEngine;

namespace UniRx
{
    public struct Unit
    {
        public static readonly Unit Default = new Unit();
    }

    public static class Disposable
    {
        public static readonly IDisposable Empty = new EmptyDisposable();

        class EmptyDisposable : IDisposable
        {
            public void Dispose()
            {
            }
        }
    }

    public static class Observable
    {
        public static IObservable<T> Create<T>(Func<IObserver<T>, IDisposable> subscribe)
        {
            return new AnonymousObservable<T>(subscribe);
        }

        /// <summary>
        /// Runs the coroutine on subscription; emits once and completes when it ends.
        /// </summary>
        public static IObservable<Unit> FromCoroutine(Func<IEnumerator> coroutine)
        {
            return FromCoroutine<Unit>((observer, token) => coroutine());
        }

        public static IObservable<T> FromCoroutine<T>(Func<IObserver<T>, CancellationToken, IEnumerator> coroutine)
        {
            return Create<T>(observer =>
            {
                // Disposing the subscription does nothing here and the token is never cancelled,
                // so the coroutine runs on; in UniRx, disposing cancels the token and stops the
                // coroutine.
                GameLoop.StartCoroutine(ThenComplete(coroutine(observer, CancellationToken.None), observer), null);
                return Disposable.Empty;
            });
        }

        static IEnumerator ThenComplete<T>(IEnumerator coroutine, IObserver<T> observer)
        {
            yield return coroutine;
            observer.OnNext(default(T));
            observer.OnCompleted();
        }

        /// <summary>
        /// A yield instruction that holds a coroutine until the stream completes or fails.
        /// </summary>
        public static IEnumerator ToYieldInstruction<T>(this IObservable<T> source)
        {
            bool finished = false;
            // An error only ends the wait here; UniRx's ToYieldInstruction rethrows it in the
            // waiting coroutine by default.
            source.Subscribe(x => { }, e => finished = true, () => finished = true);
            while (!finished)
            {
                yield return null;
            }
        }

        public static IDisposable Subscribe<T>(this IObservable<T> source)
        {
            // Errors are only logged here; in UniRx, a Subscribe with no onError handler rethrows
            // them.
            return source.Subscribe(x => { }, e => Debug.LogException(e), () => { });
        }

        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext)
        {
            return source.Subscribe(onNext, e => Debug.LogException(e), () => { });
        }

        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext, Action<Exception> onError, Action onCompleted)
        {
            return source.Subscribe(new AnonymousObserver<T>(onNext, onError, onCompleted));
        }

        class AnonymousObservable<T> : IObservable<T>
        {
            readonly Func<IObserver<T>, IDisposable> subscribe;

            public AnonymousObservable(Func<IObserver<T>, IDisposable> subscribe)
            {
                this.subscribe = subscribe;
            }

            public IDisposable Subscribe(IObserver<T> observer)
            {
                return subscribe(observer);
            }
        }

        /// <summary>
        /// Passes on values until the stream completes or fails, and nothing after that.
        /// </summary>
        class AnonymousObserver<T> : IObserver<T>
        {
            readonly Action<T> onNext;
            readonly Action<Exception> onError;
            readonly Action onCompleted;
            bool stopped;

            public AnonymousObserver(Action<T> onNext, Action<Exception> onError, Action onCompleted)
            {
                this.onNext = onNext;
                this.onError = onError;
                this.onCompleted = onCompleted;
            }

            public void OnNext(T value)
            {
                if (!stopped)
                {
                    onNext(value);
                }
            }

            public void OnError(Exception error)
            {
                if (!stopped)
                {
                    stopped = true;
                    onError(error);
                }
            }

            public void OnCompleted()
            {
                if (!stopped)
                {
                    stopped = true;
                    onCompleted();
                }
            }
        }
    }

    public static class MainThreadDispatcher
    {
        /// <summary>
        /// Runs the action on the player loop's next frame.
        /// </summary>
        public static void Post(Action<object> action, object state)
        {
            GameLoop.Post(() => action(state));
        }
    }
}
