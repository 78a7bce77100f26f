/*
 * Declares touch tracking: record a touch, read the seconds since it, set a write-only active
 * flag, and set three handlers.
 */
using System;

namespace Wolf.Core.Services
{
    public interface ITouchMonitor
    {
        void UpdateLastObservedTouch();
        bool IsActive { set; }
        double SecondsSinceLastTouch { get; }

        EventHandler Touched { get; set; }
        EventHandler<StateChangeEventArgs> ConsoleStateChanged { get; set; }
        EventHandler TestTimeoutElapsed { get; set; }
    }
}
