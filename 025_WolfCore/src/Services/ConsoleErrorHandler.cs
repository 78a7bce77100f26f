/*
 * Records the most recent console error together with the local time it occurred. The handler is
 * built for the Error console state. Each time a state change reaches Error, it fetches the error
 * from the current console and replaces the stored entry. GetLastConsoleError returns null until
 * the first error has been captured.
 */
using System;
using Pelrenia.Core.Console;
using Pelrenia.Core.Util;

namespace Wolf.Core.Services
{
    /// <summary>
    /// An immutable pair of an error and the time it was seen.
    /// </summary>
    public struct PastConsoleError
    {
        public PastConsoleError(IConsoleError error, DateTime timestamp)
        {
            Error = error;
            Timestamp = timestamp;
        }

        public IConsoleError Error { get; }
        public DateTime Timestamp { get; }
    }
    public class ConsoleErrorHandler : ConsoleStateChangeHandler<ViewModels.ConsoleError.ConsoleErrorDialogViewModel>, IConsoleErrorHandler
    {
        /// <summary>
        /// Only the latest error is kept, and each new Error state overwrites it.
        /// </summary>
        private PastConsoleError? lastConsoleError = null;

        public ConsoleErrorHandler(
            IWorkoutSettings workoutSettings,
            IScreenSaverHandler screenSaverHandler,
            Shire.Core.Services.ICurrentConsoleService currentConsoleService)
        : base(workoutSettings, screenSaverHandler, currentConsoleService, ConsoleState.Error)
        {
        }

        protected override void RelevantStateChangeDetected(Shire.Core.FitPro.Console.StateChange change)
        {
            // The base handling runs first, then the error details are captured.
            base.RelevantStateChangeDetected(change);
            if (change.Current == ConsoleState.Error)
            {
                // The local time is taken before the fetch, so it marks when the state change was
                // handled.
                var timestamp = DateTime.Now;
                // .Result blocks the calling thread until the console returns its error.
                var error = currentConsoleService.Console.GetConsoleErrorAsync().Result;
                lastConsoleError = new PastConsoleError(error, timestamp);
            }
        }

        /// <summary>
        /// The dismiss option is hidden whenever a workout container exists.
        /// </summary>
        protected override bool ShouldNotShowDismiss(Shire.Core.FitPro.Console.StateChange change)
        {
            return workoutSettings.WorkoutContainer != null;
        }

        public PastConsoleError? GetLastConsoleError()
        {
            return lastConsoleError;
        }
    }
}
