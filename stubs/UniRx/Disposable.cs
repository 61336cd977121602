// Stand-in for UniRx's Disposable; hands on to System.Reactive's.
using System;

namespace UniRx
{
    public static class Disposable
    {
        // Runs the action on the first Dispose only.
        public static IDisposable Create(Action dispose) => System.Reactive.Disposables.Disposable.Create(dispose);
    }
}
