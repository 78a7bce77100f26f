/*
 * Extension methods that subscribe asynchronous handlers to observables in three styles. The
 * SelectMany overloads let handlers overlap and send their exceptions to onError. The Select
 * overloads start each handler and drop its Task, so a handler's exception stays in that Task and
 * never reaches onError. The FromAsync-with-Concat overload runs handlers one at a time in arrival
 * order and logs each failure without ending the subscription.
 */
using fenreVio.Logger;
using System;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading;
using System.Threading.Tasks;

namespace fenreVio.CrashReporter
{
    internal static class ObservableExtensions
    {
        const string Tag = "Observable";

        /// <summary>
        /// The optional object parameter lets it act as the onNext for a stream of Tasks.
        /// </summary>
        static void EmptyAction(object obj = null)
        {
        }

        internal static IDisposable SubscribeAsync<T>(this IObservable<T> observable, Func<T, Task> onNext, Action<Exception> onError, Action onCompleted)
        {
            // SelectMany awaits each item's Task while others may still run, so handlers can
            // overlap and any exception they throw reaches onError.
            return observable.SelectMany(async x => { await onNext(x); return Unit.Default; }).Subscribe(_ => { }, onError, onCompleted);
        }

        internal static IDisposable SubscribeAsync<T>(this IObservable<T> observable, Func<T, Task> onNext, Action<Exception> onError)
        {
            return observable.SelectMany(async x => { await onNext(x); return Unit.Default; }).Subscribe(_ => { }, onError);
        }

        internal static IDisposable SubscribeAsync<T>(this IObservable<T> observable, Func<T, Task> onNext, Action onCompleted)
        {
            // onCompleted may run before handlers started for earlier items have finished.
            return observable.Select(async x => await onNext(x)).Subscribe(EmptyAction, onCompleted);
        }

        internal static IDisposable SubscribeAsync<T>(this IObservable<T> observable, Func<T, Task> onNext)
        {
            return observable.Select(async x => await onNext(x)).Subscribe();
        }

        internal static IDisposable SubscribeAsyncWithErrorLogging<T>(this IObservable<T> observable, Func<T, Task> onNext)
        {
            // A handler's error is logged and the next item is still handled.
            return observable.Select(x => Observable.FromAsync(async () =>
            {
                try { await onNext(x); }
                catch (Exception ex) { Log.Error(Tag, $"{ex}"); }
            })).Concat().Subscribe(_ => { }, ex => Log.Error(Tag, $"{ex}"));
        }

        internal static IDisposable SubscribeAsyncWithErrorLogging<T>(this IObservable<T> obs, Func<T, Task> onNext, Action onCompleted)
        {
            return SubscribeAsync(obs, onNext, ex => Log.Error(Tag, $"{ex}"), onCompleted);
        }

        /// <summary>
        /// The subscription ends when the token is cancelled, which is why no IDisposable is
        /// returned.
        /// </summary>
        internal static void SubscribeAsyncWithErrorLogging<T>(this IObservable<T> observable, Func<T, Task> onNext, CancellationToken token)
        {
            observable.Select(async x => await onNext(x)).Subscribe(EmptyAction, ex => Log.Error(Tag, $"{ex}"), token);
        }
    }
}
