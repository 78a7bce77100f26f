/*
 * Base for pre-login screens that watch Wi-Fi. While the view is shown, each Disconnected event
 * starts a ten-second watch. If no recovery state arrives, the watch rechecks connectivity and
 * shows the no-Wi-Fi dialog when still offline. The dialog is queued to the main thread and is
 * shown only when a BaseViewModel is the main view model and no NoWifiDialog is already open, so
 * repeated checks don't stack dialogs. Both subscriptions are kept in fields and disposed when the
 * view hides or the object is disposed. Registration navigation checks connectivity first and then
 * location.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Reactive.Linq;
using System.Windows.Input;
using FieldBinding;
using MvvmCross.FieldBinding;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using Refit;
using Shire.Core;
using Shire.Core.ShireMvx;
using Shire.Core.Wifi;
using Wolf.Core.Services;
using Wolf.Core.Util;
using Wolf.Core.Services.GeoLocation;
using Wolf.Core.ViewModels.Dialogs;
using Wolf.Core.Resources;
using MvvmCross.Platform.Core;
using Shire.Core.PropertyDependency.Attributes;

namespace Wolf.Core.ViewModels.Prelogin
{
    public abstract class WifiStateAndPingViewModel : BaseViewModel
    {
        /// <summary>
        /// Lives from OnViewShown until the view hides. monitorReconnectionSub holds at most one
        /// ten-second watch at a time.
        /// </summary>
        private IDisposable networkDisconnectedSub;
        private IDisposable monitorReconnectionSub;
        private readonly IGeoLocationService geoLocationService;

        /// <summary>
        /// A new command is created on each read. Here it runs DoGoToJoin, which does nothing
        /// unless a subclass overrides it.
        /// </summary>
        public ICommand GoToJoin { get { return new MvxCommand(DoGoToJoin); } }

        /// <summary>
        /// States that end the watch as a recovery. Disconnected is not in the list, so a further
        /// disconnect does not end the watch.
        /// </summary>
        private readonly List<WifiNetworkState> ConnectingWifiNetworkStates = new List<WifiNetworkState>
        {
            WifiNetworkState.Connected,
            WifiNetworkState.Disconnecting,
            WifiNetworkState.HardwareDetected,
            WifiNetworkState.Idle,
            WifiNetworkState.Scanning
        };

        /// <summary>
        /// Set true by CheckWifiAndUpdateUI and reset there only on failure. On success it stays
        /// true for the caller to clear.
        /// </summary>
        [DependsOn(FieldBinding.ChangeTrigger.Set)]
        public readonly INC<bool> IsLoading = new NC<bool>(false);

        /// <summary>
        /// For the screens that pass only the settings: the location service comes from the container when
        /// it is registered.
        /// </summary>
        protected WifiStateAndPingViewModel(ILocalSettings localSettings)
            : this(localSettings, Mvx.CanResolve<IGeoLocationService>() ? Mvx.Resolve<IGeoLocationService>() : null)
        {
        }

        protected WifiStateAndPingViewModel(
            ILocalSettings localSettings,
            IGeoLocationService geoLocationService
        ) : base(localSettings)
        {
            // May be null when the one-argument constructor finds no registered service.
            // NavigateToRegistration reads it once connectivity passes, so those screens need it
            // registered.
            this.geoLocationService = geoLocationService;
        }

        public override System.Threading.Tasks.Task OnViewShown()
        {
            // If the network state is set to Disconnected, set up a ten-second timer to
            // recheck the state, and force it to an appropriate state if it hasn't
            // changed.  This is to avoid errant disconnected states that only last a
            // second or two.
            this.DisposeNetworkSub();
            // Disposing first means showing the view again replaces the subscription instead of
            // adding a second one.
            this.networkDisconnectedSub = this.wifiService.WhenNetworkStateChanged
                .Where(state => state == WifiNetworkState.Disconnected)
                .Subscribe(ShowDialogIfNotConnectingInTenSeconds);
            return base.OnViewShown();
        }

        protected bool CheckWifiAndUpdateUI()
        {
            IsLoading.Value = true;

            var wifiConnected = CheckWifiState();
            if (!wifiConnected)
            {
                IsLoading.Value = false;
            }

            return wifiConnected;
        }

        /// <summary>
        /// Refreshes the state and then requires NetworkState to be Connected. CheckNetworkState
        /// instead tests connectivity.IsConnected. Both show the Wi-Fi version of the dialog.
        /// </summary>
        public virtual bool CheckWifiState()
        {
            wifiService.RefreshConnectivityState();
            if (wifiService.NetworkState != WifiNetworkState.Connected)
            {
                SafelyShowDefaultNoWifiDialog();

                return false;
            }

            return true;
        }

        public void ShowDialogIfNotConnectingInTenSeconds(WifiNetworkState state)
        {
            // Each new Disconnected event drops the previous watch, so the ten-second window
            // starts over.
            DisposeMonitorSub();

            // Here we're watching the state to see if it changes within the timeout.
            // If it does, we let it run, otherwise we make sure that the state
            // is actually disconnected on timeout.
            this.monitorReconnectionSub = this.wifiService
                .WhenNetworkStateChanged
                .Timeout(TimeSpan.FromSeconds(10))
                .Where(x => ConnectingWifiNetworkStates.Contains(x))
                .Take(1)
                .Subscribe
                (
                    onNext: x => { },
                    onError: ex =>
                    {
                        // The timeout applies to the raw state stream before the filter, so any
                        // state change resets the ten seconds. An error therefore means ten quiet
                        // seconds or a stream failure, and connectivity is checked again.
                        CheckNetworkState();
                        DisposeMonitorSub();
                    },
                    onCompleted: DisposeMonitorSub
                );
        }

        public virtual bool CheckNetworkState()
        {
            this.wifiService.RefreshConnectivityState();
            if (!this.connectivity.IsConnected)
            {
                this.SafelyShowDefaultNoWifiDialog();

                return false;
            }

            return true;
        }

        /// <summary>
        /// Nothing is shown if the presenter or dispatcher is not registered. Both checks run on
        /// the main thread when the queued action executes, not when it is requested.
        /// </summary>
        private void SafelyShowDefaultNoWifiDialog(bool showNoInternetVersion = false)
        {
            // dirty - until we get IDialogPresenter as a proper interface in Shire
            // then we can ask about a proper interface
            if (Mvx.TryResolve(out IDialogPresenter presenter) &&
                Mvx.TryResolve(out IMvxMainThreadDispatcher dispatcher))
            {
                dispatcher.RequestMainThreadAction(() =>
                {
                    // check to see if there is a registered main viewmodel
                    if (!(presenter.CurrentMainViewModel is BaseViewModel))
                    {
                        return;
                    }

                    // check to see if there is currently a NoWifiDialog
                    var current = presenter.CurrentDialogViewModel<NoWifiDialogViewModel>();
                    if (current != null)
                    {
                        return;
                    }

                    ShowDefaultNoWifiDialog(showNoInternetVersion);
                });
            }
        }

        /// <summary>
        /// The no-internet version offers only OK, with an empty cancel text and TurnOnWifi off.
        /// The Wi-Fi version offers turn-on and cancel buttons.
        /// </summary>
        private void ShowDefaultNoWifiDialog(bool showNoInternetVersion)
        {
            if (showNoInternetVersion)
            {
                ShowNoInternetConnectionDialog(new NoWifiDialogViewModel.DisplayData()
                {
                    Title = AppStrings.default_no_internet_connection_title,
                    Description = AppStrings.default_no_internet_connection_description,
                    OkButtonText = AppStrings.default_no_wifi_ok,
                    CancelButtonText = string.Empty,
                    TurnOnWifi = false,
                    ShowCentered = true,
                });
            }
            else
            {
                ShowNoInternetConnectionDialog(new NoWifiDialogViewModel.DisplayData()
                {
                    Title = AppStrings.default_no_wifi_title,
                    Description = AppStrings.default_no_wifi_description,
                    CancelButtonText = AppStrings.default_no_wifi_cancel,
                    OkButtonText = AppStrings.default_no_wifi_turn_on,
                    ShowCentered = true,
                });
            }
        }

        /// <summary>
        /// Both subscriptions are dropped when the view hides; the disconnect watch is made again
        /// when it is shown.
        /// </summary>
        protected override void OnViewHidden()
        {
            // Both subscriptions are dropped after the base handling, so no dialog can appear
            // while the view is hidden.
            base.OnViewHidden();

            this.DisposeNetworkSub();
            this.DisposeMonitorSub();
        }

        public override void Dispose()
        {
            this.DisposeNetworkSub();
            this.DisposeMonitorSub();
            base.Dispose();
        }

        private void DisposeNetworkSub()
        {
            this.networkDisconnectedSub?.Dispose();
            this.networkDisconnectedSub = null;
        }

        private void DisposeMonitorSub()
        {
            this.monitorReconnectionSub?.Dispose();
            this.monitorReconnectionSub = null;
        }

        protected virtual void DoGoToJoin()
        {            
        }

        /// <summary>
        /// When offline, CheckNetworkState has already shown the dialog and nothing else happens.
        /// Inside the US the action runs. Otherwise an OK-only notice is shown and navigation does
        /// not run.
        /// </summary>
        protected void NavigateToRegistration(Action navigationAction)
        {
            if(CheckNetworkState())
            {
                if (geoLocationService.IsLocatedInUs)
                {
                    navigationAction.Invoke();
                    return;
                }

                this.ShowSimpleConfirmationDialog(
                    AppStrings.prelogin_non_us_dialog_title,
                    AppStrings.prelogin_non_us_dialog_message,
                    null,
                    string.Empty,
                    AppStrings.ok,
                    null,
                    null,
                    true,
                    true,
                    string.Empty,
                    null,
                    null,
                    false,
                    true);
            }
        }
    }
}
