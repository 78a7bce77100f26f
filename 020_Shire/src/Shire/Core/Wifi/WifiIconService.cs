/*
 * Derives a single icon state from the wifi service and the connectivity plugin and publishes it.
 * Any enabled, network-state or signal-strength notification recomputes the state from scratch. A
 * value is pushed only when it differs from the last one, and the replay buffer of one gives each
 * new subscriber the current icon. Dispose ends the three subscriptions.
 */
using System;
using System.Linq;
using System.Reactive.Subjects;
using Plugin.Connectivity.Abstractions;
using static Shire.Core.Wifi.WifiNetworkInfo;

namespace Shire.Core.Wifi
{
    public class WifiIconService : IWifiIconService, IDisposable
    {
        readonly IWifiService wifiService;
        readonly ReplaySubject<WifiIconState> _whenWifiIconChange = new ReplaySubject<WifiIconState>(1);
        /// <summary>
        /// Null until the first computation, so the first state is always published.
        /// </summary>
        WifiIconState? oldIcon;
        readonly IConnectivity connectivity;

        readonly IDisposable enableChanged;
        readonly IDisposable networkStateChanged;
        readonly IDisposable signalStrengthChanged;
        public IObservable<WifiIconState> WhenWifiIconChanged => _whenWifiIconChange;

        public WifiIconService(IWifiService wifiService, IConnectivity connectivity)
        {
            this.wifiService = wifiService;
            this.connectivity = connectivity;
            // Dependencies are stored before subscribing because a replaying source can call
            // UpdateIcon during Subscribe.
            enableChanged = wifiService.WhenEnabledChanged?.Subscribe(x => UpdateIcon());
            networkStateChanged = wifiService.WhenNetworkStateChanged?.Subscribe( x => UpdateIcon());
            signalStrengthChanged = wifiService.WhenSignalStrengthChanged?.Subscribe(x => UpdateIcon());
        }

        void UpdateIcon()
        {
            var state = CheckIconState();
            if (oldIcon == state)
                return;

            oldIcon = state;
            _whenWifiIconChange.OnNext(state);
        }

        WifiIconState CheckIconState()
        {
            // Checks run from coarsest to finest: wifi off, then no network or a blank SSID, then
            // no internet, then signal level.
            if (!wifiService.IsWifiEnabled)
                return WifiIconState.Disabled;

            var network = wifiService.ActiveNetworkInfo;
            if (network == null || string.IsNullOrWhiteSpace(network.Ssid))
                return WifiIconState.EnabledNotConnected;

            if (!connectivity.IsConnected)
                return WifiIconState.ConnectedNoInternet;

            // Password networks and identity-plus-password networks get the locked variants.
            var locked = new[]
            {
                AuthType.IdentityPass, AuthType.Pass
            }.Contains(network.Auth);

            // Example: Rssi -75 on a WpaWpa2 network is level Two and locked, giving
            // ConnectedWeakLocked; levels One and Two share that locked icon. Rssi -1 is level
            // None and falls through to Unknown.
            switch (network.WifiRssiLevel)
            {
                case RssiLevel.One:
                    return locked ? WifiIconState.ConnectedWeakLocked : WifiIconState.ConnectedWeakest;

                case RssiLevel.Two:
                    return locked ? WifiIconState.ConnectedWeakLocked : WifiIconState.ConnectedWeak;

                case RssiLevel.Three:
                    return locked ? WifiIconState.ConnectedStrongLocked : WifiIconState.ConnectedStrong;

                case RssiLevel.Four:
                    return locked ? WifiIconState.ConnectedStrongestLocked : WifiIconState.ConnectedStrongest;

                default:
                    return WifiIconState.Unknown;
            }
        }

        public void Dispose()
        {
            enableChanged?.Dispose();
            networkStateChanged?.Dispose();
            signalStrengthChanged?.Dispose();
        }
    }
}
