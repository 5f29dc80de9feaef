/*
 * Turns a UI Graphic's dirty-layout, dirty-material and dirty-vertices callbacks into observables
 * that emit Unit each time the Graphic raises that callback. Every subscription registers its own
 * handler, and its disposable unregisters exactly that handler, so disposing one subscriber never
 * removes another subscriber's callback.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UniRx
{
    public static class UnityGraphicExtensions
    {
        public static IObservable<Unit> DirtyLayoutCallbackAsObservable(this Graphic graphic)
        {
            return Observable.Create<Unit>(observer =>
            {
                // The handler is kept in a local so that the delegate passed to Register is the
                // same instance passed to Unregister on dispose; a fresh lambda there would not
                // match, and the callback would stay registered.
                UnityAction registerHandler = () => { observer.OnNext(Unit.Default); };
                graphic.RegisterDirtyLayoutCallback(registerHandler);
                return Disposable.Create(() => graphic.UnregisterDirtyLayoutCallback(registerHandler));
            });
        }

        public static IObservable<Unit> DirtyMaterialCallbackAsObservable(this Graphic graphic)
        {
            return Observable.Create<Unit>(observer =>
            {
                UnityAction registerHandler = () => { observer.OnNext(Unit.Default); };
                graphic.RegisterDirtyMaterialCallback(registerHandler);
                return Disposable.Create(() => graphic.UnregisterDirtyMaterialCallback(registerHandler));
            });
        }

        public static IObservable<Unit> DirtyVerticesCallbackAsObservable(this Graphic graphic)
        {
            return Observable.Create<Unit>(observer =>
            {
                UnityAction registerHandler = () => { observer.OnNext(Unit.Default); };
                graphic.RegisterDirtyVerticesCallback(registerHandler);
                return Disposable.Create(() => graphic.UnregisterDirtyVerticesCallback(registerHandler));
            });
        }
    }
}
