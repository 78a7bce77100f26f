/*
 * Wraps Android's WifiManager behind the BaseWifiService contract and feeds state changes into the
 * base class's change streams. The constructor registers three broadcast receivers: one for the
 * Wi-Fi enabled state, one for supplicant and network state, and one for connectivity changes. It
 * also starts a five-second signal-strength poll, and every handler runs on a new-thread
 * scheduler. A connection attempt adds or finds a WifiConfiguration, disables the other configured
 * networks and enables the target. It then waits on WhenNetworkStateChanged until a terminal state
 * or a timer completes a TaskCompletionSource. SetEnabledState and SetConnectionState share a
 * generation counter under enablingTimeoutLock, so a stale enabling timer never shows the restart
 * dialog.
 */
using System;
using Android.Content;
using Android.Net;
using Android.Net.Wifi;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using System.Collections.Generic;
using Shire.Core.Wifi;
using fenreVio.Logger;
using fenreVio.Collections;
using Shire.Android.Util;
using MvvmCross.Platform;
using System.Reactive.Concurrency;
using Plugin.Connectivity.Abstractions;
using Shire.Core.Analytics;
using fenreVio.Api;
using fenreVio.Extensions.Android;

namespace Shire.Android.Services
{
    /// <summary>
    /// Subclasses supply only the restart dialog's show and hide. Everything else runs against the
    /// WifiManager and Context passed to the constructor.
    /// </summary>
    public abstract class WifiService : BaseWifiService
    {
        const string Tag = "Wifi";

        /// <summary>
        /// Passed as the number of levels to WifiManager.CalculateSignalLevel, so
        /// CurrentSignalStrength ranges from 0 to 5.
        /// </summary>
        const int MaxSignalStrength = 6;
        /// <summary>
        /// If no SCAN_RESULTS broadcast arrives within this many seconds, the Timeout in
        /// GetNetworkInfoAsync faults the returned task.
        /// </summary>
        const int ScanTimeoutSeconds = 35;
        /// <summary>
        /// How long Wi-Fi may stay in Enabling before OnEnablingTimedOut shows the restart dialog.
        /// </summary>
        const double EnablingTimeoutSeconds = 3;
        /// <summary>
        /// Compared with the "supplicantError" intent extra in OnWifiNetworkStatusChanged to detect
        /// a failed authentication.
        /// </summary>
        const int SupplicantErrorAuthenticating = 1;

        readonly WifiManager wifiMan;
        readonly Context context;

        /// <summary>
        /// Returned by GetUpdatedActiveConnection when no configured network matches or any step
        /// throws. The same instance is returned each time.
        /// </summary>
        readonly WifiNetworkInfo DefaultWifiNetworkInfo = new WifiNetworkInfo();

        /// <summary>
        /// Set by ConnectToNetwork from GetNetworkId and stays -1 until then. An authentication
        /// error removes the network with this id.
        /// </summary>
        int wifiNetworkId = -1;
        IDisposable signalStrengthTimer;
        RxBroadcastReceiverWrapper enabledChangeBR;
        RxBroadcastReceiverWrapper networkStateChangeBR;
        RxBroadcastReceiverWrapper networkChangeBR;

        /// <summary>
        /// Pending 3-second enabling timer. It is replaced or disposed under enablingTimeoutLock on
        /// every enabled-state call and every real network-state change.
        /// </summary>
        IDisposable enablingTimeoutListener;
        /// <summary>
        /// True from OnEnablingTimedOut until DismissEnablingTimeoutDialogIfShowing hides the
        /// dialog and reports how long enabling took.
        /// </summary>
        bool showingEnablingTimeout;
        DateTime enablingStartTime;
        readonly object enablingTimeoutLock = new object();
        /// <summary>
        /// Bumped on each enabled-state call and network-state change. A timer captures the value
        /// when armed and acts only if it is unchanged. Example: Enabling arms a timer at 4,
        /// Enabled bumps the counter to 5, and the timer callback sees 4 != 5 and does nothing.
        /// </summary>
        int enablingTimeoutGeneration;
        /// <summary>
        /// Maps Android's detailed connection states to the app's WifiNetworkState. ChangeState
        /// turns any state missing here into Unknown.
        /// </summary>
        readonly Dictionary<NetworkInfo.DetailedState, WifiNetworkState> DetailStateToNetworkStateDic = new Dictionary<NetworkInfo.DetailedState, WifiNetworkState>
        {
            { NetworkInfo.DetailedState.Authenticating, WifiNetworkState.Authenticating },
            { NetworkInfo.DetailedState.Blocked, WifiNetworkState.Blocked},
            { NetworkInfo.DetailedState.CaptivePortalCheck, WifiNetworkState.Captive},
            { NetworkInfo.DetailedState.Connected, WifiNetworkState.Connected},
            { NetworkInfo.DetailedState.Connecting, WifiNetworkState.Connecting},
            { NetworkInfo.DetailedState.Disconnected, WifiNetworkState.Disconnected},
            { NetworkInfo.DetailedState.Disconnecting, WifiNetworkState.Disconnecting},
            { NetworkInfo.DetailedState.Failed, WifiNetworkState.Failed},
            { NetworkInfo.DetailedState.Idle, WifiNetworkState.Idle},
            { NetworkInfo.DetailedState.ObtainingIpaddr, WifiNetworkState.GettingIPAddress},
            { NetworkInfo.DetailedState.Scanning, WifiNetworkState.Scanning},
            { NetworkInfo.DetailedState.Suspended, WifiNetworkState.Suspended},
            { NetworkInfo.DetailedState.VerifyingPoorLink, WifiNetworkState.VerifyingPoorNetworkConnection},
        };

        /// <summary>
        /// Reports false rather than throwing when wifiMan is null.
        /// </summary>
        public override bool IsWifiEnabled => wifiMan?.IsWifiEnabled == true;
        /// <summary>
        /// Recomputed on every read by searching the configured networks, so two reads can differ.
        /// </summary>
        public override WifiNetworkInfo ActiveNetworkInfo => GetUpdatedActiveConnection();

        #region Constructors
        public WifiService(IConnectivity connectivity, IFenrevioApiService fenrevioApi, WifiManager wifi, Context appContext)
            : base(connectivity, fenrevioApi)
        {
            wifiMan = wifi;
            context = appContext;
            // A NetworkId of -1 means no current network, so the signal strength is seeded only
            // when associated.
            if (wifiMan.ConnectionInfo != null && wifiMan.ConnectionInfo.NetworkId != -1)
            {
                CurrentSignalStrength = WifiManager.CalculateSignalLevel(wifiMan.ConnectionInfo.Rssi, MaxSignalStrength);
            }

            StartWifiEnabledChange();
            StartListeningForNetworkStatusChange();
            StartListeningForNetworkChanged();
            StartConnectionStrengthUpdater();
            GetUpdatedActiveConnection();
        }
        #endregion

        protected abstract void ShowRestartDialog();
        protected abstract void HideRestartDialog();

        void StartWifiEnabledChange()
        {
            var enableIntentFilter = new IntentFilter();
            enableIntentFilter.AddAction("android.net.wifi.WIFI_STATE_CHANGED");
            enabledChangeBR = new RxBroadcastReceiverWrapper(enableIntentFilter);
            // ObserveOn moves handling onto a new thread, which is why SetEnabledState takes a
            // lock around the timer state.
            enabledChangeBR.WhenBroadcastReceived.ObserveOn(NewThreadScheduler.Default).Subscribe(OnEnabledStateUpdate);
            // Publishes Unknown before the receiver starts, so subscribers see a value before the
            // first broadcast is handled.
            SetEnabledState(WifiEnabledState.Unknown);
            enabledChangeBR.StartListening(context);
        }

        void OnEnabledStateUpdate(Intent intent)
        {
            if (!"android.net.wifi.WIFI_STATE_CHANGED".Equals(intent.Action))
            {
                Log.Trace(Tag, "Could not update Enabled State");
                return;
            }
        
            // A missing extra defaults to Unknown and lands in the default branch.
            var state = (WifiState)intent.GetIntExtra(WifiManager.ExtraWifiState, (int)WifiState.Unknown);
            switch (state)
            {
                case WifiState.Disabled:
                    SetEnabledState(WifiEnabledState.Disabled);
                    break;

                case WifiState.Disabling:
                    SetEnabledState(WifiEnabledState.Disabling);
                    break;

                case WifiState.Enabled:
                    SetEnabledState(WifiEnabledState.Enabled);
                    break;

                case WifiState.Enabling:
                    SetEnabledState(WifiEnabledState.Enabling);
                    break;

                default:
                    SetEnabledState(WifiEnabledState.Unknown);
                    break;
            }
        }

        /// <summary>
        /// Every call emits, even a repeat of the current state. Entering Enabling re-arms the
        /// 3-second timer and resets enablingStartTime. Any other state dismisses a showing restart
        /// dialog.
        /// </summary>
        void SetEnabledState(WifiEnabledState state)
        {
            EnabledState = state;
            Log.Trace(Tag, $"Enabled State Set to {EnabledState}");
            _whenEnabledChanged.OnNext(EnabledState);

            lock (enablingTimeoutLock)
            {
                // The counter is bumped before disposing, so a timer callback already waiting on
                // the lock sees the newer generation and skips.
                enablingTimeoutGeneration++;
                enablingTimeoutListener?.Dispose();
                if (state == WifiEnabledState.Enabling)
                {
                    var generation = enablingTimeoutGeneration;
                    enablingStartTime = DateTime.UtcNow;
                    // The timer fires on a scheduler thread, so the callback re-takes the lock
                    // before comparing generations.
                    enablingTimeoutListener = Observable.Timer(TimeSpan.FromSeconds(EnablingTimeoutSeconds)).Subscribe(x =>
                    {
                        lock (enablingTimeoutLock)
                        {
                            if (generation == enablingTimeoutGeneration)
                            {
                                OnEnablingTimedOut();
                            }
                        }
                    });
                }
                else
                {
                    DismissEnablingTimeoutDialogIfShowing();
                }
            }
        }

        /// <summary>
        /// Always runs under enablingTimeoutLock. The flag is set first so that the next state
        /// change hides the dialog and reports the slow enable.
        /// </summary>
        void OnEnablingTimedOut()
        {
            showingEnablingTimeout = true;
            ShowRestartDialog();
            if (Mvx.TryResolve(out ICoreAnalytics analytics))
            {
                ErrorAnalytics.HandledStuckEnablingWifiError(analytics);
            }
        }

        /// <summary>
        /// One receiver handles three actions, and OnWifiNetworkStatusChanged tells them apart by
        /// Action.
        /// </summary>
        void StartListeningForNetworkStatusChange()
        {
            var networkStatusChangeIntentFilter = new IntentFilter();
            networkStatusChangeIntentFilter.AddAction("android.net.wifi.STATE_CHANGE");
            networkStatusChangeIntentFilter.AddAction("android.net.wifi.supplicant.CONNECTION_CHANGE");
            networkStatusChangeIntentFilter.AddAction("android.net.wifi.supplicant.STATE_CHANGE");
            networkStateChangeBR = new RxBroadcastReceiverWrapper(networkStatusChangeIntentFilter);
            networkStateChangeBR.WhenBroadcastReceived.ObserveOn(NewThreadScheduler.Default).Subscribe(OnWifiNetworkStatusChanged);
            networkStateChangeBR.StartListening(context);
        }

        /// <summary>
        /// Each intent carries one action, so at most one of the three checks sets state. A
        /// CONNECTION_CHANGE with connected=false leaves state null and only logs. The
        /// supplicantError extra is checked for every action.
        /// </summary>
        void OnWifiNetworkStatusChanged(Intent intent)
        {
            var action = intent.Action;

            NetworkInfo.DetailedState state = null;
            if ("android.net.wifi.STATE_CHANGE".Equals(action))
            {
                // A missing networkInfo extra leaves state null for this intent.
                var networkInfo = (NetworkInfo)intent.GetParcelableExtra("networkInfo");
                if (networkInfo != null)
                {
                    state = networkInfo.GetDetailedState();
                }
            }

            if ("android.net.wifi.supplicant.CONNECTION_CHANGE".Equals(action))
            {
                var connected = intent.GetBooleanExtra("connected", false);
                if (connected)
                {
                    state = NetworkInfo.DetailedState.Connected;
                }
            }

            if ("android.net.wifi.supplicant.STATE_CHANGE".Equals(action))
            {
                // Casts the newState parcelable to SupplicantState, and GetDetailedStateOf maps it
                // to a DetailedState.
                state = WifiInfo.GetDetailedStateOf((SupplicantState)intent.GetParcelableExtra("newState"));
            }

            // Defaults to -1 when the extra is absent, which never matches
            // SupplicantErrorAuthenticating.
            var supplicantError = intent.GetIntExtra("supplicantError", -1);
            if (SupplicantErrorAuthenticating == supplicantError)
            {
                Log.Trace(Tag, "Attempted to connect but Authentication Failed");
                // AuthError is emitted first. If the same intent also yields a state, that mapped
                // state is emitted right after, so connect listeners still observe AuthError.
                SetConnectionState(WifiNetworkState.AuthError);
                // Forgets the configuration of the network last targeted by ConnectToNetwork and
                // persists the change.
                wifiMan.RemoveNetwork(wifiNetworkId);
                wifiMan.SaveConfiguration();
            }

            if (state != null)
            {
                SetConnectionState(ChangeState(state));
            }
            else
            {
                Log.Trace(Tag, "No Update for Wifi State Change");
            }
        }

        /// <summary>
        /// Both callers hold enablingTimeoutLock. Elapsed time runs from enablingStartTime:
        /// Enabling at t=0 and a state change at t=7s report 7.0 seconds.
        /// </summary>
        void DismissEnablingTimeoutDialogIfShowing()
        {
            if (!showingEnablingTimeout)
            {
                return;
            }

            showingEnablingTimeout = false;
            HideRestartDialog();

            var now = DateTime.UtcNow;
            TimeSpan timeSpan = now - enablingStartTime;
            double elapsedSeconds = timeSpan.TotalSeconds;
            if (Mvx.TryResolve(out ICoreAnalytics analytics))
            {
                ErrorAnalytics.HandledWifiEnabledSlowlyError(analytics, elapsedSeconds);
            }
        }

        /// <summary>
        /// Any detailed state not in the dictionary, including ones Android adds later, maps to
        /// Unknown.
        /// </summary>
        WifiNetworkState ChangeState(NetworkInfo.DetailedState detailedState)
        {
            if (DetailStateToNetworkStateDic.ContainsKey(detailedState))
            {
                return DetailStateToNetworkStateDic[detailedState];
            }
            return WifiNetworkState.Unknown;
        }

        /// <summary>
        /// A repeated state is dropped, so duplicate broadcasts neither re-emit nor touch the
        /// enabling timer.
        /// </summary>
        void SetConnectionState(WifiNetworkState state)
        {
            if (NetworkState == state)
            {
                return;
            }

            NetworkState = state;
            Log.Trace(Tag, $"Wifi Network State Changed => {NetworkState}");

            // Any real network-state change cancels a pending enabling timeout and dismisses a
            // showing restart dialog.
            lock (enablingTimeoutLock)
            {
                enablingTimeoutGeneration++;
                enablingTimeoutListener?.Dispose();
                DismissEnablingTimeoutDialogIfShowing();
            }

            // Emitted after the lock is released, so subscribers such as ConnectToNetwork's
            // listener run without holding it.
            _whenNetworkStateChanged.OnNext(NetworkState);
        }

        void StartListeningForNetworkChanged()
        {
            var networkChangeIntentFilter = new IntentFilter();
            networkChangeIntentFilter.AddAction("android.net.conn.CONNECTIVITY_CHANGE");
            networkChangeBR = new RxBroadcastReceiverWrapper(networkChangeIntentFilter);
            networkChangeBR.WhenBroadcastReceived.ObserveOn(NewThreadScheduler.Default).Subscribe(OnNetworkChanged);
            networkChangeBR.StartListening(context);
        }

        /// <summary>
        /// ActiveNetworkInfo is recomputed here and emitted even when it equals the previous
        /// network.
        /// </summary>
        void OnNetworkChanged(Intent intent)
        {
            var action = intent.Action;
            if ("android.net.conn.CONNECTIVITY_CHANGE".Equals(action))
            {
                var newNetwork = ActiveNetworkInfo;
                Log.Trace(Tag, $"Network Changed To => {newNetwork} MAC Address={wifiMan.ConnectionInfo?.BSSID}");
                _whenNetworkChanged.OnNext(newNetwork);
            }
        }

        private void StartConnectionStrengthUpdater()
        {
            // Observable.Timer emits 0 once and completes, and Repeat resubscribes, giving a tick
            // every 5 seconds with x always 0.
            signalStrengthTimer = Observable.Repeat(Observable.Timer(TimeSpan.FromSeconds(5))).Subscribe(OnNetworkStrengthUpdate);
        }

        /// <summary>
        /// Skips when not associated and emits only when the computed level changes. Example: the
        /// level moving from 3 to 4 emits 4, and staying at 4 emits nothing.
        /// </summary>
        private void OnNetworkStrengthUpdate(long x)
        {
            if (wifiMan?.ConnectionInfo == null || wifiMan.ConnectionInfo.NetworkId == -1)
            {
                return;
            }

            var temp = WifiManager.CalculateSignalLevel(wifiMan.ConnectionInfo.Rssi, MaxSignalStrength);
            if (CurrentSignalStrength != temp)
            {
                CurrentSignalStrength = temp;
                _whenSignalStrengthChanged.OnNext(CurrentSignalStrength);
            }
        }

        /// <summary>
        /// Keeps configured networks whose SSID matches the current connection according to
        /// EqualAndPopulatedSsids, then takes the one with the highest Priority. It builds a
        /// WifiNetworkInfo with the live Rssi, and Take(1) means at most one assignment.
        /// </summary>
        WifiNetworkInfo GetUpdatedActiveConnection()
        {
            var network = DefaultWifiNetworkInfo;
            try
            {
                // Throw expressions jump to the catch, so a null manager or a null network list
                // yields the default info.
                _ = wifiMan ?? throw new Exception("Wifi Manager Not Initialized");
                _ = wifiMan.ConfiguredNetworks ?? throw new Exception("Wifi Configured Networks Not Initialized");
                wifiMan.ConfiguredNetworks.ExcludingNulls()
                        .Where(x => x.EqualAndPopulatedSsids(wifiMan.ConnectionInfo?.SSID))
                        .OrderByDescending(x => x.Priority)
                        .Take(1)
                        .DoForEach(x =>
                        {
                            network = new WifiNetworkInfo(x.HiddenSSID, x.Ssid, GetSecurityType(x), wifiMan.ConnectionInfo.Rssi);
                        });
            }
            catch (Exception)
            {
                //Don't really care
            }
            return network;
        }

        /// <summary>
        /// Disconnects first, then disables each configured network. An exception stops the loop
        /// partway and is only logged.
        /// </summary>
        public override void DisableConfiguredNetworks()
        {
            try
            {
                wifiMan.Disconnect();
                wifiMan.ConfiguredNetworks.DoForEach(x => { wifiMan.DisableNetwork(x.NetworkId); });
            }
            catch (Exception ex)
            {
                Log.Trace(Tag, "DisableConfiguredNetworks Failed", ex);
            }
        }

        /// <summary>
        /// Each removal has its own try, so one network failing to be forgotten does not stop the
        /// rest. A null list returns after the disconnect.
        /// </summary>
        public override void RemoveConfiguredNetworks()
        {
            try
            {
                wifiMan.Disconnect();
                var networks = wifiMan.ConfiguredNetworks;
                if (networks == null) { return; }
                networks.DoForEach(x =>
                {
                    try
                    {
                        var didForget = wifiMan.RemoveNetwork(x.NetworkId);
                        Log.Trace(Tag, $"Network {x.NetworkId} ({x.Ssid ?? "<null ssid>"}) was {(didForget ? string.Empty : "not ")}successfully removed.");
                    }
                    catch (Exception ex)
                    {
                        Log.Error(Tag, $"{nameof(RemoveConfiguredNetworks)} had error forgetting network: {x.NetworkId}", ex);
                    }
                }, true);
            }
            catch (Exception ex)
            {
                Log.Error(Tag, "RemoveConfiguredNetworks Failed", ex);
            }
        }

        #region Scanning
        public override Task<List<WifiNetworkInfo>> GetNetworks()
        {
            return GetNetworkInfoAsync();
        }

        /// <summary>
        /// The receiver starts before StartScan so the results broadcast cannot be missed. Take(1)
        /// completes after the first intent. Timeout raises an error after 35 seconds with none,
        /// which faults the task and unregisters the receiver.
        /// </summary>
        Task<List<WifiNetworkInfo>> GetNetworkInfoAsync()
        {
            var tcs = new TaskCompletionSource<List<WifiNetworkInfo>>();
            var BRAvailbleFilter = new IntentFilter();
            BRAvailbleFilter.AddAction("android.net.wifi.SCAN_RESULTS");
            var onScanReady = new RxBroadcastReceiverWrapper(BRAvailbleFilter);
            onScanReady.WhenBroadcastReceived.Timeout(TimeSpan.FromSeconds(ScanTimeoutSeconds)).Take(1 /* count*/).Subscribe(
                intent => OnListOfNetworksReady(intent, tcs, onScanReady),
                ex =>
                {
                    tcs.TrySetException(ex);
                    onScanReady.StopListening(context);
                    onScanReady.Dispose();
                });
            onScanReady.StartListening(context);
            // If no results broadcast follows, the 35-second timeout faults the task.
            wifiMan.StartScan();
            return tcs.Task;
        }

        /// <summary>
        /// An intent with another action completes the task with null instead of a list.
        /// </summary>
        void OnListOfNetworksReady(Intent intent, TaskCompletionSource<List<WifiNetworkInfo>> tcs, RxBroadcastReceiverWrapper onScanReady)
        {
            var action = intent.Action;
            if (!"android.net.wifi.SCAN_RESULTS".Equals(action))
            {
                tcs.TrySetResult(null);
                return;
            }

            var networks = new List<WifiNetworkInfo>();
            Log.Trace(Tag, "Scanning for networks...");

            // Drops blank SSIDs, groups by SSID and keeps the strongest access point per SSID,
            // then drops entries with Level -1. Example: two "Home" entries at -70 and -50 dBm
            // leave only -50.
            wifiMan.ScanResults
                        .Where(x => !string.IsNullOrWhiteSpace(x.Ssid))
                        .GroupBy(x => x.Ssid)
                        .Select(x => x.OrderByDescending(y => y.Level).FirstOrDefault()) // Consolidate Networks to Strongest
                        .Where(x => x != null && x.Level != -1)
                        .DoForEach(x =>
                        {
                            var security = GetSecurityType(x.Capabilities);
                            var isHidden = string.IsNullOrWhiteSpace(x.Ssid);
                            networks.Add(new WifiNetworkInfo(isHidden, x.Ssid, security, x.Level));
                            Log.Trace(Tag, $"Network found: {networks.Last()}");
                            if (security == WifiNetworkInfo.SecurityType.Unsupported) { Log.Warn(Tag, "SSID " + x?.Ssid + " has unsupported security capabilities: " + x?.Capabilities); }
                        });

            // The result is set before the receiver is unregistered and disposed.
            tcs.TrySetResult(networks);
            onScanReady?.StopListening(context);
            onScanReady?.Dispose();
        }

        /// <summary>
        /// Maps a saved configuration's bitsets to a security type. Wep also needs a non-empty
        /// WepKeys entry. Example: SetupWifiConfig's Wep case sets None key management plus WEP40,
        /// and yields Wep when WepKeys[0] is filled. The same bits with no keys fall through to
        /// None.
        /// </summary>
        WifiNetworkInfo.SecurityType GetSecurityType(WifiConfiguration config)
        {

            // Enterprise key management is checked before PSK, and PSK before the WEP group
            // ciphers, because one config can carry several bits. The WpaWpa2 and None configs built
            // in SetupWifiConfig also set the WEP40/WEP104 group ciphers, so testing WEP first
            // would misreport them.
            if (config.AllowedKeyManagement.Get((int)KeyManagementType.WpaEap) || config.AllowedKeyManagement.Get((int)KeyManagementType.Ieee8021x))
            {
                return WifiNetworkInfo.SecurityType.WpaEnt;
            }
            else if (config.AllowedKeyManagement.Get((int)KeyManagementType.WpaPsk))
            {
                return WifiNetworkInfo.SecurityType.WpaWpa2;
            }
            else if ((config.AllowedGroupCiphers.Get((int)GroupCipherType.Wep40) || config.AllowedGroupCiphers.Get((int)GroupCipherType.Wep104))
                     && config.WepKeys != null && config.WepKeys.Any(k => !string.IsNullOrEmpty(k)))
            {
                return WifiNetworkInfo.SecurityType.Wep;
            }
            else if (config.AllowedKeyManagement.Get((int)KeyManagementType.None))
            {
                return WifiNetworkInfo.SecurityType.None;
            }
            return WifiNetworkInfo.SecurityType.Unsupported;
        }

        /// <summary>
        /// Case-sensitive substring checks on the scan capabilities string. Examples:
        /// "[WPA2-EAP-CCMP][ESS]" gives WpaEnt, "[WEP][ESS]" gives Wep, "[ESS]" gives None, and
        /// "[IBSS]" gives Unsupported.
        /// </summary>
        public override WifiNetworkInfo.SecurityType GetSecurityType(string sr)
        {
            try
            {
                // A capabilities string such as "[WPA2-PSK-CCMP][ESS]" contains both "WPA" and
                // "ESS", so the order of these checks decides the result. "EAP" or "ENT" inside a
                // WPA string maps to the WpaEnt type, which this service uses for enterprise
                // networks. Anything matching no tag, or a null string caught below, returns
                // Unsupported.
                if (sr.Contains("WPA")) // Must check WPA first, since a WPA network will also follow the "WEP" tag on AOSP
                {
                    if (sr.Contains("EAP") || sr.Contains("ENT"))
                    {
                        return WifiNetworkInfo.SecurityType.WpaEnt;
                    }
                    else
                    {
                        return WifiNetworkInfo.SecurityType.WpaWpa2;
                    }
                }
                else if (sr.Contains("WEP"))
                {
                    return WifiNetworkInfo.SecurityType.Wep;
                }
                else if (sr.Contains("ESS") || sr.Contains("NONE"))
                {
                    return WifiNetworkInfo.SecurityType.None;
                }
            }
            catch (Exception ex)
            {
                Log.Trace(Tag, "Exception determining network security type: " + ex.Message);
            }

            return WifiNetworkInfo.SecurityType.Unsupported;
        }
        #endregion

        /// <summary>
        /// Acts only when Wi-Fi is Disabled or Disabling. A listener starts a scan on the first
        /// network-state change seen after Wi-Fi leaves those states, then disposes itself.
        /// </summary>
        public override void TurnWifiOn()
        {
            if (wifiMan.WifiState == WifiState.Disabled || wifiMan.WifiState == WifiState.Disabling)
            {
                Log.Trace(Tag, "Enabling Wifi");
                wifiMan.SetWifiEnabled(true);
                IDisposable onWifiConnected = null;
                onWifiConnected = WhenNetworkStateChanged.Subscribe(state =>
                {
                    if (wifiMan.WifiState != WifiState.Disabled && wifiMan.WifiState != WifiState.Disabling)
                    {
                        wifiMan.StartScan();
                        onWifiConnected?.Dispose();
                    }
                });
            }
        }

        public override void TurnWifiOff()
        {
            Log.Trace(Tag, "Disabling Wifi");
            wifiMan.SetWifiEnabled(false);
        }

        #region Connecting
        /// <summary>
        /// SSIDs are compared with quotes stripped. If the active network already matches, the
        /// result is Success at once. An id of -1 disables every configured network and returns
        /// InvalidSelection. GetNetworkId runs first in all cases, so the target is added to the
        /// configuration even when it is already active.
        /// </summary>
        public override Task<WifiConnectionResults> ConnectToNetwork(WifiNetworkInfo wifiInfo)
        {
            var tcs = new TaskCompletionSource<WifiConnectionResults>();
            wifiNetworkId = GetNetworkId(wifiInfo);

            var activeNetwork = ActiveNetworkInfo;
            var activeNetworkSsid = activeNetwork.Ssid.Replace("\"", "");
            var targetNetworkSsid = wifiInfo.Ssid.Replace("\"", "");
            if (activeNetworkSsid.Equals(targetNetworkSsid))
            {
                tcs.TrySetResult(WifiConnectionResults.Success);
            }
            else if (wifiNetworkId == -1)
            {
                DisableConfiguredNetworks();
                Log.Trace(Tag, $"Network id was -1 failed to find network => {wifiInfo}");
                tcs.TrySetResult(WifiConnectionResults.InvalidSelection);
            }
            else
            {
                IDisposable connectedListener = null;
                IDisposable timeoutListener = null;
                DisableConfiguredNetworks();

                // SkipWhile drops leading Connected emissions until the first other state, then
                // passes everything. Example: Connected, Disconnected, Connecting, Connected skips
                // the first and resolves Success on the last. The lambdas read the captured
                // listener variables when they run, so an early callback may pass null for
                // timeoutListener.
                connectedListener = WhenNetworkStateChanged.SkipWhile(state => state == WifiNetworkState.Connected)
                                            .Subscribe(state => OnConnectingToNetworkStateChange(state, tcs, connectedListener, timeoutListener, wifiInfo));

                // Enterprise (WpaEnt) connects get 45 seconds and every other type gets 25.
                // Whichever of this timer or a terminal state fires first sets the result, and
                // TrySetResult makes the later one a no-op.
                timeoutListener = Observable.Timer(wifiInfo.Security == WifiNetworkInfo.SecurityType.WpaEnt ?
                                                                       TimeSpan.FromSeconds(45) : TimeSpan.FromSeconds(25))
                                            .Subscribe(x => OnConnectingTimedOut(tcs, connectedListener, timeoutListener, wifiInfo));

                // The listeners are subscribed before these calls so no state change is missed.
                // EnableNetwork with true also disables the other networks, and SaveConfiguration
                // persists the change.
                wifiMan.Disconnect();
                wifiMan.EnableNetwork(wifiNetworkId, true);
                wifiMan.Reconnect();
                wifiMan.SaveConfiguration();
            }

            return tcs.Task;
        }

        /// <summary>
        /// Only AuthError, Failed and Connected end the attempt, and all other states keep
        /// listening. The two failure outcomes also disable every configured network.
        /// </summary>
        void OnConnectingToNetworkStateChange(WifiNetworkState state, TaskCompletionSource<WifiConnectionResults> tcs, IDisposable connectedListener, IDisposable timeoutListener, WifiNetworkInfo wifiInfo)
        {
            if (state == WifiNetworkState.AuthError)
            {
                tcs.TrySetResult(WifiConnectionResults.AuthenticationError);
                Log.Trace(Tag, $"When Connecting Network Authentication Error => {wifiInfo}");
                DisableConfiguredNetworks();

                connectedListener?.Dispose();
                timeoutListener?.Dispose();
            }
            else if (state == WifiNetworkState.Failed)
            {
                tcs.TrySetResult(WifiConnectionResults.UnknownError);
                Log.Trace(Tag, $"When Connecting Network Connection Unknown Error => {wifiInfo}");
                DisableConfiguredNetworks();

                connectedListener?.Dispose();
                timeoutListener?.Dispose();
            }
            else if (state == WifiNetworkState.Connected)
            {
                tcs.TrySetResult(WifiConnectionResults.Success);
                Log.Trace(Tag, $"Network Successfully Connected To => {wifiInfo}");

                connectedListener?.Dispose();
                timeoutListener?.Dispose();
            }
        }

        /// <summary>
        /// Unlike the AuthError and Failed paths, this does not call DisableConfiguredNetworks.
        /// </summary>
        void OnConnectingTimedOut(TaskCompletionSource<WifiConnectionResults> tcs, IDisposable connectedListener, IDisposable timeoutListener, WifiNetworkInfo wifiInfo)
        {
            tcs.TrySetResult(WifiConnectionResults.Timeout);
            Log.Trace(Tag, $"Timeout when connecting to => {wifiInfo}");
            connectedListener?.Dispose();
            timeoutListener?.Dispose();
        }

        /// <summary>
        /// AddNetwork returns -1 when it cannot add the configuration. The fallback then takes the
        /// first configured network whose SSID equals the quoted name, e.g. Home becomes
        /// "\"Home\"". A null wifiMan gives -1 and skips the search.
        /// </summary>
        int GetNetworkId(WifiNetworkInfo wifiInfo)
        {
            string SSID = "\"" + wifiInfo.Ssid + "\"";
            var wc = SetupWifiConfig(wifiInfo);

            var networkId = wifiMan?.AddNetwork(wc) ?? -1;
            if (networkId == -1)
            {
                var configuredNetworks = wifiMan?.ConfiguredNetworks;
                if (configuredNetworks != null)
                {
                    foreach (var config in configuredNetworks)
                    {
                        if (config.Ssid == SSID)
                        {
                            networkId = config.NetworkId;
                            break;
                        }
                    }
                }
            }
            return networkId;
        }

        /// <summary>
        /// Wraps the SSID in quotes and sets bitsets per security type. An unsupported type only
        /// logs, leaving a configuration with just SSID and HiddenSSID.
        /// </summary>
        WifiConfiguration SetupWifiConfig(WifiNetworkInfo wifiInfo)
        {
            var wc = new WifiConfiguration()
            { Ssid = "\"" + wifiInfo.Ssid + "\"", HiddenSSID = wifiInfo.IsHidden };

            switch (wifiInfo.Security)
            {
                case WifiNetworkInfo.SecurityType.None:
                    wc.AllowedKeyManagement.Set((int)KeyManagementType.None);
                    wc.AllowedProtocols.Set((int)ProtocolType.Wpa);
                    wc.AllowedAuthAlgorithms.Clear();
                    wc.AllowedPairwiseCiphers.Set((int)PairwiseCipherType.Tkip);
                    wc.AllowedPairwiseCiphers.Set((int)PairwiseCipherType.Ccmp);
                    wc.AllowedGroupCiphers.Set((int)GroupCipherType.Tkip);
                    wc.AllowedGroupCiphers.Set((int)GroupCipherType.Ccmp);
                    wc.AllowedGroupCiphers.Set((int)GroupCipherType.Wep40);
                    wc.AllowedGroupCiphers.Set((int)GroupCipherType.Wep104);
                    break;

                case WifiNetworkInfo.SecurityType.WpaEnt:
                    WifiEnterpriseConfig wec = new WifiEnterpriseConfig
                    {
                        Identity = wifiInfo.EnterpiseIdentity,
                        Password = wifiInfo.Password,
                        EapMethod = WifiEapMethod.Peap
                    };
                    wc.EnterpriseConfig = wec;
                    wc.AllowedKeyManagement.Set((int)KeyManagementType.Ieee8021x);
                    wc.AllowedKeyManagement.Set((int)KeyManagementType.WpaEap);
                    wc.AllowedGroupCiphers.Set((int)GroupCipherType.Ccmp);
                    wc.AllowedPairwiseCiphers.Set((int)PairwiseCipherType.Ccmp);
                    break;

                case WifiNetworkInfo.SecurityType.Wep:
                    wc.WepTxKeyIndex = 0;
                    wc.AllowedKeyManagement.Set((int)KeyManagementType.None);
                    wc.AllowedGroupCiphers.Set((int)GroupCipherType.Wep40);
                    wc.AllowedProtocols.Set((int)ProtocolType.Rsn);
                    wc.AllowedAuthAlgorithms.Set(0);
                    wc.AllowedAuthAlgorithms.Set(1);
                    wc.AllowedPairwiseCiphers.Set((int)PairwiseCipherType.Ccmp);
                    wc.AllowedProtocols.Set((int)ProtocolType.Wpa);

                    wc.AllowedPairwiseCiphers.Set((int)PairwiseCipherType.Tkip);
                    wc.AllowedGroupCiphers.Set((int)GroupCipherType.Wep104);
                    // A key of 10, 26 or 58 hex digits is passed unquoted as a hex key. Anything
                    // else is wrapped in quotes as an ASCII key. Example: "abcdef0123" stays as
                    // is, and "secret" becomes "\"secret\"".
                    if (GetHexKey(wifiInfo.Password))
                    {
                        wc.WepKeys[0] = wifiInfo.Password;
                    }
                    else
                    {
                        wc.WepKeys[0] = "\"" + wifiInfo.Password + "\"";
                    }
                    wc.WepTxKeyIndex = 0;
                    break;

                case WifiNetworkInfo.SecurityType.WpaWpa2:
                    wc.AllowedGroupCiphers.Set((int)GroupCipherType.Tkip);
                    wc.AllowedGroupCiphers.Set((int)GroupCipherType.Ccmp);
                    wc.AllowedPairwiseCiphers.Set((int)PairwiseCipherType.Tkip);
                    wc.AllowedPairwiseCiphers.Set((int)PairwiseCipherType.Ccmp);
                    wc.AllowedProtocols.Set((int)ProtocolType.Rsn);
                    wc.AllowedKeyManagement.Set((int)KeyManagementType.WpaPsk);
                    wc.AllowedProtocols.Set((int)ProtocolType.Wpa);
                    wc.AllowedGroupCiphers.Set((int)GroupCipherType.Wep40);
                    wc.AllowedGroupCiphers.Set((int)GroupCipherType.Wep104);
                    // The password is wrapped in quotes, so it is passed as a passphrase rather
                    // than a raw hex key.
                    wc.PreSharedKey = "\"" + wifiInfo.Password + "\"";
                    break;

                default:
                    Log.Trace(Tag, $"Unsupported WiFi Security Type. => {wifiInfo.Security}");
                    break;
            }

            return wc;
        }

        /// <summary>
        /// Returns true only for a non-null string of exactly 10, 26 or 58 characters that are all
        /// hex digits in either case. Examples: "12345ABCDE" is true, "12345ABCDG" is false at the
        /// G, and any 12-character string is false.
        /// </summary>
        bool GetHexKey(string s)
        {
            if (s == null)
            {
                return false;
            }

            int len = s.Length;
            switch (len)
            {
                case 10:
                case 26:
                case 58:
                    for (int i = 0; i < len; i++)
                    {
                        char c = s[i];

                        if (c >= '0' && c <= '9')
                        {
                            continue;
                        }

                        if (c >= 'a' && c <= 'f')
                        {
                            continue;
                        }

                        if (c >= 'A' && c <= 'F')
                        {
                            continue;
                        }

                        return false;
                    }
                    return true;
            }
            return false;
        }

        public override void RefreshConnectivityState()
        {
            // Uses ConnectivityManager's active network, which is whatever network Android reports
            // as active. A missing manager or no active network leaves NetworkState unchanged.
            var cm = context.GetSystemService(global::Android.Content.Context.ConnectivityService) as ConnectivityManager;
            if (cm != null)
            {
                var networkInfo = cm.ActiveNetworkInfo;
                if (networkInfo != null)
                {
                    // Goes through SetConnectionState, so an unchanged state emits nothing, and a
                    // changed one also cancels a pending enabling timeout.
                    SetConnectionState(ChangeState(networkInfo.GetDetailedState()));
                }
            }
        }

        public override void SaveConfiguration()
        {
            wifiMan?.SaveConfiguration();
        }
        #endregion

        /// <summary>
        /// Stops the signal poll, unregisters and disposes each of the three receivers, and
        /// disposes any pending enabling timer.
        /// </summary>
        public override void Dispose()
        {
            signalStrengthTimer?.Dispose();
            enabledChangeBR?.StopListening(context);
            enabledChangeBR?.Dispose();
            networkStateChangeBR?.StopListening(context);
            networkStateChangeBR?.Dispose();
            networkChangeBR?.StopListening(context);
            networkChangeBR?.Dispose();
            enablingTimeoutListener?.Dispose();
        }
    }
}
