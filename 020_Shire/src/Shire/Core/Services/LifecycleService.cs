using System;
using fenreVio.Api;
using MvvmCross.Platform;

namespace Shire.Core.Services
{
    public class AppStateEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the current state of the app.
        /// </summary>
        public AppLifecycleService.AppState CurrentState
        {
            get;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AppStateEventArgs"/> class.
        /// </summary>
        /// <param name="state">State.</param>
        public AppStateEventArgs(AppLifecycleService.AppState state)
        {
            CurrentState = state;
        }
    }
    public class AppLifecycleService : IAppLifecycleService
    {
        private IFeatureFlagManager featureFlagManager;

        private DateTime _appLastResumed;
        /// <summary>
        /// Gets the last time the app was resumed.
        /// </summary>
        /// <value>The app last resumed.</value>
        public DateTime AppLastResumed
        {
            get
            {
                return _appLastResumed;
            }
        }

        private DateTime _appLastPaused;
        /// <summary>
        /// Gets the last time the app was paused.
        /// </summary>
        /// <value>The app last paused.</value>
        public DateTime AppLastPaused
        {
            get
            {
                return _appLastPaused;
            }
        }

        public AppLifecycleService()
        {
            var now = DateTime.Now;
            _appLastPaused = now;
            _appLastResumed = now;
        }

        public event EventHandler<AppStateEventArgs> AppStateChanged;

        public enum AppState
        {
            Background,
            Foreground,
            ShuttingDown,
            Sleep,
            Enter = Foreground
        }

        /// <summary>
        /// Determines whether this instance is app in background.
        /// </summary>
        /// <returns><c>true</c> if this instance is app in background; otherwise, <c>false</c>.</returns>
        public bool IsAppInBackground
        {
            get
            {
                // Both times start equal in the constructor, so the app counts as foreground until
                // AppPaused is first called.
                return AppLastResumed < AppLastPaused;
            }
        }

        public void AppPaused()
        {
            _appLastPaused = DateTime.Now;
            // The timestamp is updated before the event, so handlers already see IsAppInBackground
            // as true.
            AppStateChanged?.Invoke(this, new AppStateEventArgs(AppState.Background));
        }

        public void AppResumed()
        {
            _appLastResumed = DateTime.Now;

            IFeatureFlagManager flagManager;
            // The flag manager is resolved on each resume and skipped if it is not registered. Its
            // own 24-hour check limits how often a sync actually happens.
            if (Mvx.TryResolve(out flagManager) && flagManager != null)
            {
                flagManager.SyncRemoteFlags();
            }
            // The event is raised after the sync has only been started, since the sync is not
            // awaited.
            AppStateChanged?.Invoke(this, new AppStateEventArgs(AppState.Foreground));
        }
    }
}
