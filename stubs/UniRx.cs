// Stand-in for the UniRx plug-in: the observables the game uses, run on the engine stand-in's
// frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace UniRx
{
    public struct Unit { }

    sealed class Observer<T> : IObserver<T>
    {
        readonly Action<T> onNext;
        public Observer(Action<T> onNext) { this.onNext = onNext; }
        public void OnNext(T value) => onNext(value);
        public void OnError(Exception error) => Debug.LogException(error);
        public void OnCompleted() { }
    }

    sealed class Disposable : IDisposable
    {
        Action dispose;
        public Disposable(Action dispose) { this.dispose = dispose; }
        public void Dispose()
        {
            dispose?.Invoke();
            dispose = null;
        }
    }

    sealed class AnonymousObservable<T> : IObservable<T>
    {
        readonly Func<IObserver<T>, IDisposable> subscribe;
        public AnonymousObservable(Func<IObserver<T>, IDisposable> subscribe) { this.subscribe = subscribe; }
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
            return new Disposable(() => observers.Remove(observer));
        }
    }

    public static class Observable
    {
        /// <summary>Runs the coroutine on the frame loop when subscribed.</summary>
        public static IObservable<Unit> FromCoroutine(Func<IEnumerator> coroutine) =>
            new AnonymousObservable<Unit>(observer =>
            {
                var routine = Engine.Run(coroutine());
                return new Disposable(() => Engine.routines.Remove(routine));
            });

        /// <summary>The current value at once, then once a frame when it changed.</summary>
        public static IObservable<TProperty> ObserveEveryValueChanged<TSource, TProperty>(this TSource source, Func<TSource, TProperty> selector)
            where TSource : class =>
            new AnonymousObservable<TProperty>(observer =>
            {
                var routine = Engine.Run(Watch(source, selector, observer));
                return new Disposable(() => Engine.routines.Remove(routine));
            });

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

        public static IDisposable Subscribe<T>(this IObservable<T> source) => source.Subscribe(new Observer<T>(_ => { }));

        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext) => source.Subscribe(new Observer<T>(onNext));

        /// <summary>Disposes when the GameObject is destroyed.</summary>
        public static T AddTo<T>(this T disposable, GameObject gameObject) where T : IDisposable
        {
            gameObject.onDestroy += disposable.Dispose;
            return disposable;
        }
    }
}
