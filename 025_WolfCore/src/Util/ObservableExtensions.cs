using System;
using System.Reactive.Linq;
using System.Threading.Tasks;

namespace Wolf.Core.Util {
    public static class ObservableExtensions {
        /// <summary>
        /// This extension allows us to subscribe to observables and return a Task that will complete when
        /// the observable completes or an exception occurs.
        /// </summary>
        public static Task WhenCompleted<T>(this IObservable<T> observable) {
            TaskCompletionSource<int> tcs = new TaskCompletionSource<int>();
            // Items are ignored and the task completes with the error or on completion; the
            // subscription is never disposed.
            observable.Subscribe(t => { }, e => tcs.SetException(e), () => tcs.SetResult(0));
            return tcs.Task;
        }

        /// <summary>
        /// Passes an item on, then drops the items that come within the window after it: the first
        /// of a burst is kept (a double-pressed back button acts once).
        /// </summary>
        public static IObservable<T> SampleFirst<T>(this IObservable<T> source, TimeSpan window) {
            return Observable.Defer(() => {
                var gate = new object();
                var nextAllowed = DateTimeOffset.MinValue;
                return source.Where(_ => {
                    lock (gate) {
                        var now = DateTimeOffset.UtcNow;
                        if (now < nextAllowed) {
                            return false;
                        }
                        nextAllowed = now + window;
                        return true;
                    }
                });
            });
        }
    }
}
