/*
 * Keeps one heart rate monitor connection alive for a fitness console. It scans for monitors
 * (restricted to the remembered pair key once one has connected), picks the strongest, waits for
 * its connection to initialize, then adopts it. Adopting a connection through the
 * HeartRateConnection setter wires subscriptions that copy positive readings into LastPulse and
 * react to a lost connection. A lost connection either tears everything down or, when reconnecting
 * is enabled, disconnects and rescans after a delay, first waiting for the Bluetooth radio if it
 * is off. Failed scan attempts reschedule themselves on a timer, a shared CancellationTokenSource
 * lets StopScanning cancel the cycle, and connection changes are published only when the tracked
 * state flips.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Reactive.Threading.Tasks;
using System.Threading;
using System.Threading.Tasks;
using fenreVio.Logger;
using Pelrenia.Core.Ble;
using Pelrenia.Core.Ble.Connection;
using Pelrenia.Core.Ble.Service;
using Pelrenia.Core.Console;
using Pelrenia.Core.DataObjects;
using Pelrenia.Core.Facades;
using Pelrenia.Core.Util;

namespace Pelrenia.Core.HeartRate
{
    public class HeartRateHelper : HeartRateHelperBase
    {
        /// <summary>
        /// Used when InitHeartRateConnection gets no timeout; if it expires, Timeout throws, which
        /// counts as a failed initialization and leads to a rescan.
        /// </summary>
        public static readonly TimeSpan DefaultConnectionInitTimeout = TimeSpan.FromSeconds(45);

        private readonly IHeartRateScanner hrScanner;
        private readonly IBleRadioStatusService bluetoothStatusService;
        private readonly IPersistentBluetoothDevices persistentBluetoothDevices;

        private IHeartRateConnection _heartRateConnection;
        private IDisposable heartRateUpdateSub;
        private IDisposable heartRateConnectionLostSub;
        private IDisposable heartRateDisconnectedSub;
        private readonly IDisposable whenMetricChangedSub;
        private IDisposable delayBetweenScansTimerSub;
        /// <summary>
        /// Pair key of the last adopted device. It survives disconnects, because the setter returns
        /// before touching it on null, so later scans accept only that device, compared
        /// case-insensitively.
        /// </summary>
        private string pairKey;
        /// <summary>
        /// The last value published on _whenConnectionChanged; it starts false and is kept separate
        /// from the base class's bleConnected.
        /// </summary>
        private bool connected;

        /// <summary>
        /// Ensures at most one rescan timer is pending at a time.
        /// </summary>
        private bool isAlreadyScheduledForRescan;
        /// <summary>
        /// Belongs to the current scan cycle; cancelling it runs the callback registered in
        /// InitScanningCts.
        /// </summary>
        private CancellationTokenSource scanningCts;

        public override IHeartRateConnection HeartRateConnection
        {
            get { return _heartRateConnection; }
            // Setting null only clears the field. A non-null connection gets fresh subscriptions,
            // records its pair key and marks BLE as connected, which publishes true if the
            // published state was false.
            set
            {
                _heartRateConnection = value;
                if (value == null)
                {
                    return;
                }

                SetupHeartRateSubs();
                pairKey = _heartRateConnection.Device.PairKey;
                
                bleConnected = true;
                UpdateConnectionIfNeeded(bleConnected);
            }
        }

        /// <summary>
        /// Reads the device's live state, so it can differ from the connected flag that drives the
        /// published events.
        /// </summary>
        public override bool IsConnected => HeartRateConnection?.Device?.State == DeviceState.Connected;

        public override IBleDevice CurrentlyConnectedDevice => HeartRateConnection?.Device;

        /// <summary>
        /// Reconnecting after a lost connection is enabled by default, and the pulse-change
        /// subscription lives until Dispose.
        /// </summary>
        public HeartRateHelper(IHeartRateScanner hrScanner, IFitnessConsole console, IBleRadioStatusService bluetoothStatusService, IPulseFacade pulseFacade, IPersistentBluetoothDevices persistentBluetoothDevices = null, TimeSpan delayBetweenScans = default(TimeSpan))
            : base(console, pulseFacade, delayBetweenScans)
        {
            this.hrScanner = hrScanner;
            this.bluetoothStatusService = bluetoothStatusService;
            this.persistentBluetoothDevices = persistentBluetoothDevices;

            ReconnectOnLostConnection = true;

            whenMetricChangedSub = pulseFacade.ObservePulseChanges()
                                             .Subscribe(OnMetricChange);
        }

        /// <summary>
        /// Acts only while no BLE monitor is connected and the console reports a pulse. A Bluetooth
        /// or hand source publishes disconnected; any other source counts as connected, and the
        /// event's user pulse is copied into LastPulse.
        /// </summary>
        private void OnMetricChange(FitnessValueChange<Pulse> metric)
        {
            if (Console.LatestBasicInfo.CurrentPulse == null || bleConnected)
            {
                return;
            }

            switch (Console.LatestBasicInfo.CurrentPulse.PulseSource)
            {
                case Pulse.Source.Bluetooth:
                case Pulse.Source.Hand:
                    UpdateConnectionIfNeeded(false);
                    break;
                default:
                    Log.Debug(Tag, "Updating LastPulse from OnMetricChange");
                    UpdateConnectionIfNeeded(true);
                    LastPulse = metric.Current.UserPulse;
                    break;
            }
        }

        /// <summary>
        /// Publishes only on a change: starting from false, calls with false, true, true publish a
        /// single true.
        /// </summary>
        private void UpdateConnectionIfNeeded(bool shouldBeConnected)
        {
            if (shouldBeConnected != connected)
            {
                connected = shouldBeConnected;
                _whenConnectionChanged.OnNext(connected);
            }
        }

        /// <summary>
        /// Adopts a connection only if it is already initialized and its device is connected;
        /// otherwise the call does nothing. The device id is saved as the bonded monitor when
        /// persistence was supplied.
        /// </summary>
        public override void Manage(IHeartRateConnection connection)
        {
            if (connection == null) return;
            if (connection.Initialized && connection != null && connection.Device.State == DeviceState.Connected)
            {
                // Tearing down first disposes the old subscriptions before the setter wires new
                // ones for the incoming connection.
                ForceHeartRateDisconnect();
                persistentBluetoothDevices?.SaveBondedHrm(connection.Device.Id);
                Log.Trace(Tag, $"Managing new HRM connection (Device.Id: {connection.Device.Id})");
                HeartRateConnection = connection;
            }
        }

        /// <summary>
        /// Returns at once while a scan is in progress. Otherwise it replaces the token source,
        /// optionally waits OnDisconnectStartScanDelay (which StopScanning can cancel), substitutes
        /// DefaultHeartRateScanTimeout for a zero timeout, and runs one scan attempt whose failures
        /// keep rescheduling further attempts.
        /// </summary>
        public override async Task ScanAndConnectToHeartRateDevice(bool delayScan = false, TimeSpan scanTimeout = default(TimeSpan))
        {
            if (IsScanning)
            {
                Log.Trace(Tag, "Not starting to scan and connect to HRMs; Already scanning.");
                return;
            }

            // Cancelling the old source also runs its registered callback, which stops the scanner
            // and clears IsScanning.
            scanningCts?.Cancel();
            scanningCts?.Dispose();
            scanningCts = null;

            var cts = InitScanningCts();
            scanningCts = cts;

            if (delayScan)
            {
                Log.Info(Tag, $"Delaying scan for HRMs by {OnDisconnectStartScanDelay.Seconds} seconds.");
                try
                {
                    await Task.Delay(OnDisconnectStartScanDelay, cts.Token);
                }
                catch (TaskCanceledException)
                {
                    // When the delay is cancelled, the source is released, and the field is
                    // cleared only if no newer call has replaced it.
                    cts.Dispose();
                    if (scanningCts == cts) scanningCts = null;
                    return;
                }
            }

            if (scanTimeout == default(TimeSpan))
            {
                scanTimeout = DefaultHeartRateScanTimeout;
            }

            // IsScanning is set only after the delay. A second call made during the delay is
            // therefore not blocked, and it cancels this call's source, ending this call at its
            // catch.
            IsScanning = true;
            await ScanAndConnectToHeartRateDeviceInternal(scanTimeout);
        }

        /// <summary>
        /// Runs one scan attempt; the rescan timer also calls it. It stops on disposal, on
        /// cancellation, or when a device is already connected or connecting. Otherwise it scans
        /// for scanTimeout, keeps the strongest device found and tries to connect, scheduling a
        /// rescan when nothing is found, the scan throws, or initialization fails; IsScanning stays
        /// true while a rescan is pending.
        /// </summary>
        private async Task ScanAndConnectToHeartRateDeviceInternal(TimeSpan scanTimeout)
        {
            if (isDisposed)
            {
                Log.Trace(Tag, $"Stopping scan for HRM because {GetType()} was disposed of");
                IsScanning = false;
                return;
            }

            if (scanningCts.IsCancellationRequested)
            {
                Log.Trace(Tag, "Scanning for HRM cancelled");
                scanningCts.Dispose();
                scanningCts = null;
                return;
            }

            // Drops any pending timer so an already scheduled attempt does not run on top of this
            // one.
            CancelScheduledRescan();

            Log.Trace(Tag, $"Scanning for HRM with intervals of {scanTimeout.TotalSeconds} seconds");
            if (HeartRateConnection?.Device?.State == DeviceState.Connected
                || HeartRateConnection?.Device?.State == DeviceState.Connecting)
            {
                Log.Trace(Tag, "Already connected to a device");
                IsScanning = false;
                return;
            }

            var onFoundDeviceSub = default(IDisposable);
            var deviceOption = default(IBleDevice);
            try
            {
                try
                {
                    // ReSharper disable once AccessToModifiedClosure
                    var devices = new List<IBleDevice>();
                    onFoundDeviceSub?.Dispose();
                    // Devices are collected only while BeginScanning runs; when a pair key is
                    // remembered, all other monitors are ignored.
                    onFoundDeviceSub = hrScanner.OnFoundDevice
                        .Where(x => pairKey == null || pairKey.Equals(x.PairKey, StringComparison.OrdinalIgnoreCase))
                        .Subscribe(x => devices.Add(x));

                    // Any scan already running is stopped first, so BeginScanning starts a fresh
                    // one for the full timeout.
                    hrScanner.StopScanning();
                    await hrScanner.BeginScanning(scanTimeout).ConfigureAwait(false);
                    if (devices.Count == 0)
                    {
                        Log.Error(Tag, "Failed to find heart rate device.");
                        ScheduleRescanForHRM(scanTimeout);
                        return;
                    }

                    // Sorting ascending by signal strength puts the strongest device last:
                    // strengths 40, 85 and 60 select the 85 device and dispose the other two.
                    devices.Sort((x, y) => x.StrengthPercentage.CompareTo(y.StrengthPercentage));
                    deviceOption = devices.Last();
                    for (int i = 0; i < devices.Count - 1; i++)
                    {
                        devices[i].Dispose();
                    }
                }
                catch (Exception ex)
                {
                    Log.Error(Tag, "Failed to find heart rate device", ex);
                    ScheduleRescanForHRM(scanTimeout);
                    return;
                }
            }
            finally
            {
                // The subscription is released on every path, including the early returns above.
                onFoundDeviceSub?.Dispose();
                onFoundDeviceSub = null;
            }

            // A StopScanning call made during the scan takes effect here: the chosen device is
            // disposed instead of connected.
            if (scanningCts.IsCancellationRequested)
            {
                Log.Trace(Tag, $"Creating HeartRateConnection for Device ({deviceOption?.Name} {deviceOption?.PairKey}) was cancelled");
                deviceOption?.Dispose();
                scanningCts.Dispose();
                scanningCts = null;
                return;
            }
            Log.Trace(Tag, $"Found device, creating HRC object. Device {deviceOption.Name} ({deviceOption.PairKey}) \"{deviceOption.PlatformDevice.CommonIdentifier}\" id={deviceOption.Id} strength={deviceOption.StrengthPercentage}");

            var success = await InitHeartRateConnection(deviceOption)
                                .ConfigureAwait(continueOnCapturedContext: false);
            if (!success)
            {
                ScheduleRescanForHRM(scanTimeout);
                return;
            }
            // IsScanning is cleared here only after a successful connection; on failure the
            // pending rescan keeps it set.
            IsScanning = false;
        }

        /// <summary>
        /// Disposing the timer subscription stops a pending rescan from firing.
        /// </summary>
        private void CancelScheduledRescan()
        {
            delayBetweenScansTimerSub?.Dispose();
            isAlreadyScheduledForRescan = false;
        }

        /// <summary>
        /// Arms a one-shot timer that runs another scan attempt after delayBetweenScans, and
        /// ignores further requests while one is armed. The flag is cleared as the timer fires,
        /// before the attempt runs, so that attempt can schedule the next one.
        /// </summary>
        private void ScheduleRescanForHRM(TimeSpan scanTimeout) {
            if (isAlreadyScheduledForRescan)
            {
                Log.Trace(Tag, "Already scheduled for a rescan; not scheduling another one");
                return;
            }
            Log.Trace(Tag, $"Scheduling another scan for HRMs in {delayBetweenScans} seconds");

            delayBetweenScansTimerSub?.Dispose();
            delayBetweenScansTimerSub = Observable.Timer(delayBetweenScans)
                .SubscribeAsync(async _ =>
                {
                    isAlreadyScheduledForRescan = false;
                    await ScanAndConnectToHeartRateDeviceInternal(scanTimeout);
                });
            
            isAlreadyScheduledForRescan = true;
        }

        /// <summary>
        /// Waits for the first WhenInitialized value, failing if none arrives within the timeout
        /// (45 seconds by default). A true value adopts the connection through the setter; false or
        /// any exception disposes it through Fail and returns false.
        /// </summary>
        private async Task<bool> InitHeartRateConnection(IBleDevice hrDevice, TimeSpan? timeout = null)
        {
            IHeartRateConnection connection = null;
            try
            {
                connection = CreateHeartRateConnection(hrDevice);
                var isInitialized = await connection.WhenInitialized
                                                    .Timeout(timeout ?? DefaultConnectionInitTimeout)
                                                    .Take(1)
                                                    .ToTask();

                if (!isInitialized)
                {
                    Fail("¯\\_(ツ)_/¯", ref connection);
                    return isInitialized;
                }

                HeartRateConnection = connection;

                Log.Trace(Tag, "HRC Initialized");
                return isInitialized;
            }
            catch (Exception ex)
            {
                Fail(ex.ToString(), ref connection);
                return false;
            }
        }

        /// <summary>
        /// Only cancels the token. The registered callback stops the scanner and clears IsScanning,
        /// and attempts already in flight see the cancellation at their next check.
        /// </summary>
        public override void StopScanning()
        {
            scanningCts?.Cancel();
        }

        /// <summary>
        /// The registered callback runs as soon as Cancel is called on this source.
        /// </summary>
        private CancellationTokenSource InitScanningCts()
        {
            var cts = new CancellationTokenSource();
            cts.Token.Register(() =>
            {
                hrScanner.StopScanning();
                IsScanning = false;
            });
            return cts;
        }

        /// <summary>
        /// Publishes disconnected and sends a zero pulse. It drops the connection subscriptions
        /// before disconnecting the device, so this disconnect does not reach the lost-connection
        /// handler, then disposes and clears the connection; pairKey is kept.
        /// </summary>
        public override void ForceHeartRateDisconnect()
        {
            Log.Trace(Tag, "Disconnecting HRM");
            bleConnected = false;
            UpdateConnectionIfNeeded(false);
            SafelySendZeroPulse();
            heartRateDisconnectedSub?.Dispose();
            heartRateConnectionLostSub?.Dispose();
            heartRateUpdateSub?.Dispose();
            HeartRateConnection?.Device?.Disconnect(false);
            HeartRateConnection?.Dispose();
            HeartRateConnection = null;
        }

        /// <summary>
        /// Returns true both when there is no device to unbond and after a successful unbond; only
        /// an exception returns false.
        /// </summary>
        public override async Task<bool> RemoveBond()
        {
            try
            {
                // The device stays with the connection, so it is not disposed here.
                var device = HeartRateConnection?.Device;
                {
                    if (device == null)
                    {
                        Log.Error(Tag, "RemoveBond could not get BluetoothDevice from heart rate connection");
                        return true;
                    }

                    Log.Trace(Tag, $"{nameof(RemoveBond)} attempting to unbond from {device}");
                    await device.RemoveBond();
                    return true;
                }
            }
            catch (Exception e)
            {
                Log.Error(Tag, $"{nameof(RemoveBond)} failed", e);
                return false;
            }
        }

        /// <summary>
        /// Take(1) makes the lost-connection handler fire at most once per adopted connection.
        /// </summary>
        private void SetupHeartRateSubs()
        {
            Log.Trace(Tag, "Setting up HRM subscriptions (device: " + HeartRateConnection?.Device?.Name + ")");
            heartRateConnectionLostSub?.Dispose();
            heartRateConnectionLostSub = HeartRateConnection?.Device?.WhenStateChanged?
                                                      .Where(state => state == DeviceState.LostConnection)
                                                      .Take(1)
                                                      .Subscribe(_ => OnHeartRateConnectionLost());

            SetupHeartRateValueSub();
        }

        /// <summary>
        /// Zero and negative readings are skipped, so LastPulse keeps its last positive value; an
        /// error in the stream is handled as a lost connection.
        /// </summary>
        private void SetupHeartRateValueSub()
        {
            heartRateUpdateSub?.Dispose();
            heartRateUpdateSub = HeartRateConnection?.WhenHeartRateChange
                                               .Where(hr => hr > 0)
                                               .Subscribe(hr => LastPulse = hr, _ => OnHeartRateConnectionLost());
        }

        /// <summary>
        /// Tears down the connection, then starts a rescan delayed by OnDisconnectStartScanDelay.
        /// </summary>
        protected async Task OnHeartRateDisconnected()
        {
            Log.Trace(Tag, "HRC Disconnected");
            SafelySendZeroPulse();

            ForceHeartRateDisconnect();

            await ScanAndConnectToHeartRateDevice(true);
        }

        /// <summary>
        /// With reconnecting disabled, it only tears down. With the radio off, it blocks the
        /// calling thread for up to 30 seconds waiting for the radio to come back, then reconnects;
        /// on timeout it only logs. In the remaining case it disconnects and rescans right away.
        /// </summary>
        private void OnHeartRateConnectionLost()
        {
            Log.Trace(Tag, "HRC Lost with Device");

            bleConnected = false;
            UpdateConnectionIfNeeded(false);

            if (!ReconnectOnLostConnection)
            {
                Log.Trace(Tag, "Not attempting to reconnect to HRM (ReconnectOnLostConnection value is: False)");
                HeartRateConnection?.Device?.Disconnect(false);
                SafelySendZeroPulse();

                ForceHeartRateDisconnect();
            }
            else if (!bluetoothStatusService.IsBluetoothRadioEnabled())
            {
                Log.Trace(Tag, "Waiting for BT to be on to try to reconnect");

                var btEnabledTask =
                    bluetoothStatusService.WhenBluetoothRadioEnabledChanged
                                                  .Where(isEnabled => isEnabled)
                                                  .Timeout(TimeSpan.FromSeconds(30))
                                                  .FirstAsync()
                                                  .ToTask();

                try
                {
                    // Wait wraps the Timeout exception in an AggregateException, which is why that
                    // type is caught.
                    btEnabledTask.Wait();
                    RunHeartRateDisconnected();
                }
                catch (AggregateException e)
                {
                    Log.Error(Tag, "BT radio took too long to restart, not restarting scan", e);
                }
            }
            else
            {
                HeartRateConnection?.Device?.Disconnect(false);
                RunHeartRateDisconnected();
            }
        }

        /// <summary>
        /// The task is not awaited; only a faulted result is logged.
        /// </summary>
        private void RunHeartRateDisconnected()
        {
            OnHeartRateDisconnected().ContinueWith(
                t => Log.Error(Tag, "Disconnect and rescan for HRM failed", t.Exception),
                TaskContinuationOptions.OnlyOnFaulted);
        }

        /// <summary>
        /// Subclasses can override this to supply a different connection implementation.
        /// </summary>
        protected virtual IHeartRateConnection CreateHeartRateConnection(IBleDevice device)
        {
            return new HeartRateConnection(device, bluetoothStatusService);
        }

        /// <summary>
        /// Logs the reason and disposes the connection if one was created.
        /// </summary>
        private static void Fail(string error, ref IHeartRateConnection connection)
        {
            Log.Trace(Tag, "Failed to initialize heart rate device due to: " + error);

            connection?.Dispose();
        }

        /// <summary>
        /// Releases the subscriptions and the rescan timer before the base class is disposed; it
        /// neither disconnects the monitor nor cancels scanningCts.
        /// </summary>
        public override void Dispose()
        {
            heartRateConnectionLostSub?.Dispose();
            heartRateDisconnectedSub?.Dispose();
            heartRateUpdateSub?.Dispose();
            whenMetricChangedSub?.Dispose();
            delayBetweenScansTimerSub?.Dispose();
            base.Dispose();
        }
    }
}
