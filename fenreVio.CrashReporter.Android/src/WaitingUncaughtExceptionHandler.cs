/*
 * Delays app termination after an uncaught Java exception so that crash data has a chance to be
 * persisted. The handler starts a background task that waits one second, then waits for the crash
 * reporter's persistence lock for up to five more seconds. After that it passes the exception on
 * to the handler that was registered before it, or exits the process if there was none.
 */
namespace fenreVio.CrashReporter.Android
{
    using System;
    using System.Runtime;
    using System.Threading.Tasks;
    using global::Android.Runtime;
    using fenreVio.Logger;
    using Exception = System.Exception;
    using Thread = Java.Lang.Thread;
    using Throwable = Java.Lang.Throwable;

    public class WaitingUncaughtExceptionHandler : Java.Lang.Object, Java.Lang.Thread.IUncaughtExceptionHandler
    {
        private const string Tag = "CrashReporter";

        private readonly Java.Lang.Thread.IUncaughtExceptionHandler? defaultHandler;
        private readonly ICrashReporter crashReporter;

        public WaitingUncaughtExceptionHandler(
            ICrashReporter crashReporter)
        {
            this.crashReporter = crashReporter;
            // Captured at construction, so this is whichever handler was registered at that
            // moment.
            this.defaultHandler = Java.Lang.Thread.DefaultUncaughtExceptionHandler;
        }

        public void UncaughtException(Thread? t, Throwable? e)
        {
            // Returns at once without awaiting; termination happens later on a thread-pool thread.
            Task.Run(() => this.DelayBeforeTerminating(t, e));
        }

        private async Task DelayBeforeTerminating(Thread? t, Throwable? e)
        {
            Log.Trace(Tag, "Delaying app termination to allow us to more reliably persist crashes");

            await Task.Delay(TimeSpan.FromSeconds(1));

            try
            {
                // Await persistance of our crash data, but with a hard timeout
                Task onCrashPersisted = this.crashReporter.PersistenceLockReleased();
                Task timeoutTask = Task.Delay(TimeSpan.FromSeconds(5));

                // WhenAny yields whichever task finishes first, so termination comes at most about
                // six seconds after the crash.
                if (await Task.WhenAny(onCrashPersisted, timeoutTask) == onCrashPersisted)
                {
                    Log.Trace(Tag, "Crash was persisted successfully");
                }
                else
                {
                    Log.Error(Tag, "Crash failed to persist due to timeout");
                }
            }
            finally
            {
                // Now that we've had the opportunity to persist our crash data, make the
                // app crash as it normally would (if we can)
                if (this.defaultHandler != null)
                {
                    this.defaultHandler.UncaughtException(t, e);
                }
                else
                {
                    // Exit status 0 is used only when no earlier handler existed.
                    Java.Lang.JavaSystem.Exit(0);
                }
            }
        }
    }
}
