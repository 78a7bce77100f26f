// Stand-in for Java.Lang.Thread and Java.Lang.JavaSystem (Mono.Android): the process-wide uncaught
// exception handler (kept on the managed side) and process exit.
using System;
using Android.Runtime;

namespace Java.Lang
{
	[Register ("java/lang/Thread", DoNotGenerateAcw = true)]
	public partial class Thread : Object
	{
		static IUncaughtExceptionHandler defaultUncaughtExceptionHandler;

		protected Thread (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }

		/// <summary>The handler every thread without its own hands its uncaught exception to; none until one is set.</summary>
		public static void Sleep (long millis) => System.Threading.Thread.Sleep ((int) millis);

		public static IUncaughtExceptionHandler DefaultUncaughtExceptionHandler {
			get => defaultUncaughtExceptionHandler;
			set => defaultUncaughtExceptionHandler = value;
		}

		[Register ("java/lang/Thread$UncaughtExceptionHandler", "", "Java.Lang.Thread/IUncaughtExceptionHandlerInvoker")]
		public partial interface IUncaughtExceptionHandler : IJavaObject
		{
			void UncaughtException (Thread t, Throwable e);
		}
	}

	[Register ("java/lang/System", DoNotGenerateAcw = true)]
	public sealed partial class JavaSystem : Object
	{
		JavaSystem (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }

		/// <summary>Ends the process with the given status.</summary>
		public static void Exit (int status) => Environment.Exit (status);
	}
}
