/*
 * Runs code on the UI thread by passing each call to Xamarin.Essentials MainThread. The timeout
 * overloads start a cancellation timer when they are called. The check happens only when the
 * delegate begins on the main thread: if the timeout has already passed, the delegate throws
 * TaskCanceledException and the action never runs. Once started, an action is never interrupted.
 * For example, with a 2-second timeout and a main thread that is busy for 3 seconds, the call is
 * cancelled. If the thread is busy for only 1 second, the action runs fully, even if it takes 10
 * seconds.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace Wolf.Core.Services.MainThread
{
	public class MainThreadService : IMainThreadService
	{
		public Task<System.Threading.SynchronizationContext> GetMainThreadSynchronizationContextAsync()
		{
			return Xamarin.Essentials.MainThread.GetMainThreadSynchronizationContextAsync();
		}

		public Task<TResult> InvokeOnMainThreadAsync<TResult>(Func<Task<TResult>> action)
		{
			return Xamarin.Essentials.MainThread.InvokeOnMainThreadAsync(action);
		}

		public Task<TResult> InvokeOnMainThreadAsync<TResult>(Func<TResult> action)
		{
			return Xamarin.Essentials.MainThread.InvokeOnMainThreadAsync(action);
		}

		public Task InvokeOnMainThreadAsync(Func<Task> action)
		{
			return Xamarin.Essentials.MainThread.InvokeOnMainThreadAsync(action);
		}

		public Task InvokeOnMainThreadAsync(Action action)
		{
			return Xamarin.Essentials.MainThread.InvokeOnMainThreadAsync(action);
		}

		public Task<TResult> InvokeOnMainThreadAsync<TResult>(TimeSpan timeout, Func<Task<TResult>> action)
		{
			var cts = new System.Threading.CancellationTokenSource();
			cts.CancelAfter(timeout);
			return Xamarin.Essentials.MainThread.InvokeOnMainThreadAsync<TResult>(() =>
			{
				if (cts.IsCancellationRequested)
				{
					throw new System.Threading.Tasks.TaskCanceledException();
				}
				// For async delegates, the timeout covers only the start. The returned task is
				// allowed to run past the deadline.
				return action();
			});
		}

		public Task<TResult> InvokeOnMainThreadAsync<TResult>(TimeSpan timeout, Func<TResult> action)
		{
			var cts = new System.Threading.CancellationTokenSource();
			cts.CancelAfter(timeout);
			return Xamarin.Essentials.MainThread.InvokeOnMainThreadAsync<TResult>(() =>
			{
				if (cts.IsCancellationRequested)
				{
					throw new System.Threading.Tasks.TaskCanceledException();
				}
				return action();
			});
		}

		public Task InvokeOnMainThreadAsync(TimeSpan timeout, Func<Task> action)
		{
			var cts = new System.Threading.CancellationTokenSource();
			cts.CancelAfter(timeout);
			return Xamarin.Essentials.MainThread.InvokeOnMainThreadAsync(() =>
			{
				if (cts.IsCancellationRequested)
				{
					throw new System.Threading.Tasks.TaskCanceledException();
				}
				return action();
			});
		}

		public Task InvokeOnMainThreadAsync(TimeSpan timeout, Action action)
		{
			var cts = new System.Threading.CancellationTokenSource();
			cts.CancelAfter(timeout);
			return Xamarin.Essentials.MainThread.InvokeOnMainThreadAsync(() =>
			{
				if (cts.IsCancellationRequested)
				{
					throw new System.Threading.Tasks.TaskCanceledException();
				}
				action();
			});
		}
	}
}
