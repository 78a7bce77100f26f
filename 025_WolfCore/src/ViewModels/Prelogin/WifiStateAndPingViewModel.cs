/*
 * Base for pre-login screens that need connectivity checks. The constructor starts watching aip
 * for a Disconnected state. Each disconnect starts a watch for reconnection; if ten seconds pass
 * without any state change, it runs CheckNetworkState, which refreshes connectivity and shows the
 * no-Wi-Fi dialog on failure. Subclasses call CheckNetworkState, CheckWifiState or
 * CheckWifiAndUpdateUI before acting on the network. Hiding or disposing the view ends both
 * watches.
 */
using System;
using Shire.Core.ShireMvx;
using Shire.Core.Wifi;
using System.Collections.Generic;
using System.Reactive.Linq;
using Shire.Core.Util.Extensions;
using MvvmCross.Platform;
using MvvmCross.Platform.Core;
using Wolf.Core.ViewModels.Dialogs;
using MvvmCross.FieldBinding;
using Wolf.Core.Services;
using Wolf.Core.Resources;

namespace Wolf.Core.ViewModels.PreLogin
{
    public abstract class WifiStateAndPingViewModel : BaseViewModel
    {
        // fields
        IDisposable networkDisconnectedSub = null;
        IDisposable monitorReconnectionSub = null;
        /// <summary>
        /// States that count as a reconnection attempt, Connected included. Seeing any of them
        /// within the timeout ends the watch without a dialog.
        /// </summary>
        readonly List<WifiNetworkState> ConnectingWifiNetworkStates = new List<WifiNetworkState>
        {
            WifiNetworkState.ConnectingToConnection,
            WifiNetworkState.ObtainingIPAddress,
            WifiNetworkState.Authenticating,
            WifiNetworkState.Connecting,
            WifiNetworkState.Connected
        };


        /// <summary>
        /// Loading indicator that CheckWifiAndUpdateUI turns on.
        /// </summary>
        public readonly INC<bool> IsLoading = new NC<bool>(false);

        protected WifiStateAndPingViewModel(ILocalSettings localSettings) : base(localSettings)
        {
            // Created only here, so after OnViewHidden disposes it, later disconnects are no
            // longer watched even if the view is shown again.
            networkDisconnectedSub = aip.WhenNetworkStateChanged
                                        .Where(state => state == WifiNetworkState.Disconnected)
                                        .Subscribe(ShowDialogIfNotConnectingInTenSeconds);
        }

        /// <summary>
        /// Leaves IsLoading on when the check passes, so the caller must clear it after its own
        /// work. It is turned off only on failure.
        /// </summary>
        protected bool CheckWifiAndUpdateUI()
        {
            IsLoading.Value = true;
            var successful = CheckWifiState();
            if (!successful)
            {
                IsLoading.Value = false;
            }
            return successful;
        }


        /// <summary>
        /// Passes only when aip reports exactly Connected after a refresh. CheckNetworkState
        /// instead tests aiq.IsConnected.
        /// </summary>
        public bool CheckWifiState()
        {
            aip.RefreshConnectivityState();
            if (aip.NetworkState != WifiNetworkState.Connected)
            {
                SafelyShowDefaultNoWifiDialog();
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Replaces any earlier watch, so repeated disconnects keep only one pending timeout.
        /// </summary>
        public void ShowDialogIfNotConnectingInTenSeconds(WifiNetworkState state)
        {
            DisposeMonitorSub();
            // Timeout comes before Where, so the ten seconds restart on every state change,
            // including non-connecting ones. Only ten seconds with no change at all raise the
            // timeout error.
            monitorReconnectionSub = aip.WhenNetworkStateChanged
                                        .Timeout(TimeSpan.FromSeconds(10))
                                        .Where(x => ConnectingWifiNetworkStates.Contains(x))
                                        .Take(1)
                                        .Subscribe(x => { },
                                                    ex =>
                                                    {
                                                        // The timeout error means no reconnection was seen,
                                                        // so connectivity is checked, which may show the
                                                        // dialog. Completion after one connecting state just
                                                        // disposes the watch.
                                                        CheckNetworkState();
                                                        DisposeMonitorSub();
                                                    }, DisposeMonitorSub);
        }

        /// <summary>
        /// Virtual so subclasses can change what counts as connected; the reconnection watch calls
        /// this version through override.
        /// </summary>
        public virtual bool CheckNetworkState()
        {
            aip.RefreshConnectivityState();
            if (!aiq.IsConnected)
            {
                SafelyShowDefaultNoWifiDialog();
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Callers in this class use the default, so the Wi-Fi variant of the dialog is shown.
        /// </summary>
        void SafelyShowDefaultNoWifiDialog(bool showNoInternetVersion = false)
        {
            IDialogPresenter presenter;
            IMvxMainThreadDispatcher mainDispatcher;
            // If either service is not registered, nothing is shown. Otherwise the check and
            // display run on the main thread.
            if (Mvx.TryResolve(out presenter) && Mvx.TryResolve(out mainDispatcher))
            {
                mainDispatcher.RequestMainThreadAction(() =>
                {
                    // Only shows dialog when the current view is an app view (some feature) and there isn't an existing No Wifi Dialog already
                    if (presenter.CurrentMainViewModel is BaseViewModel && presenter.CurrentDialogViewModel<NoWifiDialogViewModel>() == null)
                    {
                        ShowDefaultNoWifiDialog(showNoInternetVersion);
                    }
                });
            }
        }

        void ShowDefaultNoWifiDialog(bool showNoInternetVersion)
        {
            // The no-internet variant has only an OK button and does not offer to turn on Wi-Fi.
            // The Wi-Fi variant offers cancel and turn-on buttons.
            if (showNoInternetVersion)
            {
                ShowNoInternetConnectionDialog(new NoWifiDialogViewModel.DisplayData
                {
                    Title = AppStrings.default_no_internet_connection_title,
                    Description = AppStrings.default_no_internet_connection_description,
                    OkButtonText = AppStrings.default_no_wifi_ok,
                    CancelButtonText = string.Empty,
                    TurnOnWifi = false,
                    ShowCentered = true
                });
            }
            else
            {
                ShowNoInternetConnectionDialog(new NoWifiDialogViewModel.DisplayData
                {
                    Title = AppStrings.default_no_wifi_title,
                    Description = AppStrings.default_no_wifi_description,
                    CancelButtonText = AppStrings.default_no_wifi_cancel,
                    OkButtonText = AppStrings.default_no_wifi_turn_on,
                    ShowCentered = true
                });
            }
        }

        /// <summary>
        /// Both watches stop when the view is hidden, so no dialog can appear over another screen.
        /// </summary>
        protected override void OnViewHidden()
        {
            base.OnViewHidden();
            DisposeNetworkSub();
            DisposeMonitorSub();
        }

        /// <summary>
        /// Subscriptions are released before the base class disposes.
        /// </summary>
        public override void Dispose()
        {
            DisposeNetworkSub();
            DisposeMonitorSub();
            base.Dispose();
        }

        void DisposeNetworkSub()
        {
            networkDisconnectedSub?.Dispose();
            networkDisconnectedSub = null;
        }

        void DisposeMonitorSub()
        {
            monitorReconnectionSub?.Dispose();
            monitorReconnectionSub = null;
        }
    }
}
