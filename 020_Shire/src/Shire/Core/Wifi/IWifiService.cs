/*
 * Controls Wi-Fi on the platform. It lists networks, connects to one and returns a result code,
 * turns Wi-Fi on or off, and disables configured networks. Enabled state, network state, signal
 * strength and the active network are each readable and also published as a change stream.
 * Connectivity is checked by ping, by a poor-connection test and by an ensure call with a timeout.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;

namespace Shire.Core.Wifi
{
    public interface IWifiService : IDisposable
    {
        Task<List<WifiNetworkInfo>> GetNetworks();

        Task<WifiConnectionResults> ConnectToNetwork(WifiNetworkInfo wifi);

        bool InNetworkStateWithoutConnectivity();

        /// <summary>
        /// Converts a security string into the network's SecurityType value.
        /// </summary>
        WifiNetworkInfo.SecurityType GetSecurityType(string sr);

        void DisableConfiguredNetworks();

        bool IsWifiEnabled { get; }

        int CurrentSignalStrength { get; }

        WifiNetworkInfo ActiveNetworkInfo { get; }

        WifiEnabledState EnabledState { get; }

        WifiNetworkState NetworkState { get; }

        IObservable<int> WhenSignalStrengthChanged { get; }
        
        IObservable<WifiEnabledState> WhenEnabledChanged { get; }
        
        IObservable<WifiNetworkState> WhenNetworkStateChanged { get; }

        IObservable<WifiNetworkInfo> WhenNetworkChanged { get; }

        void TurnWifiOn();

        void TurnWifiOff();

        /// <summary>
        /// Refreshes the connectivity state synchronously, unlike the three async checks that
        /// follow.
        /// </summary>
        void RefreshConnectivityState();

        Task<bool> IsConnectionPoor();

        Task<bool> PingSucceeds();

        /// <summary>
        /// ensureConnectionTimeout defaults to 15.
        /// </summary>
        Task<bool> EnsureConnection(int ensureConnectionTimeout = 15);
    }
}
