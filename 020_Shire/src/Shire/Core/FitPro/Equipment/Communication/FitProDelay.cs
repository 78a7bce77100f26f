using System;
using fenreVio.Logger;

namespace Shire.Core.FitPro.Equipment.Communication
{
    /// <summary>
    /// This class is responsible for increasing and decreasing the FitPro BLE Comm Delays.
    /// It will also log out any modifications to the console log.
    /// </summary>
    public class FitProDelay
    {
        /// <summary>
        /// The amount of time to increase our delay by
        /// </summary>
        private static readonly TimeSpan Adjustment = TimeSpan.FromMilliseconds(10);

        /// <summary>
        /// The maximum delay
        /// </summary>
        private static readonly TimeSpan MaximumDelay = TimeSpan.FromMilliseconds(150);

        /// <summary>
        /// Compare progress against some window size
        /// </summary>
        private const int Window = 100;

        /// <summary>
        /// Get our current delay value.
        /// </summary>
        public TimeSpan CurrentDelay { get; private set; }

        /// <summary>
        /// Our current minimum delay.  If we add time, we can never less than this current mimimum time.
        /// </summary>
        private int currentMinimumDelay = 0;

        /// <summary>
        /// The progress of our last update.
        /// </summary>
        private int windowProgress = 0;

        /// <summary>
        /// Create a new FitProDelay object
        /// </summary>
        public FitProDelay()
        {
            // Starts at the maximum delay and comes down only after enough progress has been made.
            CurrentDelay = MaximumDelay;
        }

        /// <summary>
        /// Try and increase our current delay
        /// </summary>
        /// <param name="currentCount">Our progress currently</param>
        public void IncreaseIfBelowMaximum(int currentCount)
        {
            // Records the progress at the time of the increase, even when the delay is already at
            // its cap, so the next decrease waits a full window from here.
            this.windowProgress = currentCount;
            if (CurrentDelay >= MaximumDelay)
            {
                return;
            }

            // Each increase adds 10 ms. Starting at 140 ms, one increase reaches the 150 ms cap.
            CurrentDelay = CurrentDelay.Add(Adjustment);
            // The raised delay becomes the new floor, so later decreases can never go below it.
            // This stores the milliseconds component, not the total.
            currentMinimumDelay = CurrentDelay.Milliseconds;
            Log.Trace("FitPro", $"Updating delay to {CurrentDelay.Milliseconds}ms");
        }

        /// <summary>
        /// Try and decrease our current delay
        /// </summary>
        /// <param name="currentCount">Our total progress</param>
        public void DecreaseIfAboveMinimum(int currentCount)
        {
            // A decrease needs more than 100 progress steps since the last change. For example, at
            // windowProgress 200, a count of 301 is the first that qualifies.
            if (currentCount <= windowProgress + Window)
            {
                return;
            }

            // When no increase has happened yet, the floor is 0, so the delay can keep dropping by
            // 10 ms per window.
            if (CurrentDelay.Milliseconds <= currentMinimumDelay)
            {
                return;
            }

            CurrentDelay = CurrentDelay.Subtract(Adjustment);
            this.windowProgress = currentCount;
            Log.Trace("FitPro", $"Updating delay to {CurrentDelay.Milliseconds}ms");
        }
    }
}
