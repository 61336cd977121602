// Stand-in for UniRx's MainThreadDispatcher: the hidden object whose frames drive UniRx's coroutines, frame loops and timers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reactive.Concurrency;
using System.Reactive.Subjects;
using UnityEngine;

namespace UniRx
{
    // Made on demand and kept across scene loads; made again when destroyed (e.g. by an engine reset).
    internal sealed class MainThreadDispatcher : MonoBehaviour
    {
        private static MainThreadDispatcher instance;

        [NonSerialized] private readonly FrameScheduler scheduler = new FrameScheduler();
        [NonSerialized] private readonly List<IEnumerator> microCoroutines = new List<IEnumerator>();
        [NonSerialized] private readonly Subject<Unit> update = new Subject<Unit>();

        internal static MainThreadDispatcher Instance
        {
            get
            {
                if (instance == null)
                {
                    var go = new GameObject("MainThreadDispatcher");
                    DontDestroyOnLoad(go);
                    instance = go.AddComponent<MainThreadDispatcher>();
                }
                return instance;
            }
        }

        // Rx time is game time: timers and delays count the engine's frames.
        internal IScheduler Scheduler => scheduler;

        // Fires in each of the dispatcher's Updates; completes when the dispatcher is destroyed.
        internal IObservable<Unit> Updates => update;

        // The routine takes one step in each of the following Updates, whatever it yields.
        internal void StartMicroCoroutine(IEnumerator routine) => microCoroutines.Add(routine);

        // FixedUpdate (and Start, in the first frame) come before any Update, so the clock already
        // shows this frame's time when scripts update.
        private void Start() => scheduler.Advance();

        private void FixedUpdate() => scheduler.Advance();

        private void Update()
        {
            scheduler.Advance();
            var running = microCoroutines.ToArray();
            microCoroutines.Clear();
            var going = new List<IEnumerator>();
            foreach (var routine in running)
            {
                try
                {
                    if (routine.MoveNext())
                        going.Add(routine);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            microCoroutines.InsertRange(0, going);
            update.OnNext(Unit.Default);
        }

        private void OnDestroy() => update.OnCompleted();

        // Rx's virtual clock, set to Time.time (to the millisecond) as frames pass.
        private sealed class FrameScheduler : HistoricalScheduler
        {
            internal FrameScheduler() : base(FrameTime())
            {
            }

            private static DateTimeOffset FrameTime() => DateTimeOffset.MinValue + TimeSpan.FromMilliseconds(Math.Round(Time.time * 1000d));

            internal void Advance()
            {
                var now = FrameTime();
                if (now > Clock)
                    AdvanceTo(now);
            }

            // A failing action is logged, as in Unity, and the clock goes on.
            public override IDisposable ScheduleAbsolute<TState>(TState state, DateTimeOffset dueTime, Func<IScheduler, TState, IDisposable> action)
            {
                return base.ScheduleAbsolute(state, dueTime, (self, s) =>
                {
                    try
                    {
                        return action(self, s);
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                        return System.Reactive.Disposables.Disposable.Empty;
                    }
                });
            }
        }
    }
}
