// Stand-in for MvvmCross 5.x MvvmCross.Core.Platform app lifetime (IMvxLifetime, MvxLifetimeMonitor,
// MvxLifetimeEvent, MvxLifetimeEventArgs).
using System;

namespace MvvmCross.Core.Platform
{
    /// <summary>
    /// MvvmCross also defines Launching, ActivatedFromMemory and Deactivated; this stub has only
    /// these two.
    /// </summary>
    public enum MvxLifetimeEvent
    {
        ActivatedFromDisk,
        Closing
    }

    public class MvxLifetimeEventArgs : EventArgs
    {
        public MvxLifetimeEventArgs(MvxLifetimeEvent lifetimeEvent)
        {
            LifetimeEvent = lifetimeEvent;
        }

        public MvxLifetimeEvent LifetimeEvent { get; private set; }
    }

    public interface IMvxLifetime
    {
        event EventHandler<MvxLifetimeEventArgs> LifetimeChanged;
    }

    public abstract class MvxLifetimeMonitor : IMvxLifetime
    {
        public event EventHandler<MvxLifetimeEventArgs> LifetimeChanged;

        protected void FireLifetimeChange(MvxLifetimeEvent which)
        {
            LifetimeChanged?.Invoke(this, new MvxLifetimeEventArgs(which));
        }
    }
}
