// Stand-in for UniRx's ObservableWWW: a WWW request as an observable, over the engine's WWW.
using System;
using System.Collections;
using UnityEngine;

namespace UniRx
{
    public static class ObservableWWW
    {
        // The response text, or an error when the request fails.
        public static IObservable<string> Get(string url)
        {
            return Observable.FromCoroutine<string>(observer => Fetch(url, observer, www => www.text));
        }

        // The finished request itself, or an error when it fails.
        public static IObservable<WWW> GetWWW(string url)
        {
            return Observable.FromCoroutine<WWW>(observer => Fetch(url, observer, www => www));
        }

        private static IEnumerator Fetch<T>(string url, IObserver<T> observer, Func<WWW, T> result)
        {
            var www = new WWW(url);
            yield return www;
            if (!string.IsNullOrEmpty(www.error))
            {
                observer.OnError(new Exception(www.error));
                yield break;
            }
            observer.OnNext(result(www));
            observer.OnCompleted();
        }
    }
}
