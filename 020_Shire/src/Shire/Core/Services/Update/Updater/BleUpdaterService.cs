/*
 * Runs a BLE firmware update for a machine identified by its pair key and reports it through three
 * observables: an updating flag, progress, and update state. AttemptUpdateAsync resolves the pair
 * key and saves the update through ISaveUpdateFilesService, then StartUpate disconnects the
 * current machine and calls TryUpdate up to five times. Each TryUpdate builds a new updater from
 * the factory, forwards its state and progress events, and deletes the saved update files only
 * after a successful run. While isUpdating is true, a further AttemptUpdateAsync call returns
 * without starting another update.
 */
using System;
using System.Threading.Tasks;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Reactive.Disposables;
using Shire.Core.Services.Update;
using fenreVio.Logger;
using Shire.Core.Ble.Scan;
using System.Runtime.CompilerServices;
using Shire.Core.Services.Update.Ble;
using MvvmCross.Platform;
using Pelrenia.Core.Ble.Service;

namespace Shire.Core.Services.Update.Updater
{
    public class BleUpdaterService : IUpdater, IDisposable
    {
        /// <summary>
        /// Subscription that copies each flag emission back into isUpdating; disposed in Dispose.
        /// </summary>
        readonly IDisposable isUpdatingSub;

        readonly IBleMachineDisconnect disconnect;
        readonly ISaveUpdateFilesService saveService;
        readonly IBleFirmwareUpdaterFactory updaterFactory;

        public BleUpdaterService(
            IBleMachineDisconnect disconnect,
            ISaveUpdateFilesService saveService,
            IBleFirmwareUpdaterFactory updaterFactory
        ) {
            this.disconnect = disconnect;
            this.saveService = saveService;
            this.updaterFactory = updaterFactory;

            // Emissions written back through the setter are equal to the current value, so the
            // setter returns and does not emit again.
            isUpdatingSub = WhenIsUpdatingChanged.Subscribe(x => isUpdating = x);
            isUpdating = false; //to make the subject emit an event
        }

        /// <summary>
        /// -1 until AttemptUpdateAsync stores a firmware.
        /// </summary>
        public int UpdateSize => firmware?.Firmware.Length ?? -1;
        public IObservable<bool> WhenIsUpdatingChanged => _whenIsUpdatingChanged;
        /// <summary>
        /// A plain Subject, so subscribers only receive values emitted after they subscribe.
        /// </summary>
        readonly Subject<bool> _whenIsUpdatingChanged = new Subject<bool>();

        public IObservable<int> WhenProgressChanged => _whenProgressChanged;
        readonly Subject<int> _whenProgressChanged = new Subject<int>();

        public IObservable<UpdateState> WhenUpdateStateChanged => _whenUpdateStateChanged;
        readonly Subject<UpdateState> _whenUpdateStateChanged = new Subject<UpdateState>();

        /// <summary>
        /// Remembered across calls; the pair key from the arguments wins, and the saved key is the
        /// fallback.
        /// </summary>
        private string pairKey;
        private Shire.Core.Services.Update.Firmware.IFirmware firmware;

        private bool _isUpdating;
        private bool isUpdating
        {
            get { return _isUpdating; }
            set
            {
                if (value == _isUpdating)
                {
                    return;
                }
                _isUpdating = value;
                _whenIsUpdatingChanged.OnNext(_isUpdating);
            }
        }

        public async Task AttemptUpdateAsync(UpdateArgs args)
        {
            // Loads the key written by an earlier SaveUpdateDetails when none is held in memory.
            if (string.IsNullOrWhiteSpace(pairKey))
            {
                pairKey = await saveService.GetCurrentUpdatePairKey();
            }
            var bleArgs = args as BleUpdateArgs;
            Log($"{bleArgs?.PairKey ?? pairKey}, {args.Firmware.Version}");
            if (!isUpdating)
            {
                firmware = args.Firmware;
                // Example: BleUpdateArgs with key "K1" gives "K1"; other UpdateArgs fall back to
                // the stored key; if both are blank the throw below runs.
                var macAddy = bleArgs?.PairKey ?? pairKey;
                if(macAddy != null)
                {
                    pairKey = macAddy;
                }
                if (String.IsNullOrWhiteSpace(macAddy))
                {
                    // Thrown before isUpdating is set, so the flag and observers are unchanged.
                    throw new BleFirmwareException("Unable To Resolve Device for Update");
                }
            }

            if (!isUpdating)
            {
                // Set before the first await so that a call arriving meanwhile skips both blocks.
                isUpdating = true;

                try
                {
                    await saveService.SaveUpdateDetails(firmware, pairKey);
                }
                catch (Exception ex)
                {
                    Log($"Problem Saving Pair Key {ex}");
                    // Cleared so a later call can try again; the save error still propagates to
                    // the caller.
                    isUpdating = false;
                    throw;
                }

                try
                {
                    await StartUpate(pairKey);
                }
                catch (Exception ex)
                {
                    Log($"Cancelation Requested error: {ex}");
                    // StartUpate clears the flag itself when it finishes, so this check keeps
                    // FirmwareUpdateFailed from being sent twice; errors here are reported and not
                    // rethrown.
                    if (isUpdating)
                    {
                        isUpdating = false;
                        _whenUpdateStateChanged.OnNext(UpdateState.FirmwareUpdateFailed);
                    }
                }
            }
        }

        private async Task StartUpate(string updatePairKey)
        {

            int tries = 0;
            bool updateSuccess = false;
            try {
                // A failed disconnect is ignored and the update still goes ahead.
                if(disconnect != null) {
                    await disconnect.DisconnectFromCurrentBleMachine();
                }
            } catch (Exception) {
                // Error disconnecting - we will try the update anyways
            }
            // Stops at the first success: fail, fail, succeed makes three attempts and ends with
            // DfuCompleted; five failures end with FirmwareUpdateFailed.
            while (!updateSuccess && tries < 5)
            {
                tries++;
                Log($"DFU - Attempt number {tries}");
                updateSuccess = await TryUpdate(firmware, updatePairKey);
            }

            // Signal downstream observers that we are no longer updating
            isUpdating = false;

            // Notify observers whether the firmware update attempt
            // succeeded or failed
            _whenUpdateStateChanged.OnNext(updateSuccess
                ? UpdateState.DfuCompleted
                : UpdateState.FirmwareUpdateFailed);
        }

        private async Task<bool> TryUpdate(
            Shire.Core.Services.Update.Firmware.IFirmware updateFirmware,
            string updatePairkey
        ) {
            Log($"DFU - PairKey = {updatePairkey}, Firmware Version = {updateFirmware.Version}");
            IScanner macAddressScanner;
            // A missing scanner or a disabled radio returns false without building an updater, and
            // still uses up one of the five attempts.
            if (!Mvx.TryResolve(out macAddressScanner))
            {
                return false;
            }

            IBleRadioStatusService radioStatus;
            if(!Mvx.TryResolve(out radioStatus) || !radioStatus.IsBluetoothRadioEnabled()) {
                return false;
            }

            // Whichever comes first, a disconnect event or the end of Update, sets the result;
            // later TrySetResult calls are ignored.
            var tcs = new TaskCompletionSource<bool>();

            // Set up the BLE scanner
            var bleScanner = new DfuScanner(macAddressScanner);

            // Instantiate a firmware updater
            var updater = updaterFactory.CreateUpdater(bleScanner, updateFirmware);

            var updateStateSub = updater.WhenUpdateStateChange
                .Subscribe(x => _whenUpdateStateChanged.OnNext(x));
            var progressSub = updater.WhenUpdateProgressChange
                .Subscribe(x => _whenProgressChanged.OnNext(x));
            // If DisconnectedBeforeComplete arrives and Update then returns normally, the result
            // stays false.
            var whenDCSub = updater.WhenUpdateStateChange
                .Where(x => x == UpdateState.DisconnectedBeforeComplete)
                .Take(1)
                .Subscribe(x => {
                    Log("DFU - Disconnected before complete detected, failing TryUpdate()");
                    tcs.TrySetResult(false);
                });

            try
            {
                Log($"DFU - about to call updater.Update({updatePairkey})");
                await updater.Update(updatePairkey);
                tcs.TrySetResult(true);
            }
            catch (Exception ex)
            {
                Log($"DFU - update.Update() threw exception: {ex.Message}");
                tcs.TrySetResult(false);
            }
            finally
            {
                Log("DFU - disposing objects");
                // A new updater is built on every attempt, so each one is disposed with its
                // subscriptions here.
                updater.Dispose();
                updateStateSub?.Dispose();
                progressSub?.Dispose();
                whenDCSub?.Dispose();
            }

            bool wasSuccess = await tcs.Task;

            if(wasSuccess) {
                // Saved files are deleted only after success; after a failure they remain on disk.
                await saveService.CleanUpCurrentUpdateFiles();
            }

            return wasSuccess;
        }

        protected void Log(string msg, [CallerMemberName]string caller = null)
        {
            // Prefixes each message with the class and calling method name.
            fenreVio.Logger.Log.Trace("Updating", $"[{nameof(BleUpdaterService)}.{caller}] -> {msg}");
        }

        public void Dispose()
        {
            isUpdatingSub?.Dispose();
        }

    }
}
