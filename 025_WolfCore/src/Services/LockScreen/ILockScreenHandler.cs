using MvvmCross.Core.ViewModels;
using MvvmCross.Plugins.Messenger;
using System;
using System.Threading.Tasks;
using Wolf.Core.ViewModels;


namespace Wolf.Core.Services.LockScreen
{
    /// <summary>
    /// Owns the lock state; navigating to the lock screen should check CanShowLockScreen first.
    /// </summary>
    public interface ILockScreenHandler
    {
        /// <summary>
        /// Boolean value stating whether the screen is currently locked.
        /// </summary>
        bool IsScreenLocked { get; }

        /// <summary>
        /// Determines if the app can currently show the LockScreen.
        /// When a user has the Lock PIN feature turned off, they cannot see the Lock Screen nor can the app navigate to it until the PIN is setup.
        /// </summary>
        bool CanShowLockScreen { get; }

        /// <summary>
        /// Marks the UX to lock the screen when after the process being completed. Used in webview cases where before process completes, the UX should visually indicate the app will return to the locked screen when exited.
        /// </summary>
        bool LockWhenFinishProcess { get; set; }

        /// <summary>
        /// Gets a value of the view model type the user was at before swiping the lock screen.
        /// </summary>
        Type NavigateFrom { get; set; }

        /// <summary>
        /// Navigate to the lock screen view.
        /// This locks the screen and covers the UI with a state the requires unlocking before returning to a state where that UI is visible again.
        /// </summary>
        /// <param name="forceLoggedInUserToDashboard">Bool value to force the user to the supplied navigatedFrom view model.
        /// Currently only used in Android MainActivity however this can be used to bypass the activity stack in the event a viewmodel navigation is blocked from activity.startActivity.</param>
        /// <param name="navigateFrom">See <see cref="NavigateFrom"/>.</param>
        void NavigateToLockScreen(Type navigateFrom = null, bool forceLoggedInUserToDashboard = false);

        /// <summary>
        /// The return value likely says whether the lock is queued or done; closeCurrentView runs
        /// before navigating.
        /// </summary>
        bool NavigateToLockScreenWhenGainConnection(Action closeCurrentView);

        /// <summary>
        /// Unlocks the screen and returns the ui to it's previous state.
        /// </summary>
        Task UnlockScreen(bool continueWorkout = false);
    }
}
