/*
 * Declares ways to run work on the main thread and await the result. Four delegate shapes are
 * accepted: sync or async, each with or without a return value. Each shape is repeated with a
 * leading TimeSpan timeout. The main thread's SynchronizationContext can also be obtained
 * asynchronously.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Wolf.Core.Services.MainThread
{
    public interface IMainThreadService
    {
        Task<SynchronizationContext> GetMainThreadSynchronizationContextAsync();

        Task<TResult> InvokeOnMainThreadAsync<TResult>(Func<Task<TResult>> action);
        Task<TResult> InvokeOnMainThreadAsync<TResult>(Func<TResult> action);
        Task InvokeOnMainThreadAsync(Func<Task> action);
        Task InvokeOnMainThreadAsync(Action action);

        Task<TResult> InvokeOnMainThreadAsync<TResult>(TimeSpan timeout, Func<Task<TResult>> action);
        Task<TResult> InvokeOnMainThreadAsync<TResult>(TimeSpan timeout, Func<TResult> action);
        Task InvokeOnMainThreadAsync(TimeSpan timeout, Func<Task> action);
        Task InvokeOnMainThreadAsync(TimeSpan timeout, Action action);
    }
}
