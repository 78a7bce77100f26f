// Stand-in for MvvmCross 5.x MvvmCross.Platform.Core main-thread dispatch (IMvxMainThreadDispatcher,
// MvxMainThreadDispatcher, MvxMainThreadDispatchingObject).
using System;
using MvvmCross.Platform.Platform;

namespace MvvmCross.Platform.Core
{
    public interface IMvxMainThreadDispatcher
    {
        bool RequestMainThreadAction(Action action, bool maskExceptions = true);
    }

    /// <summary>Base of the dispatchers a host supplies: runs an action, masking its exceptions if asked.</summary>
    public abstract class MvxMainThreadDispatcher : IMvxMainThreadDispatcher
    {
        public abstract bool RequestMainThreadAction(Action action, bool maskExceptions = true);

        protected static void ExceptionMaskedAction(Action action, bool maskExceptions)
        {
            try
            {
                action();
            }
            catch (Exception exception)
            {
                if (!maskExceptions)
                    throw;
                MvxTrace.Trace(MvxTraceLevel.Error, "mvx", "Exception masked during main thread action: {0}", exception);
            }
        }
    }

    /// <summary>Runs each action at once on the calling thread (a host with no UI thread of its own).</summary>
    public class MvxImmediateMainThreadDispatcher : MvxMainThreadDispatcher
    {
        public override bool RequestMainThreadAction(Action action, bool maskExceptions = true)
        {
            ExceptionMaskedAction(action, maskExceptions);
            return true;
        }
    }

    public abstract class MvxMainThreadDispatchingObject
    {
        /// <summary>The dispatcher registered in IoC; with none registered the action runs on the calling thread.</summary>
        protected IMvxMainThreadDispatcher Dispatcher
            => Mvx.TryResolve(out IMvxMainThreadDispatcher dispatcher) ? dispatcher : Immediate;

        private static readonly IMvxMainThreadDispatcher Immediate = new MvxImmediateMainThreadDispatcher();

        protected void InvokeOnMainThread(Action action, bool maskExceptions = true)
        {
            Dispatcher.RequestMainThreadAction(action, maskExceptions);
        }
    }
}
