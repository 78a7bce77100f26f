// Stands in for Xamarin.Essentials' MainThread: an action runs on the app's main loop, through MvvmCross's
// main-thread dispatcher (the one the Android layer registers); with no dispatcher registered it runs inline.
using System;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross.Platform;
using MvvmCross.Platform.Core;

namespace Xamarin.Essentials
{
    public static class MainThread
    {
        public static void BeginInvokeOnMainThread(Action action)
        {
            // Where no dispatcher is registered, the action runs inline on the calling thread,
            // whereas Xamarin.Essentials runs it inline only when already on the main thread and
            // otherwise posts it to the main looper.
            if (Mvx.TryResolve(out IMvxMainThreadDispatcher dispatcher))
                dispatcher.RequestMainThreadAction(action, false);
            else
                action();
        }

        public static Task InvokeOnMainThreadAsync(Action action)
        {
            return InvokeOnMainThreadAsync(() =>
            {
                action();
                return true;
            });
        }

        public static Task<T> InvokeOnMainThreadAsync<T>(Func<T> func)
        {
            var done = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            BeginInvokeOnMainThread(() =>
            {
                try
                {
                    done.TrySetResult(func());
                }
                catch (Exception e)
                {
                    done.TrySetException(e);
                }
            });
            return done.Task;
        }

        public static Task InvokeOnMainThreadAsync(Func<Task> funcTask)
        {
            return InvokeOnMainThreadAsync(async () =>
            {
                await funcTask().ConfigureAwait(false);
                return true;
            });
        }

        public static Task<T> InvokeOnMainThreadAsync<T>(Func<Task<T>> funcTask)
        {
            return InvokeOnMainThreadAsync<Task<T>>(funcTask).Unwrap();
        }

        public static Task<SynchronizationContext> GetMainThreadSynchronizationContextAsync()
        {
            return InvokeOnMainThreadAsync(() => SynchronizationContext.Current);
        }
    }
}
