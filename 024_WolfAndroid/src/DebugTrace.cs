/*
 * Sends MvvmCross trace output to the app logger. The deferred-message overload evaluates its
 * message and the format overload builds its text, and both end in the level switch that maps
 * Diagnostic, Warning and Error to Log.Trace, Log.Warn and Log.Error.
 */
using fenreVio.Logger;
using MvvmCross.Platform.Platform;
using System;

namespace Wolf.Android
{
    public class DebugTrace : IMvxTrace
    {
        public void Trace(MvxTraceLevel level, string tag, Func<string> message)
        {
            Trace(level, tag, message());
        }

        public void Trace(MvxTraceLevel level, string tag, string message)
        {
            // Any level other than these three is dropped without being logged.
            switch (level)
            {
                case MvxTraceLevel.Diagnostic:
                    Log.Trace(tag, message);
                    break;
                case MvxTraceLevel.Warning:
                    Log.Warn(tag, message);
                    break;
                case MvxTraceLevel.Error:
                    Log.Error(tag, message);
                    break;
            }
        }

        public void Trace(MvxTraceLevel level, string tag, string message, params object[] args)
        {
            try
            {
                Trace(level, tag, string.Format(message, args));
            }
            catch (FormatException)
            {
                // A bad format string or a wrong argument count is logged as an error instead,
                // with the original level and the raw message passed as its two arguments.
                Trace(MvxTraceLevel.Error, tag, "Exception during trace of {0} {1}", level, message);
            }
        }
    }
}
