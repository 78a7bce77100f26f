/*
 * Adapts a FitPro equipment connection to the shared console API and forwards workout, setting and
 * calibration commands to an EquipmentConsole. The EquipmentConsole is built only once the
 * connection reports it is initialized, either at construction or through a one-shot subscription.
 * After that, ConsoleInfo and LatestBasicInfo are filled in and subscribers are notified. Reactive
 * subscriptions on console state react to entering Results, Locked, CoolDown and Sleep. Speed,
 * incline, resistance and gear values are clamped by the base-class bound helpers before they
 * reach the equipment. Dispose tears down every subscription, then the equipment console,
 * connection and adapter.
 */
using System;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Shire.Core.FitPro.Connection;
using Shire.Core.Util.Extensions;
using Shire.Core.FitPro.Communication;
using Shire.Core.FitPro.Equipment;
using Shire.Core.FitPro.DataObjects;
using Shire.Core.FitPro.Equipment.DataObjects;
using Shire.Core.FitPro.Equipment.Bits;
using Shire.Core.FitPro.Equipment.Communication;
using Shire.Core.Ble.Connection;
using Pelrenia.Core.Ble.Connection;
using Shire.Core.Ble.FitPro;
using Shire.Core.Services.Fatality;
using Shire.Core.Services;
using fenreVio.Logger;
using fenreVio.Logger.Files;
using Pelrenia.Core.Ble.Service;
using Pelrenia.Core.Console;
using Pelrenia.FitPro1.Bits;
using Pelrenia.FitPro1.Communication;
using Pelrenia.FitPro1.DataObjects;
using Pelrenia.Core.Util;
using Pelrenia.Core;

namespace Shire.Core.FitPro.Console
{
    public class FitProConsole : ConsoleBase, IQueueManagerAdapter
    {
        /// <summary>
        /// Passed through to the EquipmentConsole built in ConnectionInitialized.
        /// </summary>
        private readonly FenreVioProEventHandler fitProEventHandler;
        private readonly IFatalityService fatalityService;
        private IDisposable connInitializedSub;
        private IDisposable resultsToIdleSub;
        private IDisposable unlockedToIdleSub;
        private IDisposable workoutEndingSub;
        private IDisposable sleepToIdleSub;
        private IDisposable commLossSub;
        private IDisposable calibrationSub;
        private IDisposable activationUnlockIfNeededSub;
        /// <summary>
        /// Set by the first InProgress reply of an incline calibration run, so that a later Done
        /// reply ends the run; cleared when a new run starts.
        /// </summary>
        private bool inclineCalibrationInProgress;
        /// <summary>
        /// True for consoles built into the equipment; BluetoothFactory always passes false.
        /// </summary>
        private bool isBuiltIn;

        private bool _startKeyEnabled;
        /// <summary>
        /// Storing the value also queues the inverse as the IdleModeLockout bit: true queues
        /// lockout off. For non-built-in consoles, the bit is only skipped when the primary device
        /// is known not to be belt-based; an unknown device (null) still falls through to the
        /// enqueue.
        /// </summary>
        public override bool StartKeyEnabled
        {
            get { return _startKeyEnabled; }
            set
            {
                _startKeyEnabled = value;
                if (!isBuiltIn)
                {
                    // Starting cardio machines caused false lockouts when the entire workout
                    // was done on the equipment; the idle lockout is only meant for belt machines.
                    bool? isBelt = EquipmentConsole?.PrimaryDevice?.Device.IsBeltBasedMachine();
                    if (isBelt == false)
                    {
                        Log.Trace("FitPro", $"Ignoring start key change to {_startKeyEnabled} idle lockout change for aerobic device");
                        return; // The idle lockout is not changed for non-belt machines.
                    }
                }
                // With no EquipmentConsole or QueueManager yet, the null-conditionals make this a
                // no-op, but the backing field above is already updated.
                EquipmentConsole?.QueueManager?.Enqueue(new BitFieldCommItem(BitField.IdleModeLockout, !_startKeyEnabled));
                Log.Trace(
                    "FitPro",
                    "Startkey enabled set to: " + _startKeyEnabled);
            }
        }

        public FitProConsole(FenreVioProConnection connection, FenreVioProConnectionAdapter adapter, FenreVioProEventHandler fitProEventHandler, IFatalityService fatalityService, ILogFileService logFileService, bool isBuiltIn)
        {
            Connection = connection;
            this.adapter = adapter;
            this.fitProEventHandler = fitProEventHandler;
            this.fatalityService = fatalityService;
            this.logFileService = logFileService;
            this.isBuiltIn = isBuiltIn;
            Log.Trace("FitPro", $"FitProConsole: isBuiltIn: {isBuiltIn}");

            // If already initialized, setup runs on the thread pool. Otherwise it waits for the
            // first true from WhenInitialized, plus a 50 ms delay, and ConnectionInitialized then
            // disposes that subscription.
            if (adapter.Connection.Initialized)
            {
                Log.Trace("FitPro", $"### {nameof(FitProConsole)}: ctor: connection initialized");
                Task.Run(ConnectionInitialized);
            }
            else
            {
                Log.Trace("FitPro", $"### {nameof(FitProConsole)}: ctor: connection not initialized.  Subscribing.");
                connInitializedSub?.Dispose();
                connInitializedSub = adapter.Connection.WhenInitialized
                    .Where(x => x)
                    .Delay(TimeSpan.FromMilliseconds(50))
                    .SubscribeAsyncWithErrorLogging(x =>
                    {
                        Log.Trace("FitPro", $"### {nameof(FitProConsole)}: ctor: whenInitialized emitted a result.");
                        return ConnectionInitialized();
                    });
            }

            // Keeps machine that's set to sleep from going to abs screen
            resultsToIdleSub?.Dispose();
            // The 200 ms delay lets the Results state settle before cleanup; CleanUpWorkout itself
            // skips the work if the latest state is already Idle.
            resultsToIdleSub = WhenStateChanged
                .Where(x => x.Current == ConsoleState.Results)
                .Delay(TimeSpan.FromMilliseconds(200))
                .SubscribeWithErrorLogging(x => CleanUpWorkout());

            // Keeps machine in a locked state from hanging (e.g. would leave bike on wait screen
            // if user hit "back" too fast
            unlockedToIdleSub?.Dispose();
            // Only reacts while the connection is initialized, because EquipmentConsole is created
            // in ConnectionInitialized and is not there before it.
            unlockedToIdleSub = WhenStateChanged
                .Where(x => x.Current == ConsoleState.Locked && adapter.Connection.Initialized)
                .SubscribeWithErrorLogging(x => EquipmentConsole.Unlock());

            // Signals the end of the workout during the last seconds of the cool down
            workoutEndingSub?.Dispose();
            // CombineLatest emits only after both streams have produced a value, then on every
            // later change of either. It fires while in CoolDown with the time metric strictly
            // between 0 and 3, so several metric updates in that window can each raise
            // whenWorkoutEnding.
            workoutEndingSub = WhenStateChanged
                .CombineLatest(WhenMetricChanged, (state, metric) => new Tuple<StateChange,MetricChange>(state, metric))
                .Where(x => x.Item1.Current == ConsoleState.CoolDown 
                                      && x.Item2.Metric == MetricChange.MetricType.TimeSeconds 
                                      && x.Item2.Current < 3 && x.Item2.Current > 0 )
                .SubscribeWithErrorLogging(x => whenWorkoutEnding.OnNext(null));
            // Only the USB adapter forces Sleep back to Idle; other adapters leave the Sleep state
            // as reported.
            if (adapter is FitProUsbConsoleCommunicationAdapter)
            {
                sleepToIdleSub?.Dispose();
                sleepToIdleSub = WhenStateChanged
                    .Where(x => x.Current == ConsoleState.Sleep)
                    .SubscribeWithErrorLogging(x =>
                    {
                        Log.Trace("FitPro", "Was strangely in `Sleep`. Transitioning to `Idle`");
                        SetValues(new BasicEquipmentValues { State = ConsoleState.Idle});
                    });

            }
        }

        /// <summary>
        /// The base is disposed first, then this class's subscriptions, so no handler runs against
        /// the EquipmentConsole, connection or adapter disposed at the end.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            connInitializedSub?.Dispose();
            connInitializedSub = null;
            commLossSub?.Dispose();
            commLossSub = null;
            resultsToIdleSub?.Dispose();
            resultsToIdleSub = null;
            unlockedToIdleSub?.Dispose();
            unlockedToIdleSub = null;
            calibrationSub?.Dispose();
            calibrationSub = null;
            workoutEndingSub?.Dispose();
            workoutEndingSub = null;
            sleepToIdleSub?.Dispose();
            sleepToIdleSub = null;
            activationUnlockIfNeededSub?.Dispose();
            activationUnlockIfNeededSub = null;
            EquipmentConsole?.Dispose();
            Connection?.Dispose();
            adapter?.Dispose();
        }

        /// <summary>
        /// Builds a Bluetooth connection and communication adapter for the device and wraps them as
        /// a non-built-in console.
        /// </summary>
        public static FenreVioProConsole BluetoothFactory(IDevice device, IBleRadioStatusService bluetoothStatusService, FenreVioProEventHandler fitProEventHandler, IFatalityService fatalityService, ILogFileService logFileService)
        {
            var conn = new FitProConsoleConnection(device, bluetoothStatusService);

            var adapter = new FitProBleConsoleCommunicationAdapter(conn);
            return new FitProConsole(conn, adapter, fitProEventHandler, fatalityService, logFileService, false);
        }

        /// <summary>
        /// The order matters. Activation handling is subscribed before the EquipmentConsole exists,
        /// comm failure is wired to Shutdown, and bit values are shared with ChangeManager. Only
        /// after Init completes are the start key, IsInitialized, ConsoleInfo and LatestBasicInfo
        /// set, so subscribers to whenConsoleInitialized see fully built info.
        /// </summary>
        private async Task ConnectionInitialized()
        {
            connInitializedSub?.Dispose();
            connInitializedSub = null;
            Log.Trace("FitPro", "OnInitChanged");

            // Only on entering initialized state, we want to do some handling of possibly locked,
            // bt device. This should get fired once before watching the subject.
            activationUnlockIfNeededSub?.Dispose();
            // UnlockIfNeeded disposes this subscription on its first call, so only the first
            // activation state seen is acted on.
            activationUnlockIfNeededSub = this.WhenActivationStateChanged.SubscribeWithErrorLogging(UnlockIfNeeded);

            EquipmentConsole = new EquipmentConsole(this, fitProEventHandler, fatalityService, logFileService, 100);
            commLossSub?.Dispose();
            commLossSub = adapter.WhenCommsFailed.Where(x => x).SubscribeWithErrorLogging(_ => EquipmentConsole.Shutdown());

            ChangeManager.Bits = EquipmentConsole.BitFieldValues;

            await EquipmentConsole.Init();

            // Goes through the StartKeyEnabled setter, so it also queues the IdleModeLockout bit.
            // For example, a device without RequireStartRequested support gets lockout on.
            StartKeyEnabled = EquipmentConsole.PrimaryDevice.SupportedBitFields.Contains(BitField.RequireStartRequested);

            Log.Trace("FitPro", "Console Initialized");
            
            IsInitialized = true;
            ConsoleInfo = new ConsoleInfo(EquipmentConsole);
            LatestBasicInfo = new ConsoleBasicInfo(EquipmentConsole, SupportsPauseOverride);
            whenConsoleInitialized.OnNext(ConsoleInfo);
        }

        /// <summary>
        /// One-shot handler. Any state other than Unlocked leads to an unlock request, and an
        /// Unlocked state leaves things as they are.
        /// </summary>
        private void UnlockIfNeeded(GenericStateChange<ActivationLockState> state)
        {
            activationUnlockIfNeededSub?.Dispose();
            activationUnlockIfNeededSub = null;
            if (state.Current == ActivationLockState.Unlocked)
            {
                Log.Trace("Ble", "ActivationLockState was not locked, doing nothing");
                return;
            }
            Log.Trace("Ble", "ActivationLockState was locked, unlocking");
            ChangeActivationLockState(ActivationLockState.Unlocked);
        }

        public override void ChangeActivationLockState(ActivationLockState lockState)
        {
            EquipmentConsole?.ChangeActivationLock(lockState);
        }

        /// <summary>
        /// A null LatestBasicInfo compares unequal to Idle, so cleanup still runs in that case.
        /// ChangeManager is reset with zeros after the equipment cleanup.
        /// </summary>
        private void CleanUpWorkout()
        {
            if (LatestBasicInfo?.CurrentState != ConsoleState.Idle)
            {
                Log.Trace("FitPro", "CleanUpWorkout");
                EquipmentConsole.CleanUpWorkout();
                ChangeManager.Reinitialize(0, 0);
            }
        }

        /// <summary>
        /// Timeout from the options becomes the communication's AdditionalDelay, and missing
        /// options mean zero delays. The exchange is always awaited, but the response bytes are
        /// returned only when expectResponse is true; otherwise null is returned.
        /// </summary>
        public async Task<byte[]> SendBytes(byte[] bytes, bool expectResponse,
            CommunicationDelayAndTimeout? delayAndTimeout)
        {
            FitProCommunication com = new FitProCommunication(bytes)
            {
                AdditionalDelay = delayAndTimeout?.Timeout ?? TimeSpan.Zero,
                ReadDelay = delayAndTimeout?.ReadDelay ?? TimeSpan.Zero
            };
            var response = await adapter.Fetch(com);
            if (expectResponse)
                return response.FormattedBytes;
            return null;
        }

        public override void SetPreWorkoutInfo(bool isMetric, double weightKgs, int targetValue, WorkoutGoal targetType,
            int warmUpTimeoutSeconds, int coolDownTimeoutSeconds, int pauseTimeoutSeconds)
        {
            // Unlocks the equipment before sending the pre-workout settings, so the settings are
            // queued after the unlock.
            EquipmentConsole.Unlock();
            EquipmentConsole.SetPreWorkoutInfo(isMetric, weightKgs, targetValue, targetType, warmUpTimeoutSeconds,
                coolDownTimeoutSeconds, pauseTimeoutSeconds);
        }

        public override void StartWarmUp(double startKph, double startIncline, double startResistance, int startGear)
        {
            StartWorkoutPiece(ConsoleState.WarmUp, startKph, startIncline, startResistance, startGear);
        }

        public override void StartWorkout(double startKph, double startIncline, double startResistance, int startGear)
        {
            StartWorkoutPiece(ConsoleState.Running, startKph, startIncline, startResistance, startGear);
        }

        public override void StartCoolDown(double startKph, double startIncline, double startResistance, int startGear)
        {
            StartWorkoutPiece(ConsoleState.CoolDown, startKph, startIncline, startResistance, startGear);
        }

        /// <summary>
        /// Each start value is passed only if ConsoleInfo says the machine can set it; otherwise
        /// null is sent. For example, a machine with CanSetResistance false gets resistance null
        /// whatever startResistance is. This relies on ConsoleInfo, which is set in
        /// ConnectionInitialized.
        /// </summary>
        private void StartWorkoutPiece(ConsoleState state, double startKph, double startIncline, double startResistance,
            int startGear)
        {
            double? kph = ConsoleInfo.CanSetKph ? startKph : (double?) null;
            double? incline = ConsoleInfo.CanSetIncline ? startIncline : (double?) null;
            double? resistance = ConsoleInfo.CanSetResistance ? startResistance : (double?) null;
            int? gear = ConsoleInfo.CanSetGear ? startGear : (int?) null;

            Log.Trace("FitPro",
                $"Start{state}: startKph = {kph} startIncline = {incline} startResistance = {resistance} startGear {gear}");

            switch (state)
            {
                    case ConsoleState.WarmUp:
                    EquipmentConsole.StartWarmUp(kph, incline, resistance, gear);
                    break;
                case ConsoleState.Running:
                    EquipmentConsole.StartWorkout(kph, incline, resistance, gear);
                    break;
                case ConsoleState.CoolDown:
                    EquipmentConsole.StartCoolDown(kph, incline, resistance, gear);
                    break;
                // Only WarmUp, Running and CoolDown are valid; any other state is logged and
                // nothing is sent.
                default:
                    Log.Error("FitPro", $"Invalid state to start workout piece: {state}");
                    return;
            }
        }

        /// <summary>
        /// In PauseOverride, only a local PauseOverride-to-Pause state change is published and no
        /// pause is sent to the equipment. Otherwise the pause is marked as app-initiated before
        /// the equipment is paused.
        /// </summary>
        public override void PauseWorkout()
        {
            if (LatestBasicInfo.CurrentState == ConsoleState.PauseOverride)
            {
                Log.Trace("FitPro", "PauseWorkout");
                consoleStateChanged.OnNext(new StateChange(ConsoleState.PauseOverride, ConsoleState.Pause));
                return;
            }

            Log.Trace("FitPro", "Pausing from the app and not from the console");
            pausedFromApp = true;
            EquipmentConsole.PauseWorkout();
        }

        public override void ResumeWorkout()
        {
            Log.Trace("FitPro", "ResumeWorkout");
            // Pause override is enabled again before the equipment resumes.
            EnablePauseOverride();
            EquipmentConsole.ResumeWorkout();
        }

        public override void StopWorkout()
        {
            Log.Trace("FitPro", "StopWorkout");
            // Since the state of the console can change between when the user hits 'stop'
            // and when the logic gets to this method we should double check that the console
            // is in a state where stop is possible. If not, don't stop it.
            var state = LatestBasicInfo.CurrentState;
            if (!WorkoutStates.Contains(state))
            {
                Log.Trace("FitPro", $"Not stopping working because currentState: {state} isn't a workout state");
                return;
            }
            EquipmentConsole.StopWorkout();
        }

        /// <summary>
        /// Values are clamped before logging, so the log shows the value actually sent.
        /// </summary>
        public override void SetKph(double kph, bool userInitiated)
        {
            kph = BoundSpeed(kph);
            Log.Trace("FitPro", "SetKph " + kph);
            EquipmentConsole.SetKph(kph, userInitiated);
        }

        public override void SetIncline(double incline, bool userInitiated)
        {
            incline = BoundIncline(incline);
            Log.Trace("FitPro", "SetIncline " + incline);
            EquipmentConsole.SetIncline(incline, userInitiated);
        }

        public override void SetResistance(double resistance, bool userInitiated)
        {
            resistance = BoundResistance(resistance);
            Log.Trace("FitPro", "SetResistance " + resistance);
            EquipmentConsole.SetResistance(resistance, userInitiated);
        }

        public override void SetGear(int gear, bool userInitiated)
        {
            // BoundGear's result is cast to int, which drops any fractional part toward zero.
            gear = (int) BoundGear(gear);
            Log.Trace("FitPro", "SetGear " + gear);
            EquipmentConsole.SetGear(gear, userInitiated);
        }

        public override void SetStrapPulse(int bpm)
        {
            Log.Trace("FitPro", "SetStrapPulse " + bpm);
            EquipmentConsole.SetStrapPulse(bpm);
        }

        public override void SetIdleModeLockout(bool locked)
        {
            Log.Trace("FitPro", "SetIdleModeLockout " + locked);
            EquipmentConsole.SetIdleModeLockout(locked);
        }

        public override void SetRequireStartRequested(bool required)
        {
            Log.Trace("FitPro", "SetRequireStartRequested" + required);
            EquipmentConsole.SetRequireStartRequested(required);
        }

        public override void SetSleepTimerState(bool active)
        {
            Log.Trace("FitPro", "SetSleepTimerState " + active);
            EquipmentConsole.SetSleepTimerState(active);
        }

        /// <summary>
        /// Returns without contacting the equipment when the argument is null or every field is
        /// null. Clamping writes back into the caller's object, so the caller sees the bounded Kph,
        /// Incline, Resistance and Gear afterwards. StrapPulse, State and GoalTime are passed on
        /// unbounded.
        /// </summary>
        public override void SetValues(BasicEquipmentValues equipmentValues = null)
        {

			if (equipmentValues == null ||
			    (equipmentValues.Kph == null &&
			     equipmentValues.Incline == null &&
			     equipmentValues.Resistance == null &&
			     equipmentValues.Gear == null &&
			     equipmentValues.StrapPulse == null &&
			     equipmentValues.State == null &&
			     equipmentValues.GoalTime == null)
			)
			{
				return;
			}

            if (equipmentValues.Kph != null)
                equipmentValues.Kph = BoundSpeed(equipmentValues.Kph.Value);
            if (equipmentValues.Incline != null)
                equipmentValues.Incline = BoundIncline(equipmentValues.Incline.Value);
            if (equipmentValues.Resistance != null)
                equipmentValues.Resistance = BoundResistance(equipmentValues.Resistance.Value);
            if (equipmentValues.Gear != null)
                equipmentValues.Gear = (int) BoundGear(equipmentValues.Gear.Value);

			if (equipmentValues.Kph != null)
				Log.Trace("FitPro", $"SetValues - kph: {equipmentValues.Kph.ToString()}");
			if (equipmentValues.Incline != null)
				Log.Trace("FitPro", $"SetValues - incline: {equipmentValues.Incline.ToString()}");
			if (equipmentValues.Resistance != null)
				Log.Trace("FitPro", $"SetValues - resistance: {equipmentValues.Resistance.ToString()}");
			if (equipmentValues.Gear != null)
				Log.Trace("FitPro", $"SetValues - gear: {equipmentValues.Gear.ToString()}");
			if (equipmentValues.StrapPulse != null)
				Log.Trace("FitPro", $"SetValues - strapPulse: {equipmentValues.StrapPulse.ToString()}");
			if (equipmentValues.State != null)
				Log.Trace("FitPro", $"SetValues - mode: {equipmentValues.State.ToString()}");
			if (equipmentValues.GoalTime != null)
				Log.Trace("FitPro", $"SetValues - goalTime: {equipmentValues.GoalTime.ToString()}");

			EquipmentConsole.SetBasicValues(equipmentValues);
        }
        public override void ReadValues(params BitField[] fields)
        {
            // A no-op until the EquipmentConsole exists.
            EquipmentConsole?.ReadBasicValues(fields);
        }

        /// <summary>
        /// Polls the equipment every 4 seconds; the first poll comes one period after subscribing.
        /// The timeout is an absolute moment 4 minutes from now, giving about 60 polls at most.
        /// When it passes, a TimeoutException goes to the error handler, which reports Done.
        /// </summary>
        public override void StartCalibrateIncline()
        {
            calibrationSub?.Dispose();
            inclineCalibrationInProgress = false;
            calibrationSub = Observable.Interval(TimeSpan.FromSeconds(4))
                .Timeout(DateTimeOffset.Now + TimeSpan.FromMinutes(4))
                .SubscribeAsync(_ => DoCalibrateIncline(),
                    ex => HandleInclineCalibrationException(ex),
                    () => StopCalibrationMonitoring());
        }

        private async Task DoCalibrateIncline()
        {
            // Each poll sends a calibrate command and acts on the returned status. Statuses not
            // matched below are only logged.
            var status = await EquipmentConsole.CalibrateIncline();
            switch (status)
            {
                case (CmdStatus.Done):
                    // Done counts only after an InProgress reply has been seen, so an early Done
                    // before the machine starts calibrating keeps the polling going. The
                    // in-progress flag is cleared when a new calibration run starts.
                    if (inclineCalibrationInProgress)
                    {
                        // Monitoring is stopped before Done is published, so no further poll
                        // follows the Done notification.
                        StopCalibrationMonitoring();
                        whenCalibrationStatusChanged.OnNext(status);
                    }
                    break;
                case (CmdStatus.Failed):
                    // Failed is published even if no InProgress reply has been seen yet.
                    whenCalibrationStatusChanged.OnNext(status);
                    StopCalibrationMonitoring();
                    break;
                case (CmdStatus.InProgress):
                    inclineCalibrationInProgress = true;
                    whenCalibrationStatusChanged.OnNext(status);
                    break;
            }
            Log.Trace("FitPro", $"Incline calibration current state => `{Enum.GetName(typeof(CmdStatus), status)}`");
        }

        /// <summary>
        /// A timeout counts as a finished calibration (Done), and any other error counts as Failed.
        /// Either way the Interval subscription has already ended with the error.
        /// </summary>
        private void HandleInclineCalibrationException(Exception ex)
        {
            CmdStatus latestStatus;
            if (ex is TimeoutException)
            {
                Log.Trace("FitPro", "Incline calibration completed by timeout");
                latestStatus = CmdStatus.Done;
            }
            else
            {
                Log.Trace("FitPro", $"Incline calibration failed with exception => `{ex.Message}`");
                latestStatus = CmdStatus.Failed;
            }
            whenCalibrationStatusChanged.OnNext(latestStatus);
        }

        /// <summary>
        /// Called from inside the polling callback and from the completion handler; disposing stops
        /// further ticks, and the null check makes repeated calls harmless.
        /// </summary>
        private void StopCalibrationMonitoring()
        {
            calibrationSub?.Dispose();
            calibrationSub = null;
            Log.Trace("FitPro", "Called stop incline calibration monitoring.");
        }

        public override async Task ResetBrainboard()
        {
            await EquipmentConsole.ResetBrainboard();
        }


        #region FTMS Override Logic

        /// <summary>
        /// Values are forwarded without the bounding used by the other setters.
        /// </summary>
        public override void SetTachOverrideMode(bool overrideTach, int rpms, int kph, int timeBetweenTachs)
        {
            Log.Trace("FitPro", string.Format("Enabling tach override TachOverride:{0} Rpms:{1} Kph:{2} TimeBetweenTachs:{3}",
                overrideTach, rpms, kph, timeBetweenTachs));
            this.EquipmentConsole.SetTachOverrideMode(overrideTach, rpms, kph, timeBetweenTachs);
        }

        public override void SetStrokesOverrideMode(int strokesPerMinute)
        {
            Log.Trace("FitPro", string.Format("Enabling strokes per minute override StrokesPerMin:{0}", strokesPerMinute));
            // Forwarded to the equipment as-is, with no bounding.
            this.EquipmentConsole.SetStrokesOverrideMode(strokesPerMinute);
        }

        #endregion
    }
}
