// Stand-in for UniRx's ObservableUpdateTrigger: its object's Update as an observable.
using System;
using System.Reactive.Subjects;
using UnityEngine;

namespace UniRx.Triggers
{
    internal sealed class ObservableUpdateTrigger : MonoBehaviour
    {
        [NonSerialized] private Subject<Unit> update;

        // Fires in each Update of the object (while it is active); completes when it is destroyed.
        internal IObservable<Unit> UpdateAsObservable() => update ?? (update = new Subject<Unit>());

        private void Update()
        {
            if (update != null)
                update.OnNext(Unit.Default);
        }

        private void OnDestroy()
        {
            if (update != null)
                update.OnCompleted();
        }
    }
}
