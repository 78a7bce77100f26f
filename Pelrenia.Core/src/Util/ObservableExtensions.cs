using System;
using System.Reactive.Linq;
using System.Threading.Tasks;

namespace Pelrenia.Core.Util
{
    public static class ObservableExtensions
    {
        /// <summary>
        /// Runs an async handler for each item, one after the other; errors of the source go to
        /// onError, errors of a handler too.
        /// </summary>
        public static IDisposable SubscribeAsync<T>(this IObservable<T> source, Func<T, Task> onNext,
            Action<Exception> onError = null)
        {
            return source
                .Select(x => Observable.FromAsync(() => onNext(x)))
                .Concat()
                .Subscribe(_ => { }, ex => onError?.Invoke(ex));
        }
    }
}
