// Stand-in for MvvmCross 5.x MvvmCross.Platform.Platform tracing (IMvxTrace, MvxTraceLevel, MvxTrace).
using System;

namespace MvvmCross.Platform.Platform
{
    public enum MvxTraceLevel
    {
        Diagnostic,
        Warning,
        Error
    }

    public interface IMvxTrace
    {
        void Trace(MvxTraceLevel level, string tag, Func<string> message);
        void Trace(MvxTraceLevel level, string tag, string message);
        void Trace(MvxTraceLevel level, string tag, string message, params object[] args);
    }

    /// <summary>Routes trace lines to the trace the setup installs (none: dropped).</summary>
    public static class MvxTrace
    {
        public static IMvxTrace Instance { get; set; }

        public static void Trace(MvxTraceLevel level, string tag, string message, params object[] args)
        {
            var trace = Instance;
            if (trace == null)
                return;
            if (args == null || args.Length == 0)
                trace.Trace(level, tag, message);
            else
                trace.Trace(level, tag, message, args);
        }
    }
}
