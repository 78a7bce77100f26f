// Stand-in for MvvmCross 5.x MvvmCross.Binding.MvxBindingTrace: binding trace lines (to the installed trace).
using MvvmCross.Platform.Platform;

namespace MvvmCross.Binding
{
    public static class MvxBindingTrace
    {
        public static void Trace(MvxTraceLevel level, string message, params object[] args)
        {
            MvxTrace.Trace(level, "MvxBind", message, args);
        }
    }
}
