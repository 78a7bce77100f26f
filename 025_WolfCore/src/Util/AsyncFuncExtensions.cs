using System;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Threading.Tasks;

namespace Wolf.Core.Util{
    public static class AsyncFuncExtensions {
        /// <summary>
        /// Invokes an asynchronous function returning a result. If the function throws an exception, or if the
        /// optional shouldRetryOnResult function returns true for a given generated result of the invoked
        /// function, the specified function will be retried a specified number of times with increasing delays
        /// between each retry. By default, the invoked function will be retried 3 times, and will delay for 1s,
        /// 2s, and 4s between retries.
        /// </summary>
        /// <param name="func">The function to invoke.</param>
        /// <param name="shouldRetryOnResult">
        /// Optional predicate used to determine if the invoked funciton should be retried based on its returned
        /// value.
        /// </param>
        /// <param name="shouldRetryOnException">
        /// Optional predicate used to determine if the function should be called again if it throws an exception.
        /// If no predicate is passed and an exception is thrown, the invoked function will be retried.
        /// </param>
        /// <param name="maxRetries">
        /// Optional number of times to retry the invoked function. Defaults to 3.
        /// </param>
        /// <param name="scheduler">
        /// Optional scheduler used to delay retried function invocations. Defaults to the DefaultScheduler.
        /// </param>
        /// <exception cref="Exception">
        /// A TooManyRetriesException with the final exception thrown by the function as its inner exception
        /// will be thrown if the function is retried more than maxRetries.
        /// </exception>
        public static async Task<TRESULT> RetryWithExponentialBackoff<TRESULT>(
                this Func<Task<TRESULT>> func,
                Func<TRESULT, bool> shouldRetryOnResult = null,
                Func<Exception, bool> shouldRetryOnException = null,
                int maxRetries = 3,
                IScheduler scheduler = null) {
            // With no scheduler given, the backoff waits run on DefaultScheduler; a test scheduler
            // can be passed to drive them in virtual time.
            scheduler = scheduler ?? DefaultScheduler.Instance;


            // numAttempts counts failed or rejected attempts, so with maxRetries 3 the function
            // runs at most four times.
            var numAttempts = 0;
            var retry = true;
            Exception exception = null;
            while (retry) {
                try {
                    var result = await func();

                    if (shouldRetryOnResult == null || !shouldRetryOnResult(result)) {
                        return result;
                    }
                }
                catch (Exception ex) {
                    // An exception the predicate rejects is rethrown at once, with no further
                    // attempts and no wrapping.
                    if (shouldRetryOnException != null && !shouldRetryOnException(ex)) {
                        throw;
                    }

                    // Only the latest exception is kept; if the final attempts were retried on
                    // their result, this may still be null or an older exception.
                    exception = ex;
                }

                ++numAttempts;
                // Retry continues while numAttempts is at most maxRetries; with maxRetries 0 the
                // function runs once and then TooManyRetriesException is thrown.
                retry = numAttempts <= maxRetries;

                // Exponential Backoff: 1s, 2s, 4s...
                if (retry) {
                    // The shift binds looser than the subtraction, so this is 1 << (numAttempts -
                    // 1): attempts 1, 2, 3 wait 1s, 2s, 4s.
                    var seconds = 1 << numAttempts - 1;
                    var delay = TimeSpan.FromSeconds(seconds);
                    // Awaiting the single-tick timer completes when it fires, so the wait follows
                    // the given scheduler.
                    await Observable.Timer(delay, scheduler);
                }
            }

            throw new TooManyRetriesException(exception);
        }
    }
}
