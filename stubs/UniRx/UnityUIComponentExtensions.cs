// Stand-in for UniRx's UnityUIComponentExtensions: UI events as observables, over the UI's UnityEvents.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Rx = System.Reactive.Linq.Observable;

namespace UniRx
{
    public static class UnityUIComponentExtensions
    {
        public static IObservable<Unit> OnClickAsObservable(this Button button)
        {
            return Rx.Create<Unit>(observer =>
            {
                var listening = true;
                UnityAction call = () =>
                {
                    if (listening)
                        observer.OnNext(Unit.Default);
                };
                button.onClick.AddListener(call);
                return Disposable.Create(() =>
                {
                    listening = false;
                    button.onClick.RemoveListener(call);
                });
            });
        }

        // The current value at once, then each change.
        public static IObservable<float> OnValueChangedAsObservable(this Slider slider)
        {
            return Rx.Defer(() => Rx.StartWith(FromEvent(slider.onValueChanged), slider.value));
        }

        public static IObservable<Vector2> OnValueChangedAsObservable(this ScrollRect scrollRect)
        {
            return FromEvent(scrollRect.onValueChanged);
        }

        // A listener removed while the event runs gets nothing more.
        private static IObservable<T> FromEvent<T>(UnityEvent<T> unityEvent)
        {
            return Rx.Create<T>(observer =>
            {
                var listening = true;
                UnityAction<T> call = value =>
                {
                    if (listening)
                        observer.OnNext(value);
                };
                unityEvent.AddListener(call);
                return Disposable.Create(() =>
                {
                    listening = false;
                    unityEvent.RemoveListener(call);
                });
            });
        }
    }
}
