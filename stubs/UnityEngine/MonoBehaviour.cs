// Stand-in for UnityEngine's MonoBehaviour: lifecycle state, coroutines, Invoke (engine stand-in; no Unity here).
using System;
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        [NonSerialized]
        internal bool awoken;

        // OnEnable ran and OnDisable has not yet.
        [NonSerialized]
        internal bool enableCalled;

        [NonSerialized]
        internal bool started;

        [NonSerialized]
        internal bool startQueued;

        internal override void OnEnabledChanged() => Engine.BehaviourEnabledChanged(this);

        public Coroutine StartCoroutine(IEnumerator routine) => Coroutines.Start(this, routine);

        public void StopCoroutine(Coroutine routine) => Coroutines.Stop(this, c => c == routine);

        public void StopAllCoroutines() => Coroutines.Stop(this, c => true);

        public void Invoke(string methodName, float time) => Invokes.Add(this, methodName, time, -1f);

        public void InvokeRepeating(string methodName, float time, float repeatRate) => Invokes.Add(this, methodName, time, repeatRate);

        public void CancelInvoke() => Invokes.Cancel(this);
    }
}
