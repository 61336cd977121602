// Stand-in for UnityEngine's coroutines and yield instructions, run by the engine's frame loop (engine stand-in; no Unity here).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current => null;

        public bool MoveNext() => keepWaiting;

        public virtual void Reset()
        {
        }
    }

    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private readonly float until;

        public WaitForSecondsRealtime(float time) => until = Time.realtimeSinceStartup + time;

        public override bool keepWaiting => Time.realtimeSinceStartup < until - 1e-4f;
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> predicate;

        public WaitUntil(Func<bool> predicate) => this.predicate = predicate;

        public override bool keepWaiting => !predicate();
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        private readonly Func<bool> predicate;

        public WaitWhile(Func<bool> predicate) => this.predicate = predicate;

        public override bool keepWaiting => predicate();
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour Owner;
        internal readonly Stack<IEnumerator> Stack = new Stack<IEnumerator>();
        internal object Waiting;
        internal double ResumeAt;
        internal int YieldFrame;
        internal bool Done;
    }

    // The scheduler. A coroutine runs its first step at once; after a yield it goes on in a later
    // frame (WaitForEndOfFrame: at the end of this one); a nested IEnumerator runs inside it, and one
    // waiting for another Coroutine goes on as soon as that one ends.
    internal static class Coroutines
    {
        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
            {
                throw new NullReferenceException("routine is null");
            }
            if (owner.destroyed || owner.go == null || !owner.go.IsLive || !owner.go.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{owner.name}' is inactive!");
                return null;
            }
            var co = new Coroutine { Owner = owner };
            co.Stack.Push(routine);
            Engine.W.Coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void Stop(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (var co in Engine.W.Coroutines.ToArray())
            {
                if (co.Owner == (object)owner && !co.Done && which(co))
                {
                    co.Done = true;
                    co.Stack.Clear();
                }
            }
        }

        private static void Step(Coroutine co)
        {
            while (!co.Done)
            {
                var top = co.Stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    co.Done = true;
                    co.Stack.Clear();
                    return;
                }
                if (co.Done)
                {
                    return;
                }
                if (!moved)
                {
                    co.Stack.Pop();
                    if (co.Stack.Count == 0)
                    {
                        Finish(co);
                        return;
                    }
                    continue;
                }
                var y = top.Current;
                if (y is IEnumerator nested && !(y is CustomYieldInstruction))
                {
                    co.Stack.Push(nested);
                    continue;
                }
                co.Waiting = y;
                co.YieldFrame = Time.frameCount;
                if (y is WaitForSeconds w)
                {
                    co.ResumeAt = Time.Now + w.seconds;
                }
                return;
            }
        }

        private static void Finish(Coroutine co)
        {
            co.Done = true;
            foreach (var waiter in Engine.W.Coroutines.ToArray())
            {
                if (!waiter.Done && waiter.Waiting == co && Alive(waiter))
                {
                    Step(waiter);
                }
            }
        }

        private static bool Alive(Coroutine co) => !co.Owner.destroyed && co.Owner.go.activeInHierarchy;

        private static bool Ready(Coroutine co)
        {
            switch (co.Waiting)
            {
                case WaitForSeconds _:
                    return Time.Now >= co.ResumeAt - 1e-5;
                case CustomYieldInstruction c:
                    return !c.keepWaiting;
                case Coroutine other:
                    return other.Done;
                case AsyncOperation op:
                    return op.isDone;
                default:
                    return true;
            }
        }

        // Resumes the coroutines that are due: the frame's pass, or the end-of-frame pass.
        internal static void Run(bool endOfFrame)
        {
            var list = Engine.W.Coroutines;
            foreach (var co in list.ToArray())
            {
                if (co.Done)
                {
                    continue;
                }
                if (!Alive(co))
                {
                    co.Done = true;
                    continue;
                }
                bool due;
                try
                {
                    // With nothing rendered, a WaitForEndOfFrame wait resumes in the pass right
                    // after LateUpdate. In Unity it resumes only after the frame has been
                    // rendered.
                    due = co.Waiting is WaitForEndOfFrame
                        ? endOfFrame
                        : !endOfFrame && co.YieldFrame < Time.frameCount && Ready(co);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    co.Done = true;
                    continue;
                }
                if (due)
                {
                    co.Waiting = null;
                    Step(co);
                }
            }
            list.RemoveAll(c => c.Done);
        }
    }
}
