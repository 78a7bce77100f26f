using System;
using System.Reactive.Linq;
using System.Threading.Tasks;
using fenreVio.Logger;

namespace Pelrenia.Core.Util
{
    /// <summary>
    /// Subscriptions whose errors are written to the log instead of being thrown: an error of the
    /// source, or one thrown by the handler for an item (the subscription then goes on).
    /// </summary>
    public static class ObservableErrorLoggingExtensions
    {
        private const string Tag = "Observable";

        public static IDisposable SubscribeWithErrorLogging<T>(this IObservable<T> source, Action<T> onNext)
        {
            return source.Subscribe(x =>
            {
                try
                {
                    onNext(x);
                }
                catch (Exception e)
                {
                    Log.Error(Tag, $"Error handling {typeof(T).Name}: {e}", e);
                }
            }, e => Log.Error(Tag, $"Error in observable of {typeof(T).Name}: {e}", e));
        }

        /// <summary>
        /// Starts an async handler for each item as it comes; its errors and those of the source are
        /// logged.
        /// </summary>
        public static IDisposable SubscribeAsyncWithErrorLogging<T>(this IObservable<T> source, Func<T, Task> onNext)
        {
            return source
                .Select(x => Observable.FromAsync(async () =>
                {
                    try
                    {
                        await onNext(x).ConfigureAwait(false);
                    }
                    catch (Exception e)
                    {
                        Log.Error(Tag, $"Error handling {typeof(T).Name}: {e}", e);
                    }
                }))
                .Merge()
                .Subscribe(_ => { }, e => Log.Error(Tag, $"Error in observable of {typeof(T).Name}: {e}", e));
        }

        /// <summary>
        /// Runs an async handler for each item, one after the other, then calls onCompleted when the
        /// source ends; an error of the source or of a handler goes to onError.
        /// </summary>
        public static IDisposable SubscribeAsync<T>(this IObservable<T> source, Func<T, Task> onNext,
            Action<Exception> onError, Action onCompleted)
        {
            return source
                .Select(x => Observable.FromAsync(() => onNext(x)))
                .Concat()
                .Subscribe(_ => { }, ex => onError?.Invoke(ex), () => onCompleted?.Invoke());
        }
    }
}
