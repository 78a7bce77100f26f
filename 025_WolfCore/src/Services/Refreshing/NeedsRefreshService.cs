/*
 * Turns app events into a single stream of refresh requests. The events are API environment, user
 * and token changes, the metric setting, day changes, console state and connectivity. Each request
 * goes through RequestRefresh, which stamps it with the time since the previous request.
 * Connectivity handling consults the screen saver and lock screen, and may defer or replace a
 * refresh. Day changes are delayed by a per-instance random stagger. Dispose unhooks every source
 * and completes the stream.
 */
#region Using Directives

using System;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using fenreVio.Api;
using fenreVio.Collections;
using fenreVio.Logger;
using Plugin.Connectivity.Abstractions;
using Shire.Core.Services;
using Pelrenia.Core;
using Pelrenia.Core.Console;
using Pelrenia.Core.Util;
using Wolf.Core.Services.LockScreen;

#endregion

namespace Wolf.Core.Services.Refreshing
{
    public class NeedsRefreshService : INeedsRefreshService, IDisposable
    {
        private const int MaxDayChangedStaggerMinutes = 120;
        private readonly IConnectivity connectivity;
        private readonly IScreenSaverHandler screenSaverHandler;
        private readonly ILockScreenHandler lockScreenHandler;
        private IDisposable dayChangedSub;
        private IDisposable environmentChangedSub;
        private IDisposable userChangedSub;
        private IDisposable bleStateChangeSub;
        private IDisposable metricChangedSub;
        private IDisposable accessTokenRefreshedSub;

        #region Public Properties

        /// <summary>
        /// Subscribers receive every payload pushed by RequestRefresh, and a completion when the
        /// service is disposed.
        /// </summary>
        public IObservable<IRefreshPayload> WhenNeedsRefresh => whenNeedsRefresh;

        /// <summary>
        /// Chosen once per instance: 120 * 60 * 1000 = 7,200,000, and Random.Next excludes its
        /// bound, so the value is 0 to 7,199,999 ms. The setter allows it to be overridden.
        /// </summary>
        public int DayChangedStaggerMilliseconds { get; set; } = (new Random()).Next(MaxDayChangedStaggerMinutes * 60 * 1000);

        private Subject<IRefreshPayload> whenNeedsRefresh = new Subject<IRefreshPayload>();

        /// <summary>
        /// Initialised at construction, so the first payload's elapsed time is measured from when
        /// the service was created.
        /// </summary>
        public DateTime LastSentTime = DateTime.Now;
        #endregion

        #region Constructors

        public NeedsRefreshService(ILocalSettings localSettings, IFenrevioApiService fenrevioApi, ISchedulerService schedulerService, IConnectivity connectivity, IScreenSaverHandler screenSaverHandler, IFeatureFlagManager featureFlagManager, IPreferenceResolver preferenceResolver, IBleConsoleService bleConsoleService = null, ILockScreenHandler lockScreenHandler = null)
        {
            this.connectivity = connectivity;
            this.screenSaverHandler = screenSaverHandler;
            this.lockScreenHandler = lockScreenHandler;

            // Removing before adding keeps exactly one handler attached, and removing a handler
            // that is not attached does nothing.
            connectivity.ConnectivityChanged -= ConnectivityChanged;
            connectivity.ConnectivityChanged += ConnectivityChanged;

            environmentChangedSub = fenrevioApi.WhenApiEnvironmentChanged.SubscribeWithErrorLogging(_ => RequestRefresh(RefreshCause.EnvironmentChanged));
            userChangedSub = fenrevioApi.WhenCurrentUserIdChanged.SubscribeWithErrorLogging(_ => RequestRefresh(RefreshCause.AuthenticatedUserChanged));
            metricChangedSub = localSettings.WhenIsMetricChanged.SubscribeWithErrorLogging(_ => RequestRefresh(RefreshCause.MetricsChanged));

            // The handler awaits DayChanged, which waits out the stagger delay before raising the
            // refresh.
            dayChangedSub = schedulerService.WhenDayChanged.SubscribeWithErrorLogging(async _ => await DayChanged());

            accessTokenRefreshedSub = fenrevioApi.WhenAccessTokenRefreshed.SubscribeWithErrorLogging(_ => RequestRefresh(RefreshCause.TokenRefreshed));

            // The console service is optional; without it, the ConsoleConnected and ConsoleLost
            // causes are never raised.
            if (bleConsoleService != null)
            {
                bleStateChangeSub = bleConsoleService.WhenConsoleChanged.SubscribeWithErrorLogging(ConsoleChanged);
            }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Measures the time since the previous request, makes now the new reference, then pushes
        /// the payload. For example, calls at 10:00:00 and 10:00:05 give the second payload an
        /// elapsed time of 5 seconds.
        /// </summary>
        public void RequestRefresh(RefreshCause cause)
        {          
            var now = DateTime.Now;
            var elapsed = now - LastSentTime;

            LastSentTime = now;
            Log.Trace("Analytics", $"Refresh Requested with cause '{cause.ToString()}' - {elapsed} milli's since last update");
            whenNeedsRefresh.OnNext(new RefreshPayload(cause, now, elapsed));
        }
        #endregion

        #region Private Methods

        private void ConsoleChanged(IFitnessConsole console)
        {
            // A null console and an uninitialised one are both reported as lost.
            if (console != null && console.IsInitialized)
            {
                RequestRefresh(RefreshCause.ConsoleConnected);
            }
            else
            {
                RequestRefresh(RefreshCause.ConsoleLost);
            }
        }

        private void ConnectivityChanged(object sender, ConnectivityChangedEventArgs e)
        {
            Log.Trace("Analytics", $"NeedsRefreshService is called while ScreenSaverVisible is {screenSaverHandler.IsScreenSaverVisible}");
            // While the screen saver shows, connectivity changes are ignored entirely and produce
            // no refresh.
            if (screenSaverHandler.IsScreenSaverVisible)
            {
                return;
            }
            if (!e.IsConnected)
            {
                // Losing the connection while locked only marks a pending lock; no LostInternet
                // refresh is emitted.
                if (lockScreenHandler?.IsScreenLocked == true)
                {
                    lockScreenHandler.LockWhenFinishProcess = true;
                    return;
                }
            }
            if (e.IsConnected)
            {
                // If a lock was deferred, regaining the connection clears the mark and navigates
                // to the lock screen instead of emitting GainedInternet.
                if (lockScreenHandler?.LockWhenFinishProcess == true)
                {
                    lockScreenHandler.LockWhenFinishProcess = false;
                    lockScreenHandler.NavigateToLockScreen();
                    return;
                }
                RequestRefresh(RefreshCause.GainedInternet);
            }
            else
            {
                RequestRefresh(RefreshCause.LostInternet);
            }
        }

        private async Task DayChanged()
        {
            //in order to stagger any potential server load - delay a random amount of time between 0 and 2 hrs.

            await Task.Delay(DayChangedStaggerMilliseconds);
            // Dispose sets the subject to null, so a day change still waiting in the delay is
            // dropped if the service was disposed meanwhile.
            if (whenNeedsRefresh == null)
            {
                return;
            }
            RequestRefresh(RefreshCause.DayChanged);
        }
        #endregion

        #region IDisposable Support


        /// <summary>
        /// Unhooks the connectivity event and disposes and nulls every subscription, so no further
        /// source can request a refresh.
        /// </summary>
        public void Dispose()
        {
            connectivity.ConnectivityChanged -= ConnectivityChanged;

            dayChangedSub?.Dispose();
            dayChangedSub = null;

            environmentChangedSub?.Dispose();
            environmentChangedSub = null;

            userChangedSub?.Dispose();
            userChangedSub = null;

            bleStateChangeSub?.Dispose();
            bleStateChangeSub = null;

            metricChangedSub?.Dispose();
            metricChangedSub = null;

            // Completion is sent before disposal so that subscribers see the stream end before the
            // subject is released and nulled.
            this.whenNeedsRefresh?.OnCompleted();
            this.whenNeedsRefresh?.Dispose();
            this.whenNeedsRefresh = null;

            this.accessTokenRefreshedSub?.Dispose();
            this.accessTokenRefreshedSub = null;
        }

        #endregion
    }


    #region Data Payloads


    /// <summary>
    /// Read-only snapshot of one request: the properties are assigned only in the constructor.
    /// </summary>
    public class RefreshPayload : IRefreshPayload
    {
        public RefreshCause Cause { get; private set; }

        public DateTime Time { get; private set; }

        public TimeSpan ElapsedTime { get; private set; }
        public RefreshPayload(RefreshCause cause, DateTime time, TimeSpan elapsedTime)
        {
            this.Cause = cause;
            this.Time = time;
            this.ElapsedTime = elapsedTime;
        }


    }
    #endregion
}
