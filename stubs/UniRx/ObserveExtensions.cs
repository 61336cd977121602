// Stand-in for UniRx's ObserveExtensions: watching a value frame by frame.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UniRx
{
    public static class ObserveExtensions
    {
        // Emits the value at once, then each frame's new value when it differs from the last one;
        // completes when the source is a destroyed engine object.
        public static IObservable<TProperty> ObserveEveryValueChanged<TSource, TProperty>(this TSource source, Func<TSource, TProperty> propertySelector)
            where TSource : class
        {
            return Observable.FromMicroCoroutine<TProperty>(observer => Watch(source, propertySelector, observer), true);
        }

        private static IEnumerator Watch<TSource, TProperty>(TSource source, Func<TSource, TProperty> propertySelector, IObserver<TProperty> observer)
            where TSource : class
        {
            var engineObject = source as UnityEngine.Object;
            var comparer = EqualityComparer<TProperty>.Default;
            var first = true;
            var last = default(TProperty);
            while (true)
            {
                if (source == null || (engineObject is object && engineObject == null))
                {
                    observer.OnCompleted();
                    yield break;
                }
                var value = propertySelector(source);
                if (first || !comparer.Equals(value, last))
                {
                    first = false;
                    last = value;
                    observer.OnNext(value);
                }
                yield return null;
            }
        }
    }
}
