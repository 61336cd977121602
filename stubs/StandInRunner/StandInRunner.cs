// Stand-in for the native side's main-thread dispatch that outside libraries use (shared by the library stand-ins; no Unity here).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace StandIns
{
    // A hidden object, made on demand and kept across scene loads, that runs the stand-ins' work on
    // the engine's frame loop and holds their state for this run (an engine reset destroys it).
    internal sealed class StandInRunner : MonoBehaviour
    {
        static StandInRunner current;

        [NonSerialized] readonly Dictionary<Type, object> sessions = new Dictionary<Type, object>();
        [NonSerialized] readonly List<KeyValuePair<int, Action>> queued = new List<KeyValuePair<int, Action>>();
        [NonSerialized] readonly List<Action> everyFrame = new List<Action>();

        static StandInRunner Current
        {
            get
            {
                if (current == null)
                {
                    var go = new GameObject("[StandInRunner]");
                    DontDestroyOnLoad(go);
                    current = go.AddComponent<StandInRunner>();
                }
                return current;
            }
        }

        // The state of type T for this run, made on first use.
        internal static T Session<T>() where T : class, new()
        {
            var runner = Current;
            object state;
            if (!runner.sessions.TryGetValue(typeof(T), out state))
            {
                state = new T();
                runner.sessions[typeof(T)] = state;
            }
            return (T)state;
        }

        // Runs the action during the next frame's Update.
        internal static void NextFrame(Action action)
        {
            Current.queued.Add(new KeyValuePair<int, Action>(Time.frameCount, action));
        }

        // Runs the action in every Update of this run.
        internal static void EveryFrame(Action action)
        {
            Current.everyFrame.Add(action);
        }

        // Runs the work queued in earlier frames (or between frames), then the per-frame work.
        void Update()
        {
            int frame = Time.frameCount;
            var due = queued.FindAll(entry => entry.Key < frame);
            queued.RemoveAll(entry => entry.Key < frame);
            foreach (var entry in due)
            {
                Run(entry.Value);
            }
            foreach (var action in everyFrame.ToArray())
            {
                Run(action);
            }
        }

        static void Run(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }
}
