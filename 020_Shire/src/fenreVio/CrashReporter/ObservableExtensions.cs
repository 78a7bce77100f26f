/*
 * Extension methods that subscribe an async handler to an IObservable, in two styles. The
 * SelectMany overloads turn each handler Task into an item of the stream, so a handler exception
 * ends the subscription through onError. The Select overloads only start each handler's Task and
 * drop it, so the subscription neither waits for it nor sees its exceptions. For that reason one
 * logging overload wraps the handler in its own try/catch. The logging variants send errors to the
 * shared logger under the "Observable" tag.
 */
using System;
using System.Threading.Tasks;
using System.Reactive;
using System.Reactive.Linq;
using System.Threading;

namespace fenreVio.CrashReporter
{
	static class ObservableExtensions
	{
		const string Tag = "Observable";

		/// <summary>
		/// Serves as an ignore-all onNext; the optional parameter lets it match Action&lt;Task&gt;.
		/// </summary>
		static void EmptyAction(object obj = null) { }

		/// <summary>
		/// An implementation of ISubscribe that handles Action<Task> calls
		/// </summary>
		/// <param name="observable">Observable.</param>
		/// <param name="onNext">On next.</param>
		/// <param name="onError">On error.</param>
		/// <param name="onCompleted">On completed.</param>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		internal static IDisposable SubscribeAsync<T>(this IObservable<T> observable,
			Func<T, Task> onNext,
			Action<Exception> onError,
			Action onCompleted)
		{
			// SelectMany awaits each item's Task while others may still run, so an exception thrown
			// inside onNext reaches onError, as errors from the source stream do.
			return observable
				.SelectMany(async x =>
				{
					await onNext(x);
					return Unit.Default;
				})
				.Subscribe(_ => { }, onError, onCompleted);
		}

		internal static IDisposable SubscribeAsync<T>(this IObservable<T> observable,
			Func<T, Task> onNext,
			Action<Exception> onError)
		{
			return observable
				.SelectMany(async x =>
				{
					await onNext(x);
					return Unit.Default;
				})
				.Subscribe(_ => { }, onError);
		}

		internal static IDisposable SubscribeAsync<T>(this IObservable<T> observable,
			Func<T, Task> onNext,
			Action onCompleted)
		{
			// Only completion is handled; there is no onError handler here.
			return observable
				.Select(async x =>
				{
					await onNext(x);
				})
				.Subscribe(EmptyAction, onCompleted);
		}

		internal static IDisposable SubscribeAsync<T>(this IObservable<T> observable,
			Func<T, Task> onNext)
		{
			return observable
				.Select(async x =>
				{
					await onNext(x);
				})
				.Subscribe();
		}

		internal static IDisposable SubscribeAsyncWithErrorLogging<T>(this IObservable<T> observable,
			Func<T, Task> onNext)
		{
			return observable
				.Select(async x =>
				{
					// Handler exceptions are caught inside the Task because Select leaves them
					// outside the subscription; errors from the source go to the second logger.
					try
					{
						await onNext(x);
					}
					catch (Exception ex)
					{
						fenreVio.Logger.Log.Error(Tag, $"{ex}");
					}
				})
				.Subscribe(EmptyAction, ex => {
					fenreVio.Logger.Log.Error(Tag, $"{ex}");
				});
		}

		internal static IDisposable SubscribeAsyncWithErrorLogging<T>(this IObservable<T> obs,
			Func<T, Task> onNext,
			Action onCompleted)
		{
			// Delegates to the SelectMany overload, so handler exceptions are logged too and they
			// end the subscription.
			return SubscribeAsync<T>(obs, onNext,  ex => { fenreVio.Logger.Log.Error(Tag, $"{ex}"); }, onCompleted);
		}

		internal static void SubscribeAsyncWithErrorLogging<T>(this IObservable<T> observable,
			Func<T, Task> onNext,
			CancellationToken token)
		{
			// No IDisposable is returned; the subscription ends when the token is cancelled.
			observable
				.Select(async x =>
				{
					await onNext(x);
				})
				.Subscribe(EmptyAction, ex => {
					fenreVio.Logger.Log.Error(Tag, $"{ex}");
				}, token);
		}

	}
}
