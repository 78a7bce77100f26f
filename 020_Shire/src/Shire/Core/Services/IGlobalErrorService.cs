using System;

namespace Shire.Core.Services
{
    /// <summary>
    /// Errors reported before any observer subscribes are cached and handed over once one is ready,
    /// so reports made early in startup are not lost. displayMessage matters only when showDialog
    /// is true, and forceLogout restarts the application.
    /// </summary>
    public interface IGlobalErrorService
    {
        /// <summary>
        /// Observes when Global Error Happened
        /// </summary>
        IObservable<GlobalError> WhenGlobalErrorHappened { get; }

        /// <summary>
        /// Report a global error to the app environment for interested parties.
        /// This will attempt to call GlobalNavigator immediately if possible.
        /// Otherwise global error is cached and immediately passed to observers when
        /// they are ready.
        /// </summary>
        /// <param name="exception">Error that occurred</param>
        /// <param name="showDialog">If the app should show a dialog for the error.</param>
        /// <param name="displayMessage">Message to display in the dialog (if shown).</param>
        /// <param name="forceLogout">Forces logout of the current user, restarting the application.</param>
        void ReportGlobalError(Exception exception, bool showDialog = false, string displayMessage = null, bool forceLogout = false);
    }
}
