// Stand-in for Java.Util and Java.Util.Concurrent (Mono.Android): UUID, IExecutor, IFuture, TimeoutException.
using System;
using System.Threading.Tasks;
using Android.Runtime;

namespace Java.Util
{
	[Register ("java/util/UUID", DoNotGenerateAcw = true)]
	public sealed partial class UUID : Java.Lang.Object
	{
		readonly Guid value;

		UUID (Guid value)
		{
			this.value = value;
		}

		/// <summary>
		/// Guid.Parse also takes forms Java rejects, such as braces or no hyphens, and throws
		/// FormatException where Java throws IllegalArgumentException.
		/// </summary>
		public static UUID FromString (string name) => new UUID (Guid.Parse (name));

		public static UUID RandomUUID () => new UUID (Guid.NewGuid ());

		public override string ToString () => value.ToString ();
		public override bool Equals (object obj) => obj is UUID other && other.value == value;
		public override int GetHashCode () => value.GetHashCode ();
	}
}

namespace Java.Util.Concurrent
{
	[Register ("java/util/concurrent/Executor", "", "Java.Util.Concurrent.IExecutorInvoker")]
	public partial interface IExecutor : IJavaObject
	{
		void Execute (Java.Lang.IRunnable command);
	}

	[Register ("java/util/concurrent/Future", "", "Java.Util.Concurrent.IFutureInvoker")]
	public partial interface IFuture : IJavaObject
	{
		bool IsCancelled { get; }
		bool IsDone { get; }
		bool Cancel (bool mayInterruptIfRunning);
		Java.Lang.Object Get ();
	}

	public static class FutureExtensions
	{
		/// <summary>Waits for the future off the calling thread.</summary>
		public static Task<Java.Lang.Object> GetAsync (this IFuture future) => Task.Run (() => future.Get ());
	}

	[Register ("java/util/concurrent/TimeoutException", DoNotGenerateAcw = true)]
	public partial class TimeoutException : Java.Lang.Exception
	{
		public TimeoutException () { }
		public TimeoutException (string message) : base (message) { }
		public TimeoutException (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }
	}

	/// <summary>What Future.Get throws when the task it waits for failed.</summary>
	[Register ("java/util/concurrent/ExecutionException", DoNotGenerateAcw = true)]
	public partial class ExecutionException : Java.Lang.Exception
	{
		public ExecutionException (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }
	}
}
