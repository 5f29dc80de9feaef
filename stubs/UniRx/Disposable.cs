// Stand-in for UniRx's Disposable factory, handing on to System.Reactive.
using System;

namespace UniRx
{
    public static class Disposable
    {
        public static IDisposable Create(Action disposeAction)
        {
            return System.Reactive.Disposables.Disposable.Create(disposeAction);
        }
    }
}
