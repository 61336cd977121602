// Stand-in for UnityEngine.Events' UnityEvent and UnityAction (engine stand-in; no Unity here).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        // Runtime listeners only; not copied by Instantiate, as in Unity.
        [NonSerialized] private List<Delegate> calls;

        private List<Delegate> Calls
        {
            get { return calls ?? (calls = new List<Delegate>()); }
        }

        protected void Add(Delegate call)
        {
            Calls.Add(call);
        }

        protected void Remove(Delegate call)
        {
            Calls.Remove(call);
        }

        // A snapshot, so listeners added or removed during Invoke count from the next Invoke.
        protected Delegate[] Snapshot()
        {
            return Calls.ToArray();
        }

        public void RemoveAllListeners()
        {
            Calls.Clear();
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { Add(call); }

        public void RemoveListener(UnityAction call) { Remove(call); }

        public void Invoke()
        {
            foreach (var call in Snapshot())
                ((UnityAction)call)();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { Add(call); }

        public void RemoveListener(UnityAction<T0> call) { Remove(call); }

        public void Invoke(T0 arg0)
        {
            foreach (var call in Snapshot())
                ((UnityAction<T0>)call)(arg0);
        }
    }
}
