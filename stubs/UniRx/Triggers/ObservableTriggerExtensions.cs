// Stand-in for UniRx's ObservableTriggerExtensions: the triggers the game uses, added to objects on demand.
using System;
using UnityEngine;
using Rx = System.Reactive.Linq.Observable;

namespace UniRx.Triggers
{
    public static class ObservableTriggerExtensions
    {
        public static IObservable<Unit> UpdateAsObservable(this Component component)
        {
            return component == null ? Rx.Empty<Unit>() : component.gameObject.UpdateAsObservable();
        }

        public static IObservable<Unit> UpdateAsObservable(this GameObject gameObject)
        {
            if (gameObject == null)
                return Rx.Empty<Unit>();
            var trigger = gameObject.GetComponent<ObservableUpdateTrigger>();
            if (trigger == null)
                trigger = gameObject.AddComponent<ObservableUpdateTrigger>();
            return trigger.UpdateAsObservable();
        }
    }
}
