// Stand-in for UniRx's Observable: factories driven by the engine's frames, and the operators the game uses, handed on to System.Reactive.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using Rx = System.Reactive.Linq.Observable;

namespace UniRx
{
    public static class Observable
    {
        public static IObservable<T> Create<T>(Func<IObserver<T>, IDisposable> subscribe) => Rx.Create(subscribe);

        // Runs the coroutine on the dispatcher (engine coroutine rules); emits once and completes when it
        // ends. Disposing stops it.
        public static IObservable<Unit> FromCoroutine(Func<IEnumerator> coroutine)
        {
            return FromCoroutine<Unit>(observer => Publish(coroutine(), observer, false));
        }

        // One step per frame in the dispatcher's Update, whatever the routine yields.
        public static IObservable<Unit> FromMicroCoroutine(Func<IEnumerator> coroutine, bool publishEveryYield = false, FrameCountType frameCountType = FrameCountType.Update)
        {
            return FromMicroCoroutine<Unit>(observer => Publish(coroutine(), observer, publishEveryYield));
        }

        // The frame count since subscription, in each frame's Update.
        public static IObservable<long> EveryUpdate() => EveryGameObjectUpdate();

        public static IObservable<long> EveryGameObjectUpdate()
        {
            return Rx.Defer(() => Rx.Select(MainThreadDispatcher.Instance.Updates, (_, i) => (long)i));
        }

        public static IObservable<long> Timer(TimeSpan dueTime) => OnFrameTime(scheduler => Rx.Timer(dueTime, scheduler));

        // UniRx's First: an observable of the first element (an error if there is none).
        public static IObservable<T> First<T>(this IObservable<T> source) => Rx.FirstAsync(source);

        public static IObservable<T> Where<T>(this IObservable<T> source, Func<T, bool> predicate) => Rx.Where(source, predicate);

        public static IObservable<T> TakeWhile<T>(this IObservable<T> source, Func<T, bool> predicate) => Rx.TakeWhile(source, predicate);

        public static IObservable<TResult> Select<T, TResult>(this IObservable<T> source, Func<T, TResult> selector) => Rx.Select(source, selector);

        public static IObservable<T> Do<T>(this IObservable<T> source, Action<T> onNext) => Rx.Do(source, onNext);

        public static IObservable<T> DoOnCompleted<T>(this IObservable<T> source, Action onCompleted) => Rx.Do(source, _ => { }, onCompleted);

        public static IObservable<T> Repeat<T>(this IObservable<T> source) => Rx.Repeat(source);

        public static IObservable<T> Delay<T>(this IObservable<T> source, TimeSpan dueTime) => OnFrameTime(scheduler => Rx.Delay(source, dueTime, scheduler));

        public static IObservable<T> DelaySubscription<T>(this IObservable<T> source, TimeSpan dueTime) => OnFrameTime(scheduler => Rx.DelaySubscription(source, dueTime, scheduler));

        public static IObservable<IList<T>> Buffer<T>(this IObservable<T> source, int count) => Rx.Buffer(source, count);

        public static IObservable<T> DistinctUntilChanged<T>(this IObservable<T> source) => Rx.DistinctUntilChanged(source);

        // The body runs as an engine coroutine on the dispatcher and reports to the observer.
        internal static IObservable<T> FromCoroutine<T>(Func<IObserver<T>, IEnumerator> body)
        {
            return Rx.Create<T>(observer =>
            {
                var dispatcher = MainThreadDispatcher.Instance;
                var cancel = new BooleanDisposable();
                var coroutine = dispatcher.StartCoroutine(Guard(body(observer), observer, cancel));
                return Disposable.Create(() =>
                {
                    cancel.Dispose();
                    if (coroutine != null && dispatcher != null)
                        dispatcher.StopCoroutine(coroutine);
                });
            });
        }

        // The body takes one step in each following Update of the dispatcher (and its first step at
        // once if asked) and reports to the observer.
        internal static IObservable<T> FromMicroCoroutine<T>(Func<IObserver<T>, IEnumerator> body, bool firstStepNow = false)
        {
            return Rx.Create<T>(observer =>
            {
                var cancel = new BooleanDisposable();
                var routine = Guard(body(observer), observer, cancel);
                if (!firstStepNow || routine.MoveNext())
                    MainThreadDispatcher.Instance.StartMicroCoroutine(routine);
                return cancel;
            });
        }

        // The scheduler is the current dispatcher's, taken at subscription.
        private static IObservable<T> OnFrameTime<T>(Func<IScheduler, IObservable<T>> make)
        {
            return Rx.Defer(() => make(MainThreadDispatcher.Instance.Scheduler));
        }

        private static IEnumerator Publish(IEnumerator routine, IObserver<Unit> observer, bool publishEveryYield)
        {
            while (routine.MoveNext())
            {
                if (publishEveryYield)
                    observer.OnNext(Unit.Default);
                yield return routine.Current;
            }
            observer.OnNext(Unit.Default);
            observer.OnCompleted();
        }

        // Stops once disposed; an exception from the routine goes to the observer as an error.
        private static IEnumerator Guard<T>(IEnumerator routine, IObserver<T> observer, BooleanDisposable cancel)
        {
            while (!cancel.IsDisposed)
            {
                object current;
                try
                {
                    if (!routine.MoveNext())
                        yield break;
                    current = routine.Current;
                }
                catch (Exception e)
                {
                    observer.OnError(e);
                    yield break;
                }
                yield return current;
            }
        }
    }
}
