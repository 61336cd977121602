// Stand-in for UniRx's ObservableDestroyTrigger: disposes what was added to its object when the object is destroyed.
using System;
using System.Reactive.Disposables;
using UnityEngine;

namespace UniRx.Triggers
{
    internal sealed class ObservableDestroyTrigger : MonoBehaviour
    {
        [NonSerialized] private readonly CompositeDisposable disposables = new CompositeDisposable();

        internal void Add(IDisposable disposable) => disposables.Add(disposable);

        private void OnDestroy() => disposables.Dispose();
    }
}
