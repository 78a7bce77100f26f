using System;
using System.Threading;
using System.Threading.Tasks;


namespace Wolf.Core.Util
{
    public static class TaskExtensions
    {
        /// <summary>
        /// Stops waiting on cancellation but does not stop the task itself, which keeps running and
        /// whose later faults are not observed here.
        /// </summary>
        public static async Task WithCancellation(this Task task, CancellationToken cancellationToken)
        {
            TaskCompletionSource<bool> tcs = new TaskCompletionSource<bool>();
            // Disposing the registration on exit keeps the token from holding on to the completion
            // source.
            using (cancellationToken.Register(x => ((TaskCompletionSource<bool>)x).TrySetResult(true), tcs))
                if (task != await Task.WhenAny(task, tcs.Task))
                    throw new OperationCanceledException(cancellationToken);
            await task;
        }

        /// <summary>
        /// The task's result, or a TimeoutException when it has not finished within the timeout; the
        /// task itself is not stopped.
        /// </summary>
        public static async Task<T> TimeoutAfter<T>(this Task<T> task, TimeSpan timeout)
        {
            if (task != await Task.WhenAny(task, Task.Delay(timeout)))
                throw new TimeoutException();
            return await task;
        }
    }
}
