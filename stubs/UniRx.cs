// Stand-in for the UniRx plug-in: the observables the game uses, run on the engine stand-in's
// frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace UniRx
{
    public struct Unit { }

    sealed class Subscription<T> : IObserver<T>, IDisposable
    {
        public Action<T> onNext;
        public Action dispose;
        public void OnNext(T value) => onNext(value);
        /// <summary>
        /// An error is only logged here, whereas UniRx's Subscribe without an onError rethrows it.
        /// </summary>
        public void OnError(Exception error) => Debug.LogException(error);
        public void OnCompleted() { }
        public void Dispose() => dispose?.Invoke();
    }

    sealed class Source<T> : IObservable<T>
    {
        public Func<IObserver<T>, IDisposable> subscribe;
        public IDisposable Subscribe(IObserver<T> observer) => subscribe(observer);
    }

    /// <summary>Subscribers get the current value at once, then each change.</summary>
    public class ReactiveProperty<T> : IObservable<T>
    {
        readonly List<IObserver<T>> observers = new List<IObserver<T>>();
        T value;

        public T Value
        {
            get => value;
            set
            {
                if (EqualityComparer<T>.Default.Equals(this.value, value)) return;
                this.value = value;
                foreach (var observer in observers.ToArray()) observer.OnNext(value);
            }
        }

        public IDisposable Subscribe(IObserver<T> observer)
        {
            observers.Add(observer);
            observer.OnNext(value);
            return new Subscription<T> { dispose = () => observers.Remove(observer) };
        }
    }

    public static class Observable
    {
        /// <summary>
        /// Observers of FromCoroutine get nothing when the coroutine ends, whereas UniRx sends Unit
        /// and then OnCompleted.
        /// </summary>
        static IObservable<T> OnFrames<T>(Func<IObserver<T>, IEnumerator> routine) => new Source<T>
        {
            subscribe = observer =>
            {
                var coroutine = Engine.Run(routine(observer));
                return new Subscription<T> { dispose = () => Engine.routines.Remove(coroutine) };
            }
        };

        /// <summary>Runs the coroutine on the frame loop when subscribed.</summary>
        public static IObservable<Unit> FromCoroutine(Func<IEnumerator> coroutine) => OnFrames<Unit>(_ => coroutine());

        /// <summary>The current value at once, then once a frame when it changed.</summary>
        public static IObservable<TProperty> ObserveEveryValueChanged<TSource, TProperty>(this TSource source, Func<TSource, TProperty> selector)
            where TSource : class => OnFrames<TProperty>(observer => Watch(source, selector, observer));

        static IEnumerator Watch<TSource, TProperty>(TSource source, Func<TSource, TProperty> selector, IObserver<TProperty> observer)
        {
            var last = selector(source);
            observer.OnNext(last);
            while (true)
            {
                yield return null;
                var current = selector(source);
                if (EqualityComparer<TProperty>.Default.Equals(current, last)) continue;
                last = current;
                observer.OnNext(current);
            }
        }

        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext = null) =>
            source.Subscribe(new Subscription<T> { onNext = onNext ?? (_ => { }) });

        /// <summary>Disposes when the GameObject is destroyed.</summary>
        public static T AddTo<T>(this T disposable, GameObject gameObject) where T : IDisposable
        {
            gameObject.onDestroy += disposable.Dispose;
            return disposable;
        }
    }
}
