/*
 * Records pause and resume calls, each with a matching timestamp, and exposes a background flag
 * and an event raised when the app state changes.
 */
using System;

namespace Shire.Core.Services
{
    public interface IAppLifecycleService
    {
        void AppResumed();
        DateTime AppLastResumed { get; }
        void AppPaused();
        DateTime AppLastPaused { get; }
        bool IsAppInBackground { get; }
        event EventHandler<AppStateEventArgs> AppStateChanged;
    }
}
