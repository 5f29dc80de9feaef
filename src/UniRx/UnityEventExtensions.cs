/*
 * Wraps a UnityEvent of zero to four arguments as a UniRx observable: each subscription adds its
 * own listener to the event, and disposing the subscription removes that same listener. The zero-
 * and one-argument forms pass values straight through. The two- to four-argument forms pack the
 * arguments into a Tuple, so a single OnNext carries all of them. No form ever completes or
 * errors; each stream lasts until its subscription is disposed.
 */
using System;
using UnityEngine.Events;

namespace UniRx
{
    public static class UnityEventExtensions
    {
        public static IObservable<Unit> AsObservable(this UnityEvent unityEvent)
        {
            // Do not share subscription in in UnityEventExtensions(ToHotObservable)
            var dummy = 0;
            // The first lambda turns the subscriber's callback into a UnityAction; the add and
            // remove lambdas attach it to and detach it from unityEvent, so every subscriber gets
            // a listener of its own.
            return Observable.FromEvent<UnityAction>(h =>
            {
                // The result is discarded; the call only keeps dummy captured, so the conversion
                // lambda is a closure created afresh on every AsObservable call.
                dummy.GetHashCode();
                return new UnityAction(h);
            }, h => unityEvent.AddListener(h), h => unityEvent.RemoveListener(h));
        }

        public static IObservable<T> AsObservable<T>(this UnityEvent<T> unityEvent)
        {
            // Do not share subscription in in UnityEventExtensions(ToHotObservable)
            var dummy = 0;
            return Observable.FromEvent<UnityAction<T>, T>(h =>
            {
                dummy.GetHashCode();
                return new UnityAction<T>(h);
            }, h => unityEvent.AddListener(h), h => unityEvent.RemoveListener(h));
        }

        public static IObservable<Tuple<T0, T1>> AsObservable<T0, T1>(this UnityEvent<T0, T1> unityEvent)
        {
            // Do not share subscription in in UnityEventExtensions(ToHotObservable)
            var dummy = 0;
            // For example, Invoke(3, "a") on the event reaches each subscriber as the single value
            // Tuple (3, "a").
            return Observable.FromEvent<UnityAction<T0, T1>, Tuple<T0, T1>>(h => (t0, t1) =>
            {
                dummy.GetHashCode();
                h(Tuple.Create(t0, t1));
            }, h => unityEvent.AddListener(h), h => unityEvent.RemoveListener(h));
        }

        public static IObservable<Tuple<T0, T1, T2>> AsObservable<T0, T1, T2>(this UnityEvent<T0, T1, T2> unityEvent)
        {
            // Do not share subscription in in UnityEventExtensions(ToHotObservable)
            var dummy = 0;
            return Observable.FromEvent<UnityAction<T0, T1, T2>, Tuple<T0, T1, T2>>(h => (t0, t1, t2) =>
            {
                dummy.GetHashCode();
                h(Tuple.Create(t0, t1, t2));
            }, h => unityEvent.AddListener(h), h => unityEvent.RemoveListener(h));
        }

        public static IObservable<Tuple<T0, T1, T2, T3>> AsObservable<T0, T1, T2, T3>(this UnityEvent<T0, T1, T2, T3> unityEvent)
        {
            // Do not share subscription in in UnityEventExtensions(ToHotObservable)
            var dummy = 0;
            return Observable.FromEvent<UnityAction<T0, T1, T2, T3>, Tuple<T0, T1, T2, T3>>(h => (t0, t1, t2, t3) =>
            {
                dummy.GetHashCode();
                h(Tuple.Create(t0, t1, t2, t3));
            }, h => unityEvent.AddListener(h), h => unityEvent.RemoveListener(h));
        }
    }
}
