/*
 * Base class for services that act after a period without touch. On each TestTimeoutElapsed event
 * from the touch monitor, it compares seconds since the last touch with the subclass's
 * TimeoutSeconds. Once that many seconds or more have passed, it calls
 * OnTimeoutSinceTouchDidElapse.
 */
using System;

namespace Wolf.Core.Services
{
    public abstract class BaseTouchTimeoutService
    {
        protected readonly ITouchMonitor TouchMonitor;

        protected BaseTouchTimeoutService(ITouchMonitor touchMonitor)
        {
            TouchMonitor = touchMonitor;

            touchMonitor.TestTimeoutElapsed -= OnTestTimeoutElapsed;    // Prevent adding the same event handler twice
            touchMonitor.TestTimeoutElapsed += OnTestTimeoutElapsed;
        }

        protected abstract double TimeoutSeconds { get; }

        protected virtual void OnTestTimeoutElapsed(object sender, EventArgs e)
        {
            // With a 60-second timeout, 59.9 seconds does nothing and 60 fires; later checks keep
            // firing until a touch resets the count.
            if (TouchMonitor.SecondsSinceLastTouch >= TimeoutSeconds)
            {
                OnTimeoutSinceTouchDidElapse();
            }
        }

        protected abstract void OnTimeoutSinceTouchDidElapse();
    }
}
