/*
 * Drives the onboarding Wi-Fi step: scanning for networks, joining a chosen one, and moving to the
 * next setup screen once online. The constructor subscribes ChangeWifiState to network state
 * changes. DoConnect records the desired SSID, which that callback then uses to decide whether the
 * connection that came up is the right one. Open networks are joined directly, with a retry as
 * WEP, while password networks are handed to SettingsOtherWifiDialogViewModel. Before each advance
 * the subscription is disposed so no later state change navigates a second time. The next screen
 * depends on the console's machine type: rowers skip measurement selection and go straight to time
 * zone.
 */
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Windows.Input;
using MvvmCross.FieldBinding;
using MvvmCross.Core.ViewModels;
using Shire.Core;
using Pelrenia.Core;
using Shire.Core.PropertyDependency.Attributes;
using Shire.Core.Util.Extensions;
using Shire.Core.Wifi;
using fenreVio.Logger;
using Wolf.Core.Resources;
using Plugin.Connectivity.Abstractions;
using Wolf.Core.ViewModels.Settings.Wifi;
using Wolf.Core.Services;
using Shire.Core.ShireMvx;
using Wolf.Core.ViewModels.Onboarding.TimeZone;
using Wolf.Core.ViewModels.Onboarding.Measurements;

namespace Wolf.Core.ViewModels.Onboarding.Wifi
{
    public class WifiSelectionViewModel : BaseViewModel
    {
        private readonly IWifiService wifiService;
        private readonly IConnectivity connectivity;
        /// <summary>
        /// Null until DoConnect runs. While it is null, any connected state advances onboarding.
        /// </summary>
        private string DesiredNetworkSsid;
        private readonly bool showUnitsConfiguration;

        private IDisposable wifiStateChanged;

        public WifiSelectionViewModel(ILocalSettings localsettings, IWifiService wifiService, IConnectivity connectivity) : base(localsettings)
        {
            this.wifiService = wifiService;
            this.connectivity = connectivity;

            wifiStateChanged = wifiService.WhenNetworkStateChanged.Subscribe(ChangeWifiState);

            var type = localSettings?.Console?.ConsoleInfo?.MachineType;
            // True when the machine type is unknown or is not a rower. It selects
            // MeasurementSelectionViewModel over TimeZoneViewModel as the next child view.
            showUnitsConfiguration = type == null || !type.Value.IsRower();
        }

        /// <summary>
        /// The user went past this step with the setup's skip button instead of joining a network.
        /// </summary>
        public bool HasSkippedWifi { get; set; }

        /// <summary>
        /// Shown while either a scan or a connection attempt is in progress.
        /// </summary>
        [DependsOn(nameof(IsScanning), nameof(IsConnecting))]
        public bool IsLoadingIndicatorVisible
        {
            get
            {
                return IsScanning.Value || IsConnecting.Value;
            }
        }

        /// <summary>
        /// Depends on the derived property, so it updates whenever IsScanning or IsConnecting
        /// changes.
        /// </summary>
        [DependsOn(nameof(IsLoadingIndicatorVisible))]
        public bool IsNotLoadingIndicatorVisible
        {
            get
            {
                return !IsLoadingIndicatorVisible;
            }
        }

        public INC<System.Collections.Generic.List<WifiNetworkInfo>> Networks = new NC<System.Collections.Generic.List<WifiNetworkInfo>>();
        public INC<bool> IsScanning = new NC<bool>();
        public INC<bool> IsConnecting = new NC<bool>();
        public INC<string> MessageToUser = new NC<string>();
        public INC<string> WifiConnectError = new NC<string>();


        public ICommand StartScan
        {
            get
            {
                return new MvxCommand(DoStartScan);
            }
        }

        public ICommand GoToOther
        {
            get
            {
                return new MvxCommand(DoGoToOther);
            }
        }

        public ICommand Connect
        {
            get
            {
                return new MvxAsyncCommand<WifiNetworkInfo>(DoConnect);
            }
        }

        private void ChangeWifiState(WifiNetworkState wifiState)
        {
            // Decides from connectivity.IsConnected and the active SSID, not from the state value
            // passed in.
            if (connectivity.IsConnected)
            {
                // The active SSID may come wrapped in quotes, so they are stripped first: an
                // active "Home" with quotes matches a desired Home.
                if (DesiredNetworkSsid == null || wifiService.ActiveNetworkInfo.Ssid.Replace("\"", "") == DesiredNetworkSsid)
                {
                    Log.Trace("Wifi", "Wifi connected with internet");

                    wifiStateChanged?.Dispose();
                    ShowNextOnboardingViewModel();
                }
            }
        }

        private void DoStartScan()
        {
            // Fire-and-forget. The command returns before the scan finishes, and IsScanning
            // reports progress instead.
            Task.Run(Scan);
        }

        public async Task Scan()
        {
            IsScanning.Value = true;

            // Wi-Fi is switched on before every scan, so a scan can start with the radio off.
            wifiService.TurnWifiOn();

            try
            {
                Networks.Value = await wifiService.GetNetworks();
            }
            catch (TimeoutException)
            {
                // Only TimeoutException is caught. Networks then keeps its previous value and
                // scanning state is cleared below.
                Log.Trace("Wifi", "WifiService timed out scanning for networks");
            }

            IsScanning.Value = false;
        }

        public async Task Init()
        {
            // Awaited, so the first network list is loaded before Init completes.
            await Scan();
        }

        private void DoGoToOther()
        {
            // Passes a new, empty network object, unlike the Connect path, which passes the
            // selected network.
            ShowViewModel<SettingsOtherWifiDialogViewModel>(new WifiNetworkInfo());
        }

        public async Task DoConnect(WifiNetworkInfo wifi)
        {
            // Set before anything else so that, if the state callback fires during the attempt, it
            // only accepts this SSID.
            DesiredNetworkSsid = wifi.Ssid;

            Log.Trace("Wifi", "Attempting to connect to wifi network: " + wifi.Ssid);

            // If the selected network equals the one already active, onboarding advances without
            // reconnecting.
            if (wifi == wifiService.ActiveNetworkInfo)
            {
                wifiStateChanged?.Dispose();
                ShowNextOnboardingViewModel();
                return;
            }

            switch (wifi.Auth)
            {
                case WifiNetworkInfo.AuthType.None:
                    // IsConnecting is raised around each attempt so the loading indicator covers
                    // both the first try and the WEP retry.
                    IsConnecting.Value = true;
                    var connected = await wifiService.ConnectToNetwork(wifi);
                    IsConnecting.Value = false;

                    // brutal hack to fix the case where wifi authenticates with WPA/WPA2 but security is WEP 
                    if (connected != WifiConnectionResults.Success && wifi.Security == WifiNetworkInfo.SecurityType.None)
                    {
                        Log.Trace("Wifi", "Connection failed over WPA/WPA2, attempting to connect over WEP");
                        // The retry changes the caller's network object, so its Security stays Wep
                        // after this call whether or not the retry succeeds.
                        wifi.Security = WifiNetworkInfo.SecurityType.Wep;
                        IsConnecting.Value = true;
                        connected = await wifiService.ConnectToNetwork(wifi);
                        IsConnecting.Value = false;
                    }

                    if (connected == WifiConnectionResults.AuthenticationError)
                    {
                        // An authentication error gets its own message. Any other result that is
                        // not Success gets the generic connect error.
                        WifiConnectError.Value = AppStrings.authentication_invalid_user_pass;
                    }
                    else if (connected == WifiConnectionResults.Success)
                    {
                        // The subscription is disposed first, so the state callback cannot also
                        // advance onboarding for the same connection.
                        wifiStateChanged?.Dispose();
                        ShowNextOnboardingViewModel();
                        DoClose();
                    }
                    else
                    {
                        WifiConnectError.Value = AppStrings.wifi_connect_error;
                    }
                    break;
                // Networks needing a password, or an identity and password, go to the dialog with
                // the selected network and are not joined here.
                case WifiNetworkInfo.AuthType.Pass:
                case WifiNetworkInfo.AuthType.IdentityPass:
                    ShowViewModel<SettingsOtherWifiDialogViewModel>(wifi);
                    break;
                default:
                    // Any other auth type is only logged, and no error is shown to the user.
                    Log.Trace("Wifi", "Unsupported WiFi authorization type: " + wifi.Auth);
                    break;
            }
        }

        public override void Dispose()
        {
            // Disposed here as well, since the subscription stays open if onboarding never
            // advanced.
            wifiStateChanged?.Dispose();
            base.Dispose();
        }

        private void ShowNextOnboardingViewModel()
        {
            if (showUnitsConfiguration)
            {
                ShowViewModel<OnBoardingSetupViewModel>(null, ShireViewParams.ChildView<MeasurementSelectionViewModel>());
            }
            else
            {
                ShowViewModel<OnBoardingSetupViewModel>(null, ShireViewParams.ChildView<TimeZoneViewModel>());
            }
        }
    }
}
