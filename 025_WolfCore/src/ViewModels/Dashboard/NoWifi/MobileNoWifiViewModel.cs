/*
 * Shows the mobile no-Wi-Fi dashboard with an error code, a status line and retry and settings
 * actions. A no-Wi-Fi dashboard service drives the connection. Init stores the error code from
 * navigation. Each show resets the bindings and the service state, subscribes to the service's
 * attempting, succeeded and failed streams, and reports the displayed code to analytics. Hiding
 * drops those subscriptions, so service events are handled only while the screen is visible. The
 * first success hands navigation to the lock screen handler if it accepts, or else opens the
 * dashboard and closes this screen; later successes are ignored.
 */
using System;
using System.Threading.Tasks;
using MvvmCross.Core.ViewModels;
using Shire.Core.PropertyDependency.Attributes;
using MvvmCross.FieldBinding;
using Shire.Core.Source.ErrorHandling;
using Shire.Core.Services;
using Pelrenia.Core.Util;
using fenreVio.Logger;
using Wolf.Core.Analytics;
using Wolf.Core.ErrorHandling;
using Wolf.Core.Resources;
using Wolf.Core.Services;
using Wolf.Core.Services.Dashboard;
using Wolf.Core.Services.LockScreen;
using Wolf.Core.ViewModels.Settings.Wifi;
using ShireAppStrings = Shire.Core.Resources.AppStrings;

namespace Wolf.Core.ViewModels.Dashboard.NoWifi
{
    [DependsOnProps]
    public class MobileNoWifiViewModel : BaseViewModel
    {
        private readonly IAppLauncherService appLauncher;
        private readonly INoWifiDashboardService noWifiDashboardService;
        private readonly IWolfAnalytics analytics;
        private readonly ILockScreenHandler lockScreenHandler;

        /// <summary>
        /// These three subscriptions are set up on show and released on hide and in Dispose.
        /// </summary>
        private IDisposable attemptingToConnectSub;
        private IDisposable successfullyConnectedSub;
        private IDisposable failedToConnectSub;

        public readonly INC<bool> IsConnecting = new NC<bool>();
        public readonly INC<string> StatusText = new NC<string>();

        private ErrorCode errorCode;
        public readonly INC<string> ErrorCodeText = new NC<string>();

        /// <summary>
        /// Set once on the first success and never cleared, so only one success navigates, even
        /// across later shows.
        /// </summary>
        private bool hasSuccessfullyConnected;

        public static string InternetText => AppStrings.internet_connection_error;
        public static string TryAgainText => AppStrings.internet_try_again;
        public static string CheckSettingsText => ShireAppStrings.internet_check_settings.ToUpper();

        /// <summary>
        /// A new command object is built on every read of this property.
        /// </summary>
        public IMvxAsyncCommand TryAgainClicked => new MvxAsyncCommand(DoTryAgainClicked);
        public IMvxCommand SettingsClicked => new MvxCommand(DoSettingClicked);

        public MobileNoWifiViewModel(ILocalSettings localSettings,
                                     IAppLauncherService appLauncher,
                                     INoWifiDashboardService noWifiDashboardService,
                                     IWolfAnalytics analytics,
                                     ILockScreenHandler lockScreenHandler)
            : base(localSettings)
        {
            try
            {
                this.appLauncher = appLauncher;
                this.noWifiDashboardService = noWifiDashboardService;
                this.analytics = analytics;
                this.lockScreenHandler = lockScreenHandler;
            }
            finally
            {
                RegisterChangeHandlers();
            }
        }

        public void Init(NoWifiScreenNavObject nav)
        {
            this.errorCode = nav.ErrorCode;
        }

        public override async Task OnViewShown()
        {
            await base.OnViewShown();
            IsConnecting.Value = false;
            StatusText.Value = string.Empty;
            // NO_ERROR is shown as ConnectionFailure_FailedOther, so the screen always displays a
            // failure code; navigating here with NO_ERROR shows that code's readable text.
            ErrorCodeText.Value = this.errorCode == ErrorCode.NO_ERROR ?
                ErrorCode.ConnectionFailure_FailedOther.HumanReadable() : this.errorCode.HumanReadable();

            // The service state is reset before the new subscriptions attach.
            noWifiDashboardService.ResetState();

            SetUpConnectionSubs();

            // The analytics call runs after the subscriptions are live, so connection events that
            // arrive while it is awaited are still handled.
            await this.analytics.ErrorCodeDisplayed("No Wifi Dashboard", InternetText, ErrorCodeText.Value);
        }

        protected override void OnViewHidden()
        {
            base.OnViewHidden();
            DisposeConnectionSubs();
        }

        private void SetUpConnectionSubs()
        {
            // Old subscriptions are disposed first so that repeated shows never stack handlers.
            DisposeConnectionSubs();

            attemptingToConnectSub = noWifiDashboardService.WhenAttemptingToConnect.SubscribeWithErrorLogging(AttemptingToConnect);
            successfullyConnectedSub = noWifiDashboardService.WhenSuccessfullyConnected.SubscribeWithErrorLogging(SuccessfullyConnected);
            failedToConnectSub = noWifiDashboardService.WhenFailedToConnect.SubscribeWithErrorLogging(FailedToConnect);
        }

        private void AttemptingToConnect(string message)
        {
            Log.Trace("MobileNoWifiViewModel", "Attempting to connect.");
            IsConnecting.Value = true;
            StatusText.Value = message;
        }

        private void SuccessfullyConnected(string message)
        {
            if (hasSuccessfullyConnected)
            {
                Log.Trace(nameof(MobileNoWifiViewModel),"Successfully connected, but we've already successfully connected. Doing nothing.");
                return;
            }

            Log.Trace(nameof(MobileNoWifiViewModel), "Successfully connected. Navigating to dashboard.");
            hasSuccessfullyConnected = true;
            StatusText.Value = message;

            // A null handler falls through to the dashboard via the false default. When the
            // handler returns true, it takes over navigation and receives DoClose as a callback,
            // so this method returns without closing.
            if (lockScreenHandler?.NavigateToLockScreenWhenGainConnection(this.DoClose)
                ?? false)
            {
                return;
            }
            
            // The dashboard is requested before this screen closes.
            ShowViewModel<DashboardViewModel>();

            DoClose();
        }

        private void FailedToConnect(string message)
        {
            Log.Trace(nameof(MobileNoWifiViewModel), "Failed to connect.");
            IsConnecting.Value = false;
            StatusText.Value = message;
        }

        private async Task DoTryAgainClicked()
        {
            Log.Trace(nameof(MobileNoWifiViewModel), "TryAgainClicked.");
            // The spinner starts at once, then a 1.5 second wait runs before the retry. Later
            // status changes arrive through the subscriptions, possibly off the UI thread because
            // of ConfigureAwait(false).
            IsConnecting.Value = true;
            await Task.Delay(1500).ConfigureAwait(false);
            await noWifiDashboardService.TryAgain().ConfigureAwait(false);
        }

        private void DoSettingClicked()
        {
            // Built-in devices switch Wi-Fi on and open the in-app Wi-Fi settings; other devices
            // launch the system Settings app.
            if (deviceInfo.IsBuiltIn)
            {
                wifiService.TurnWifiOn();
                base.ShowViewModel<SettingsWifiViewModel>();
            }
            else
            {
                appLauncher.LaunchApp(LaunchableApp.Settings);
            }
        }

        public override void Dispose()
        {
            base.Dispose();

            DisposeConnectionSubs();
            // Dispose also disposes the injected service itself, not only the subscriptions to it.
            noWifiDashboardService?.Dispose();

            this.UnregisterChangeHandlers();
        }

        private void DisposeConnectionSubs()
        {
            // Nulling each field after disposal makes repeated calls from hide and Dispose
            // harmless.
            attemptingToConnectSub?.Dispose();
            attemptingToConnectSub = null;

            successfullyConnectedSub?.Dispose();
            successfullyConnectedSub = null;

            failedToConnectSub?.Dispose();
            failedToConnectSub = null;
        }
    }
}
