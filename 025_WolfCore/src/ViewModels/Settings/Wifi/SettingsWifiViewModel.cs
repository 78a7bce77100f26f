/*
 * Drives the Wi‑Fi settings screen: an on/off switch, the connected network and a list of the
 * other visible networks. Init loads the list and the current state once, then subscribes to the
 * service's enabled, state and connected-network events. Each of those handlers refreshes the same
 * bindable fields, and Dispose releases the subscriptions. Scans go through a retry policy that
 * waits longer after each timeout. Picking an open network connects at once, while secured or
 * hand-entered networks open SettingsOtherWifiDialogViewModel.
 */
using System;
using System.Threading.Tasks;
using MvvmCross.Core.ViewModels;
using Shire.Core.PropertyDependency.Attributes;
using Wolf.Core.Resources;
using System.Windows.Input;
using MvvmCross.FieldBinding;
using Shire.Core.Util.Extensions;
using Plugin.Connectivity.Abstractions;
using fenreVio.Logger;
using System.Collections.Generic;
using Shire.Core.Wifi;
using Polly;
using Wolf.Core.Services;
using Pelrenia.Core.Util;

namespace Wolf.Core.ViewModels.Settings.Wifi
{
    public partial class SettingsWifiViewModel : BaseViewModel
    {
        private IWifiService wifiService;
        private readonly IConnectivity connectivity;
        /// <summary>
        /// Retries scans that throw TimeoutException; the constructor sets the delays.
        /// </summary>
        private readonly AsyncPolicy scanAndRetryNetworksPolicy;
        private const int MaxWifiScanRetries = 5;

        /// <summary>
        /// Kept so Dispose can end the subscriptions made in Init.
        /// </summary>
        private IDisposable networkChangedSub;
        private IDisposable wifiStateChangeSub;
        private IDisposable wifiEnabledChangeSub;

        public ICommand ToggleSwitch
        {
            get
            {
                return new MvxCommand(DoToggleSwitch);
            }
        }

        public ICommand OtherNetworkClicked
        {
            get
            {
                return new MvxCommand(DoOtherNetworkClicked);
            }
        }

        public ICommand ForgetCurrentNetwork
        {
            get
            {
                return new MvxCommand(DoForgetCurrentNetwork);
            }
        }

        public ICommand SelectWifiNetwork
        {
            get
            {
                return new MvxAsyncCommand<WifiNetworkInfo>(DoOpenNetworkDialog);
            }
        }

        /// <summary>
        /// Mirrors IsScanning, which Init sets around the first scan; the refreshes run by the
        /// event handlers leave it unchanged.
        /// </summary>
        [DependsOn(nameof(IsScanning))]
        public bool IsLoadingIndicatorVisible
        {
            get
            {
                return IsScanning.Value;
            }
        }

        public readonly INC<bool> IsWifiOn = new NC<bool>();
        public readonly INC<string> ErrorMsg = new NC<string>();
        public readonly INC<WifiNetworkInfo> CurrentNetwork = new NC<WifiNetworkInfo>();
        /// <summary>
        /// Visible networks other than the connected one, strongest first; set to null when a state
        /// change finds Wi‑Fi off.
        /// </summary>
        public readonly INCList<WifiNetworkInfo> WifiNetworks = new NCList<WifiNetworkInfo>();

        public INC<bool> IsScanning = new NC<bool>();

        public SettingsWifiViewModel(ILocalSettings localSettings, IWifiService wifiService, IConnectivity connectivity) : base(localSettings)
        {
            this.wifiService = wifiService;
            this.connectivity = connectivity;

            // Allows up to 5 retries after the first attempt, waiting 2^attempt seconds: 2, 4, 8,
            // 16 and 32, about 62 s in all, before the last TimeoutException is rethrown to
            // UpdateWifiNetworks.
            scanAndRetryNetworksPolicy = Policy
                .Handle<TimeoutException>()
                .WaitAndRetryAsync
                (
                   retryCount: MaxWifiScanRetries,
                   sleepDurationProvider: attempt => TimeSpan.FromSeconds(Math.Pow(2, attempt))
                );
        }

        public async Task Init()
        {
            // Subscriptions are made only after this first load completes, so no handler runs
            // while it is still in progress.
            this.IsScanning.Value = true;
            await UpdateWifiNetworks();
            CurrentNetwork.Value = wifiService.ActiveNetworkInfo;
            IsWifiOn.Value = wifiService.IsWifiEnabled;
            this.IsScanning.Value = false;

            wifiStateChangeSub = this.wifiService.WhenNetworkStateChanged.SubscribeAsync(WifiStateChanged);
            networkChangedSub = this.wifiService.WhenNetworkChanged.SubscribeAsync(ConnectedNetworkChanged);
            wifiEnabledChangeSub = this.wifiService.WhenEnabledChanged.SubscribeAsync(WifiEnabledChanged);
        }

        private async Task WifiEnabledChanged(WifiEnabledState enabledState)
        {
            // Enabling counts as on, so the switch follows a turn-on that is still in progress;
            // UpdateWifiNetworks itself does nothing unless the service reports Wi‑Fi enabled.
            IsWifiOn.Value = enabledState == WifiEnabledState.Enabled || enabledState == WifiEnabledState.Enabling;
            await UpdateWifiNetworks();
        }

        private async Task WifiStateChanged(WifiNetworkState state)
        {
            CurrentNetwork.Value = this.wifiService.ActiveNetworkInfo;

            // Clears the list when Wi‑Fi is off, because UpdateWifiNetworks returns early in that
            // case and would leave the last scan on screen.
            if (!wifiService.IsWifiEnabled)
            {
                WifiNetworks.Value = null;
            }
            else
            {
                await UpdateWifiNetworks();
            }
        }

        private void DoToggleSwitch()
        {
            // The switch value is set at once rather than waiting for WifiEnabledChanged, which
            // later sets it from the reported state.
            if (IsWifiOn.Value)
            {
                wifiService.TurnWifiOff();
                IsWifiOn.Value = false;
                return;
            }

            wifiService.TurnWifiOn();
            IsWifiOn.Value = true;
        }

        /// <summary>
        /// The saved networks are disabled, which drops the current connection; the service's
        /// state change then refreshes the list.
        /// </summary>
        private void DoForgetCurrentNetwork()
        {
            wifiService.DisableConfiguredNetworks();
            CurrentNetwork.Value = wifiService.ActiveNetworkInfo;
        }

        private async Task ConnectedNetworkChanged(WifiNetworkInfo network)
        {
            // Reads the active network from the service rather than from the event argument, as
            // the other handlers do.
            CurrentNetwork.Value = this.wifiService.ActiveNetworkInfo;
            await UpdateWifiNetworks();
        }

        private async Task UpdateWifiNetworks()
        {
            // Returns with WifiNetworks unchanged; WifiStateChanged is what clears it.
            if (!wifiService.IsWifiEnabled)
            {
                return;
            }

            List<WifiNetworkInfo> networks = new List<WifiNetworkInfo>();
            try
            {
                // The lambda assigns the outer list, so after retries it holds the result of the
                // attempt that succeeded.
                await scanAndRetryNetworksPolicy.ExecuteAsync(async () => networks = await wifiService.GetNetworks());
            }
            catch (TimeoutException)
            {
                // Reached once every retry has timed out; the error is logged and the old list
                // stays. Other exceptions are not caught here.
                Log.Error(nameof(Wifi), "WifiService timed out scanning for networks");
                return;
            }

            // Sorts by descending strength: strengths 40, 90, 65 become 90, 65, 40. The null
            // checks cover GetNetworks returning null.
            networks?.Sort((a, b) => b.ConnectionStrength.CompareTo(a.ConnectionStrength));

            var currentNetwork = wifiService.ActiveNetworkInfo;
            // Drops entries whose DisplayName matches the connected network, ignoring case, since
            // that network is shown separately through CurrentNetwork. With no active network or
            // no name, the ?? keeps every entry.
            networks?.RemoveAll(x => currentNetwork?.DisplayName?.Equals(x.DisplayName, StringComparison.CurrentCultureIgnoreCase) ?? default(bool));
            WifiNetworks.Value = networks;
        }

        /// <summary>
        /// Open networks connect directly without the dialog. An authentication error is shown as an
        /// invalid credentials message, and any other non-success result as a general connect
        /// error.
        /// </summary>
        private async Task DoOpenNetworkDialog(WifiNetworkInfo network)
        {
            if (network.Security == WifiNetworkInfo.SecurityType.None)
            {
                var result = await wifiService.ConnectToNetwork(network);
                if (result == WifiConnectionResults.AuthenticationError)
                {
                    ErrorMsg.Value = AppStrings.authentication_invalid_user_pass;
                }
                else if (result != WifiConnectionResults.Success)
                {
                    ErrorMsg.Value = AppStrings.wifi_connect_error;
                }
                return;
            }

            // Secured networks go to the dialog, whose Init takes a WifiNetworkInfo to fill its
            // fields.
            ShowViewModel<SettingsOtherWifiDialogViewModel>(network);
        }

        private void DoOtherNetworkClicked()
        {
            // A new WifiNetworkInfo starts the dialog from that object's defaults, so the user
            // enters the network by hand.
            ShowViewModel<SettingsOtherWifiDialogViewModel>(new WifiNetworkInfo());
        }

        public override void Dispose()
        {
            // Ends the three event subscriptions, so service events no longer reach this view
            // model once it is disposed.
            this.networkChangedSub?.Dispose();
            this.wifiStateChangeSub?.Dispose();
            this.wifiEnabledChangeSub?.Dispose();
            base.Dispose();
        }
    }
}
