/*
 * Shared base for platform wifi services: subclasses keep the state properties current and push
 * changes into four Rx subjects exposed as observables. Enabled state and network info use
 * ReplaySubject(1), so a new subscriber gets the latest value at once. Signal strength and network
 * state use plain subjects and deliver only later changes. Reachability is checked with the
 * Connectivity plugin against the API environment's endpoint. EnsureConnection waits on the
 * network state stream for a Connected state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using fenreVio.Api;
using Plugin.Connectivity.Abstractions;

namespace Shire.Core.Wifi
{
    public abstract class BaseWifiService : IWifiService, IDisposable
    {
        /// <summary>
        /// The reachability check uses port 80 with a 20-second limit.
        /// </summary>
        protected const int PingPort = 80;
        protected const int PingTimeoutMillis = 20000;

        public virtual bool IsWifiEnabled { get; protected set; }
        public int CurrentSignalStrength { get; protected set; }
        public virtual WifiNetworkInfo ActiveNetworkInfo { get; protected set; }
        public WifiEnabledState EnabledState { get; protected set; }
        public WifiNetworkState NetworkState { get; protected set; }

        protected readonly Subject<int> _whenSignalStrengthChanged = new Subject<int>();
        protected readonly ReplaySubject<WifiEnabledState> _whenEnabledChanged = new ReplaySubject<WifiEnabledState>(1);
        protected readonly Subject<WifiNetworkState> _whenNetworkStateChanged = new Subject<WifiNetworkState>();
        protected readonly ReplaySubject<WifiNetworkInfo> _whenNetworkChanged = new ReplaySubject<WifiNetworkInfo>(1);

        public IObservable<int> WhenSignalStrengthChanged => _whenSignalStrengthChanged;
        public IObservable<WifiEnabledState> WhenEnabledChanged => _whenEnabledChanged;
        public IObservable<WifiNetworkState> WhenNetworkStateChanged => _whenNetworkStateChanged;
        public IObservable<WifiNetworkInfo> WhenNetworkChanged => _whenNetworkChanged;

        readonly IConnectivity connectivity;
        readonly IFenrevioApiService fenrevioApi;

        public BaseWifiService(IConnectivity connectivity, IFenrevioApiService fenrevioApi)
        {
            this.connectivity = connectivity;
            this.fenrevioApi = fenrevioApi;
        }


        public async Task<bool> PingSucceeds()
        {
            // Completes with the plugin's answer after up to 20 seconds. The environment endpoint
            // is read on every call, so a changed environment is picked up.
            return await connectivity.IsRemoteReachable(fenrevioApi.Environment.Endpoint, PingPort, PingTimeoutMillis);
        }

        public async Task<bool> IsConnectionPoor()
        {
            // "Poor" here means connected to wifi but unable to reach the endpoint. With wifi off
            // or no active network, the result is false without pinging; it is true only when the
            // ping fails.
            var connected = IsWifiEnabled && ActiveNetworkInfo != null;
            if (connected)
                connected = !await PingSucceeds();
            return connected;
        }

        /// <summary>
        /// Does nothing unless a subclass overrides it.
        /// </summary>
        public virtual void RefreshConnectivityState()
        {

        }

        public bool InNetworkStateWithoutConnectivity()
        {
            // The list is rebuilt on each call; any state not in it, such as Connected, gives
            // false.
            var uhNoConnetionStates = new List<WifiNetworkState>()
            {
                WifiNetworkState.Blocked,
                WifiNetworkState.Disconnected,
                WifiNetworkState.Disconnecting,
                WifiNetworkState.AuthenticationFailed,
                WifiNetworkState.Suspended,
                WifiNetworkState.Failed
            };
            return uhNoConnetionStates.Any(x => x == NetworkState);
        }
        public async Task<bool> EnsureConnection(int ensureConnectionTimeout = 15)
        {
            // An existing connection returns at once without touching the stream.
            if (connectivity.IsConnected)
            {
                return true;
            }

            if (WhenNetworkStateChanged == null)
            {
                return false;
            }

            var tcs = new TaskCompletionSource<bool>();
            // Only states pushed after this subscription count, because the subject does not
            // replay. The first Connected completes with true. If no Connected arrives within the
            // timeout (15 seconds by default), Timeout raises an error, which completes with
            // false.
            WhenNetworkStateChanged.Where(x => x == WifiNetworkState.Connected)?
                .Take(1)?
                .Timeout(TimeSpan.FromSeconds(ensureConnectionTimeout))?
                .Subscribe(_ => tcs.TrySetResult(true), _ => tcs.TrySetResult(false));

            return await tcs.Task;
        }

        // wifi management
        public abstract Task<List<WifiNetworkInfo>> GetNetworks();
        public abstract Task<WifiConnectionResults> ConnectToNetwork(WifiNetworkInfo wifi);
        public abstract WifiNetworkInfo.SecurityType GetSecurityType(string sr);
        public abstract void DisableConfiguredNetworks();
        public abstract void RemoveConfiguredNetworks();
        public abstract void SaveConfiguration();
        public abstract void TurnWifiOn();
        public abstract void TurnWifiOff();

        public abstract void Dispose();
    }
}
