using System;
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
    }
}
