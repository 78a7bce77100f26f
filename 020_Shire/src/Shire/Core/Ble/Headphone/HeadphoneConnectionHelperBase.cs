/*
 * Coordinates discovery, bonding and connection of Bluetooth headphones, and leaves the
 * platform-specific steps to abstract members that a subclass implements. Start waits for the
 * radio to be enabled and then runs DoStart; BeginScan forwards the devices the filter accepts to
 * OnDeviceFound. BondWithDevice first tries a direct connect to an already-bonded device.
 * Otherwise it unbonds the bonded headphones the filter accepts and runs BondThenConnect, which
 * bonds, waits for a connecting notification and may bounce and retry once. All these steps share
 * one bondCanceller, so a new bond attempt cancels the previous one, and
 * bondingConnectingHeadphones holds the ids still in progress so GetState reports them as
 * Connecting.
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
using Shire.Core.Analytics;
using Shire.Core.Services;
using Shire.Core.Util;
using Pelrenia.Core.Ble.Service;
using Pelrenia.Core.Ble.Connection;

namespace Shire.Core.Ble.Headphone
{
    public abstract class HeadphoneConnectionHelperBase : IDisposable
    {
        /// <summary>
        /// Lower-case name fragments. PostHeadphonesPairedEvent matches them, together with its own
        /// extra brand list, as substrings of the device name, ignoring case.
        /// </summary>
        public static readonly IEnumerable<string> AllowedHeadphoneNamesIgnoringCase = new[] { "airpods" , "airpod pros", "wh-1000xm" };
        
        protected const string LogTag = "HeadphoneConnectionHelper";

        protected readonly IHeadphoneScanner Scanner;
        protected readonly HeadphoneDeviceFilterBase Filter;

        private readonly IBleRadioStatusService bleRadioStatusService;
        private readonly ICoreAnalytics coreAnalytics;
        /// <summary>
        /// Ids of headphones currently inside BondThenConnect. Each id is added at the start of
        /// that method and removed in its finally block, which then raises OnStateChanged.
        /// </summary>
        private readonly ISet<Guid> bondingConnectingHeadphones;

        /// <summary>
        /// Subscription that pipes scanner results into _onDeviceFound; BeginScan replaces it and
        /// EndScan clears it.
        /// </summary>
        private IDisposable scannerSub;
        /// <summary>
        /// Cancels the pending wait in Start for Bluetooth to turn on; each Start call replaces it
        /// and Stop clears it.
        /// </summary>
        private CancellationTokenSource enableCanceller;
        /// <summary>
        /// Cancels the current bond/connect attempt. BondThenConnect installs a fresh source, and
        /// TryBond and BounceAndBond read it, so only the newest attempt keeps a live token.
        /// </summary>
        private CancellationTokenSource bondCanceller;

        /// <summary>
        /// How long TryBond waits for a bonding notification and BondThenConnect waits for a
        /// connecting notification before a TimeoutException is thrown.
        /// </summary>
        protected virtual TimeSpan BondUnbondTimeout => TimeSpan.FromSeconds(15);

        public virtual bool DoesConnectingDuringPlaybackStopBuffering => false;

        public virtual IObservable<IHeadphone> OnDeviceFound => _onDeviceFound;
        protected Subject<IHeadphone> _onDeviceFound = new Subject<IHeadphone>();
        public virtual IObservable<Guid> OnStateChanged => _onStateChanged;
        protected Subject<Guid> _onStateChanged = new Subject<Guid>();
        public virtual IObservable<bool> OnConnected => _OnConnected;
        protected Subject<bool> _OnConnected = new Subject<bool>();

        public abstract event EventHandler ScanEnded;

        public abstract bool IsConnected();
        protected abstract ConnectionState GetConnectionState(IHeadphone headphone);
        protected abstract bool IsReceivingBroadcasts();
        protected abstract Task DoStart();
        protected abstract void PopulateBondedDevices();
        protected abstract bool CreateBond(IHeadphone headphone);
        protected abstract Task<bool> TryConnect(IHeadphone headphone, bool retry);
        protected abstract IObservable<Guid> GetBondingHeadphoneIds();
        protected abstract IObservable<IHeadphone> GetConnectingHeadphones();

        protected abstract Task Bounce();

        public abstract Task<bool> UnbondWithDevice(IHeadphone headphone);
        protected abstract IEnumerable<IHeadphone> GetBondedHeadphones();

        protected HeadphoneConnectionHelperBase(IHeadphoneScanner scanner,
            IBleRadioStatusService bleRadioStatusService,
            HeadphoneDeviceFilterBase filter,
            ICoreAnalytics coreAnalytics)
        {
            Scanner = scanner;
            this.bleRadioStatusService = bleRadioStatusService;
            this.Filter = filter;
            this.coreAnalytics = coreAnalytics;

            bondingConnectingHeadphones = new HashSet<Guid>(1);
        }

        /// <summary>
        /// Bonded and connected gives Connected. Otherwise any sign of progress (bonding,
        /// connecting, or an id still in bondingConnectingHeadphones) gives Connecting. For
        /// example, a bonded headphone whose connection state is Connecting reports Connecting, not
        /// Connected.
        /// </summary>
        public virtual HeadphoneDeviceState GetState(IHeadphone headphone)
        {
            if (headphone == null)
            {
                return HeadphoneDeviceState.Disconnected;
            }

            var bondState = headphone.BondState;
            var connectionState = GetConnectionState(headphone);

            if (bondState == BondState.Bonded && connectionState == ConnectionState.Connected)
            {
                return HeadphoneDeviceState.Connected;
            }
            if (bondState == BondState.Bonding || connectionState == ConnectionState.Connecting
                                               || bondingConnectingHeadphones.Contains(headphone.Id))
            {
                return HeadphoneDeviceState.Connecting;
            }
            return HeadphoneDeviceState.Disconnected;
        }

        public virtual BondState GetCurrentBondState(IHeadphone headphone) => headphone?.BondState ?? BondState.None;

        public virtual async Task Start()
        {
            // When the radio is off, the enabled stream is subscribed before enabling is
            // requested, so an enable signal that arrives right after the request is not missed.
            if (!bleRadioStatusService.IsBluetoothRadioEnabled())
            {
                // Cancels any wait still pending from an earlier Start, so only the newest call
                // goes on to DoStart.
                enableCanceller?.Cancel();
                enableCanceller?.Dispose();
                enableCanceller = new CancellationTokenSource();

                var enabledTask = bleRadioStatusService.WhenBluetoothRadioEnabledChanged
                    .Where(enabled => enabled)
                    .FirstAsync()
                    .ToTask(enableCanceller.Token);

                bleRadioStatusService.RequestEnableBluetooth(true);

                try
                {
                    // Cancellation by Stop or by a newer Start ends this call without running
                    // DoStart.
                    await enabledTask.ConfigureAwait(false);
                }
                catch (OperationCanceledException e)
                {
                    Log.Info("Headphone", "Cancelled enabling Bluetooth", e);
                    return;
                }
            }

            await DoStart().ConfigureAwait(false);
        }

        /// <summary>
        /// Cancels both the pending Bluetooth-enable wait and the current bond attempt. The awaits
        /// in Start and BondThenConnect then end with OperationCanceledException, which both
        /// methods catch.
        /// </summary>
        public virtual void Stop()
        {
            enableCanceller?.Cancel();
            enableCanceller?.Dispose();
            enableCanceller = null;

            bondCanceller?.Cancel();
            bondCanceller?.Dispose();
            bondCanceller = null;
        }

        /// <summary>
        /// Scans for the headphones the filter accepts; each one found goes out through OnDeviceFound until EndScan.
        /// </summary>
        public virtual void BeginScan(int? timeoutSeconds = null)
        {
            // Disposes the previous subscription first, so that repeated BeginScan calls don't
            // forward each found device more than once.
            scannerSub?.Dispose();
            scannerSub = Scanner.ScanWithFilter(Filter, timeoutSeconds).Subscribe(_onDeviceFound.OnNext);
        }

        public virtual void EndScan()
        {
            scannerSub?.Dispose();
            scannerSub = null;

            // Stops the scanner as well as dropping the subscription, so the native scan halts
            // even if its timeout has not yet fired.
            Scanner.StopScan();
        }

        public virtual async Task BondWithDevice(IHeadphone headphone)
        {
            // Analytics are posted only when IsConnected is true once the whole bond attempt,
            // including any retry, has finished.
            await BondWithDevice(headphone, true)
                .ConfigureAwait(false);

            if (IsConnected())
            {
                await PostHeadphonesPairedEvent(headphone?.Name)
                    .ConfigureAwait(false);
            }
        }

        private async Task BondWithDevice(IHeadphone headphone, bool retry)
        {
            // A direct connect is tried only for a device that already has a bond state; for an
            // unbonded device the && skips TryConnect entirely.
            var connected = headphone.BondState != BondState.None && await TryConnect(headphone, retry);

            if (connected)
            {
                return;
            }

            // The direct connect failed, so every bonded headphone the filter accepts, possibly
            // including this one, is unbonded before bonding from scratch.
            await UnbondWithAllDevices()
                .ConfigureAwait(false);

            await BondThenConnect(headphone, true, retry)
                .ConfigureAwait(false);
        }

        protected async Task BondThenConnect(IHeadphone headphone, bool bond, bool retry)
        {
            // This check runs before bondCanceller is touched, so a call made while broadcasts are
            // not being received leaves any earlier attempt running.
            if (!IsReceivingBroadcasts())
            {
                Log.Trace(LogTag, "Not receiving broadcasts when attempting to BondThenConnect.");
                return;
            }

            // Cancels the previous attempt and keeps a local reference. The finally block clears
            // bondCanceller only while it is still this call's source, so a newer attempt's
            // canceller is left alone.
            bondCanceller?.Cancel();
            bondCanceller?.Dispose();
            var canceller = new CancellationTokenSource();
            bondCanceller = canceller;

            try
            {
                bondingConnectingHeadphones.Add(headphone.Id);

                if (bond)
                {
                    // TryBond handles its own retry; a false result ends this attempt, and the
                    // finally block still removes the id.
                    var bondSuccess = await TryBond(headphone, retry);
                    if (!bondSuccess)
                    {
                        return;
                    }
                }

                // Bonding may already have produced a connection, in which case there is nothing
                // to wait for.
                if (GetConnectionState(headphone) == ConnectionState.Connected)
                {
                    Log.Trace(LogTag, $"BondThenConnect {headphone} - already connected");
                    // already connected
                    return;
                }

                if (!IsReceivingBroadcasts())
                {
                    Log.Trace(LogTag, "Not receiving broadcasts when attempting to Connect after bonding..");
                    return;
                }

                Log.Trace(LogTag, $"BondThenConnect {headphone} - waiting to connect");

                // Waits for the first notification on the connecting stream for this headphone
                // whose state is no longer Connecting. If none matches within BondUnbondTimeout, a
                // TimeoutException is raised.
                var connectTask = GetConnectingHeadphones()
                    .Where(h => h.Id == headphone.Id && !(GetConnectionState(h) == ConnectionState.Connecting))
                    .Timeout(BondUnbondTimeout)
                    .FirstAsync()
                    .ToTask(bondCanceller.Token);
                await connectTask.ConfigureAwait(false);
            }
            catch (OperationCanceledException e)
            {
                Log.Trace(LogTag, $"BondThenConnect {headphone} - cancelled", e);
                // ignore cancellation
            }
            catch (TimeoutException e)
            {
                Log.Error(LogTag, $"BondThenConnect {headphone} - no bond change within {BondUnbondTimeout}", e);

                // Sometimes bonding becomes garbled and BondState doesn't change to Bonded!
                // Try harder to rebond

                if (retry)
                {
                    // With retry set, one bounce and rebond follows, and it runs with retry false,
                    // so the recursion stops after a single extra round.
                    await BounceAndBond(headphone).ConfigureAwait(false);
                }
                else
                {
                    Log.Warn(LogTag, $"BondThenConnect {headphone} - not retrying, state={GetState(headphone)}");
                }
            }
            finally
            {
                if (bondCanceller == canceller)
                {
                    bondCanceller.Dispose();
                    bondCanceller = null;
                }
                // Only the call that actually removes the id raises OnStateChanged, so a nested
                // retry that already removed it does not signal twice.
                if (bondingConnectingHeadphones.Remove(headphone.Id))
                {
                    _onStateChanged?.OnNext(headphone.Id);
                }


                Log.Trace(LogTag, $"BondThenConnect {headphone} - done, state={GetState(headphone)}");
            }
        }

        /// <summary>
        /// Subscribes to bonding notifications before CreateBond, so a notification raised during
        /// that call is not lost. It uses the bondCanceller that BondThenConnect set up, so TryBond
        /// must run inside BondThenConnect.
        /// </summary>
        private async Task<bool> TryBond(IHeadphone headphone, bool retry)
        {
            Log.Trace(LogTag, $"BondThenConnect {headphone} - bonding");

            var bondTask = GetBondingHeadphoneIds()
                .Where(id => id == headphone.Id)
                .Timeout(BondUnbondTimeout)
                .FirstAsync()
                .ToTask(bondCanceller.Token);

            var bonded = CreateBond(headphone);
            if (!bonded)
            {
                // Cancels the shared source, so the pending bondTask ends as cancelled instead of
                // waiting out the timeout.
                bondCanceller?.Cancel();
                Log.Warn(LogTag, $"BondThenConnect {headphone} - CreateBond failed with immediate error.");
                return false;
            }

            // Throws a TimeoutException after BondUnbondTimeout, which BondThenConnect catches. A
            // notification says only that bonding changed, so the bond state is checked next.
            await bondTask.ConfigureAwait(false);

            if (headphone.BondState != BondState.None)
            {
                // success
                return true;
            }

            Log.Warn(LogTag, $"BondThenConnect {headphone} - bonding failed!");

            if (retry)
            {
                await BounceAndBond(headphone).ConfigureAwait(false);
            }

            return false;
        }

        /// <summary>
        /// Bounce is awaited first. If the attempt was cancelled in the meantime, or bondCanceller
        /// is already null, no rebond is made.
        /// </summary>
        private async Task BounceAndBond(IHeadphone headphone)
        {
            await Bounce().ConfigureAwait(false);

            if (bondCanceller?.IsCancellationRequested ?? true)
            {
                return;
            }

            await BondWithDevice(headphone, false).ConfigureAwait(false);
        }

        /// <summary>
        /// Reports pairing to analytics. A null name is sent as the text "null". Otherwise one
        /// event is sent, in parallel, per known fragment found in the name, or the full name is
        /// sent when none match; for example "Sony WH-1000XM4" matches "wh-1000xm" and "sony" and
        /// posts two events.
        /// </summary>
        private async Task PostHeadphonesPairedEvent(string deviceName)
        {
            if (deviceName == null)
            {
                await coreAnalytics.HeadphonesPaired("null");
                return;
            }
            
            // make a comprehensive list of all acceptable headphone brand names
            IEnumerable<string> allAcceptableHeadphones = AllowedHeadphoneNamesIgnoringCase.Concat(
                new[]
                {
                    "bose",
                    "sony",
                    "beats",
                    "skullcandy",
                    "jabra",
                    "anker",
                    "jaybird",
                    "anc",
                    "aftershokz",
                    "jbl"
                });
            
            List<string> allDetectedHeadphones = allAcceptableHeadphones.Where(x =>
                    deviceName.IndexOf(x, StringComparison.OrdinalIgnoreCase) > -1)
                .ToList();

            if (allDetectedHeadphones.Count > 0)
            {
                IEnumerable<Task> requests =
                    allDetectedHeadphones.Select(coreAnalytics.HeadphonesPaired);
                await Task.WhenAll(requests);
            }
            else
            {
                await coreAnalytics.HeadphonesPaired(deviceName);
            }
        }

        public virtual async Task UnbondWithAllDevices()
        {
            // Unbonds only the bonded headphones the filter accepts. A failure on one device is
            // logged and the loop moves on to the next.
            var toUnbond = GetBondedHeadphones()
                .Where(x => Filter.IsDeviceValid(x));

            foreach (var bondedDevice in toUnbond)
            {
                try
                {
                    await UnbondWithDevice(bondedDevice)
                        .ConfigureAwait(false);
                }
                catch (Exception e)
                {
                    Log.Error(LogTag, $"Exception thrown unbonding with device {bondedDevice.Name}", e.GetBaseException());
                }
            }
        }

        /// <summary>
        /// Disposes the bond canceller without first cancelling it.
        /// </summary>
        protected virtual void DisposeCancellersAndCleanupBroadcastReceiver()
        {
            bondCanceller?.Dispose();
            bondCanceller = null;
        }

        public virtual void Dispose()
        {
            // Ends scanning and cancels both cancellers; bondCanceller is cancelled here but not
            // disposed. The three subjects are disposed and set to null.
            EndScan();

            enableCanceller?.Cancel();
            enableCanceller?.Dispose();
            enableCanceller = null;

            bondCanceller?.Cancel();

            _onDeviceFound?.Dispose();
            _onDeviceFound = null;
            _onStateChanged?.Dispose();
            _onStateChanged = null;
            _OnConnected?.Dispose();
            _OnConnected = null;
        }
    }
}
