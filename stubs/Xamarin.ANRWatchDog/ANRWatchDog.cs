// Stands in for the Xamarin.ANRWatchDog binding: the listener told when the main thread has not answered
// for a while, and the error it is given (the main thread's stack and how long it was blocked).
namespace Xamarin.ANRWatchDog
{
    public class ANRWatchDog
    {
        public interface IANRListener
        {
            void OnAppNotResponding(ANRError error);
        }
    }

    public class ANRError : Java.Lang.Throwable
    {
        readonly string stackTrace;

        public ANRError(string message, string stackTrace, long duration)
            : base(message)
        {
            this.stackTrace = stackTrace;
            Duration = duration;
        }

        /// <summary>How long the main thread was blocked, in milliseconds.</summary>
        public long Duration { get; }

        /// <summary>The threads' stacks when the watchdog fired, main thread first.</summary>
        public override string StackTrace => stackTrace;
    }
}
