/*
 * Publishes what a workout console reports as observables and turns outside requests into console
 * commands, leaving the machine-specific commands to subclasses. Bit-field updates enter through
 * ChangeManager. State changes pass through StateChangeFilter, which drives the pause timer, idle
 * lockout and calibration flag before republishing them on WhenStateChanged. Subclasses are
 * expected to assign EquipmentConsole, Connection, ConsoleInfo and LatestBasicInfo, since the
 * pause-override setters and the Bound helpers read them. IFitnessConsole calls go to the
 * equipment console when it implements that interface itself, and otherwise are answered from
 * LatestBasicInfo and the abstract setters.
 */
using fenreVio.Logger.Files;
using Shire.Core.FitPro.Communication;
using Shire.Core.FitPro.Connection;
using Shire.Core.FitPro.Console.BitFields;
using Shire.Core.FitPro.Console.BitFields.Filters;
using Shire.Core.FitPro.DataObjects;
using Shire.Core.FitPro.Equipment;
using Shire.Core.FitPro.Equipment.Bits;
using Shire.Core.FitPro.Equipment.DataObjects;
using Shire.Core.Util.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using Pelrenia.Core.Console;
using Pelrenia.FitPro1.Bits;
using Pelrenia.FitPro1.Communication;
using Pelrenia.FitPro1.DataObjects;
using Pelrenia.Core;

namespace Shire.Core.FitPro.Console
{
    public abstract class ConsoleBase : FenreVioProConsole, IDisposable
    {
        /// <summary>
        /// States that count as an active workout. Running to Pause stays inside the set, while
        /// Pause to Idle leaves it, which is what triggers the idle lockout in StateChangeFilter.
        /// </summary>
        public static readonly List<ConsoleState> WorkoutStates = new List<ConsoleState>
        {
            ConsoleState.WarmUp,
            ConsoleState.Running,
            ConsoleState.CoolDown,
            ConsoleState.Pause,
            ConsoleState.PauseOverride
        };

        /// <summary>
        /// Backing flag for PauseOverrideEnabled; it can only be true when SupportsPauseOverride is
        /// true.
        /// </summary>
        private bool _pauseOverrideEnabled;

        protected FenreVioProConnectionAdapter adapter;

        public FenreVioProConnectionAdapter Adapter => adapter;

        protected ILogFileService logFileService;

        /// <summary>
        /// When true, the next Pause is published as plain Pause instead of PauseOverride;
        /// StateChangeFilter clears it after each Pause, so it covers one pause only.
        /// </summary>
        protected bool pausedFromApp;

        /// <summary>
        /// Holds the constructor's subscription that writes Idle back to the equipment once a start
        /// request is withdrawn.
        /// </summary>
        private readonly IDisposable idleStartRequestedSub;

        /// <summary>
        /// Carries state changes only after StateChangeFilter has rewritten or dropped them, not
        /// the raw changes from ChangeManager.
        /// </summary>
        protected Subject<StateChange> consoleStateChanged = new Subject<StateChange>();

        protected readonly Subject<object> whenWorkoutEnding = new Subject<object>();

        protected readonly Subject<IConsoleInfo> whenConsoleInitialized = new Subject<IConsoleInfo>();

        protected readonly Subject<CmdStatus> whenCalibrationStatusChanged = new Subject<CmdStatus>();

        /// <summary>
        /// Buffer of one, so a late subscriber gets the latest calibration flag at once; the
        /// constructor seeds it and CheckLockedState updates it.
        /// </summary>
        protected readonly ReplaySubject<bool> whenConsoleStartsCalibration = new ReplaySubject<bool>(1);

        public FenreVioProConnection Connection { get; protected set; }

        public IBitFieldChangeManager ChangeManager { get; } = new BitFieldChangeManager();

        public IEquipmentConsole EquipmentConsole { get; protected set; }

        public IObservable<MetricChange> WhenMetricChanged => ChangeManager.WhenMetricChanged;

        public IObservable<StateChange> WhenStateChanged => consoleStateChanged;

        public IObservable<FanStateChange> WhenFanStateChanged => ChangeManager.WhenFanStateChanged;

        public IObservable<bool> WhenStartRequestedChanged => ChangeManager.WhenStartRequestedChanged;

        public IObservable<int> WhenPausedTimeRemainingChanged => ChangeManager.WhenPauseRemainingChanged;

        public IObservable<bool> WhenIsReadyToDisconnectChanged => ChangeManager.WhenIsReadyToDisconnectChanged;

        public IObservable<bool> WhenIsClubUnitChanged => ChangeManager.WhenIsClubUnitChanged;

        /// <summary>
        /// Defer reads EquipmentConsole at subscription time, and it falls back to an empty stream
        /// if none is set yet. Only successful, non-user commands are timed. The first interval is
        /// measured from the moment of subscribing, so Skip(1) drops it: results at 200, 450 and
        /// 700 ms give 200, 250 and 250, and only 250 and 250 are published.
        /// </summary>
        public IObservable<long> WhenDataTimerChanged => Observable.Defer(() =>
            (EquipmentConsole?.WhenCommItemFinishes ?? Observable.Empty<CommandCommItemResult>())
                .Where(result => result.Successful && !result.UserInitiated)
                .TimeInterval()
                .Skip(1)
                .Select(interval => (long)interval.Interval.TotalMilliseconds));

        public IObservable<GenericStateChange<ActivationLockState>> WhenActivationStateChanged => ChangeManager.WhenActivationStateChanged;

        public IObservable<object> WhenWorkoutEnding => whenWorkoutEnding;

        public IObservable<IConsoleInfo> WhenConsoleInitialized => whenConsoleInitialized;

        public IObservable<CmdStatus> WhenCalibrationStatusChanged => whenCalibrationStatusChanged;

        public IObservable<bool> WhenConsoleStartsCalibration => whenConsoleStartsCalibration;

        public IConsoleBasicInfo LatestBasicInfo { get; protected set; }

        public IConsoleInfo ConsoleInfo { get; protected set; }

        public bool IsInitialized { get; protected set; }

        public virtual bool StartKeyEnabled { get; set; }

        /// <summary>
        /// False until ConsoleInfo is assigned.
        /// </summary>
        public virtual bool SupportsPauseOverride => this.ConsoleInfo?.MachineType.SupportsPauseOverride() ?? false;

        public bool PauseOverrideEnabled
        {
            get => _pauseOverrideEnabled;
            // The request is ANDed with machine support. It is then copied to ChangeManager and
            // LatestBasicInfo so that pause processing and CurrentState agree, which means
            // LatestBasicInfo must already be set.
            set
            {
                _pauseOverrideEnabled = value && SupportsPauseOverride;
                ChangeManager.PauseOverrideEnabled = _pauseOverrideEnabled;
                LatestBasicInfo.PauseOverrideEnabled = _pauseOverrideEnabled;
            }
        }

        public int PauseOverrideTime => ChangeManager.PauseOverrideTime;

        public int PausedTime => ChangeManager.LastPausedTime;

        public double PauseOverrideCalories => ChangeManager.PauseOverrideCalories;

        public int PauseTimeoutSecondsRemaining => ChangeManager.PauseTimeoutRemaining;

        protected ConsoleBase()
        {
            // Attaches a MaxValueBitFieldFilter with the limit 5000.0 to the three watt fields
            // before any updates arrive.
            this.ChangeManager.Filters.Add(new MaxValueBitFieldFilter(new List<BitField>
            {
                BitField.Watts,
                BitField.MaxWatts,
                BitField.AverageWatts
            }, 5000.0));
            // Every raw state change from ChangeManager goes through StateChangeFilter before
            // subscribers see it.
            ChangeManager.WhenStateChanged.Subscribe(StateChangeFilter);
            // Seeds the replay buffer. If Bits is null, the comparison is false, so subscribers
            // still get an initial false.
            whenConsoleStartsCalibration.OnNext(this.ChangeManager?.Bits?.WorkoutMode == ConsoleState.Locked);
            // Fires only when a start request turns false while the equipment is in Idle; it then
            // sends Idle to the equipment again. EquipmentConsole is read when the event fires,
            // not at construction.
            this.idleStartRequestedSub = this.WhenStartRequestedChanged.Where(wasRequested => !wasRequested && EquipmentConsole.BitFieldValues.WorkoutMode == ConsoleState.Idle).Subscribe(_ =>
            {
                this.EquipmentConsole.SetBasicValues(new BasicEquipmentValues
                {
                    State = ConsoleState.Idle
                });
            }); 
        }

        public void RecoverBitFields(int extraTime, int pausedTime)
        {
            ChangeManager.Reinitialize(extraTime, pausedTime);
        }

        public void StartPauseTimer()
        {
            // True only when override is both supported and enabled and the primary device has no
            // PausedTime bit field, so ChangeManager must track pause time itself.
            bool wasAlreadyPausedWithoutPausedTime = SupportsPauseOverride && PauseOverrideEnabled && !EquipmentConsole.PrimaryDevice.SupportedBitFields.Contains(BitField.PausedTime);
            ChangeManager.StartPauseOverrideProcessing(wasAlreadyPausedWithoutPausedTime);
        }

        public void StopPauseTimer()
        {
            ChangeManager.StopPauseOverrideProcessing();
        }

        public void EnablePauseOverride()
        {
            // Has the same effect as setting PauseOverrideEnabled to true: all three copies get
            // the machine's support flag.
            _pauseOverrideEnabled = SupportsPauseOverride;
            ChangeManager.PauseOverrideEnabled = SupportsPauseOverride;
            LatestBasicInfo.PauseOverrideEnabled = SupportsPauseOverride;
        }

        /// <summary>
        /// Repeated states are dropped. The calibration flag is updated next, then the idle lockout
        /// is checked, and only then is the change republished with pause handling applied.
        /// </summary>
        private void StateChangeFilter(StateChange change)
        {
            if (change.Current == change.Old)
                return;
            CheckLockedState(change);

            if (this.ConsoleInfo?.MachineType.IsAerobicMachine() ?? false)
            {
                // Only for aerobic machines, and only on leaving the workout set: Running to Idle
                // locks, Idle to Locked does not.
                if ((WorkoutStates.Contains(change.Old)) && !WorkoutStates.Contains(change.Current))
                    SetIdleModeLockout(true);
            }

            if (change.Current == ConsoleState.Pause)
            {
                StartPauseTimer();
                // With override supported and enabled and no app pause, Running to Pause is
                // published as Running to PauseOverride; an app-initiated pause stays Pause.
                var state = (SupportsPauseOverride && PauseOverrideEnabled && !pausedFromApp) ? ConsoleState.PauseOverride : ConsoleState.Pause;
                consoleStateChanged.OnNext(new StateChange(change.Old, state));
                pausedFromApp = false;
            }
            else
            {
                // Any non-Pause state, including PauseOverride arriving raw, stops the pause timer
                // before the change is forwarded unchanged.
                StopPauseTimer();
                this.consoleStateChanged.OnNext(change);
            }
        }

        private void CheckLockedState(StateChange change)
        {
            // Publishes true on entering Locked and false on leaving it. Changes that do not touch
            // Locked leave the flag as it is.
            if (change.Current == ConsoleState.Locked || change.Old == ConsoleState.Locked)
                whenConsoleStartsCalibration.OnNext(change.Current == ConsoleState.Locked);
        }

        public abstract void SetPreWorkoutInfo(bool isMetric, double weightKgs, int targetValue, WorkoutGoal targetType, int warmUpTimeoutSeconds, int coolDownTimeoutSeconds, int pauseTimeoutSeconds);

        public abstract void StartWarmUp(double startKph, double startIncline, double startResistance, int startGear);

        public abstract void StartWorkout(double startKph, double startIncline, double startResistance, int startGear);

        public abstract void StartCoolDown(double startKph, double startIncline, double startResistance, int startGear);

        public abstract void PauseWorkout();

        public abstract void ResumeWorkout();

        public abstract void StopWorkout();

        public abstract void SetKph(double kph, bool userInitiated);

        public abstract void SetIncline(double incline, bool userInitiated);

        public abstract void SetResistance(double resistance, bool userInitiated);

        public abstract void SetGear(int gear, bool userInitiated);

        public abstract void SetStrapPulse(int bpm);

        public abstract void SetIdleModeLockout(bool locked);

        public abstract void SetSleepTimerState(bool active);

        public abstract void SetValues(BasicEquipmentValues equipmentValues);

        public abstract void ReadValues(params BitField[] fields);

        public abstract void ChangeActivationLockState(ActivationLockState lockState);

        // FitPro1 reports the Error state with no error detail to read.
        public virtual Task<IConsoleError> GetConsoleErrorAsync() => Task.FromResult<IConsoleError>(null);

        public abstract Task ResetBrainboard();

        public abstract void StartCalibrateIncline();

        public abstract void SetRequireStartRequested(bool required);

        public abstract void SetTachOverrideMode(bool overrideTach, int rpms, int kph, int timeBetweenTachs);

        public abstract void SetStrokesOverrideMode(int strokesPerMinute);

        // IFitnessConsole (the values by FitnessValue that 021's facades and the console manager read): a FitPro1
        // equipment console answers them itself; the mock and equipment-free consoles answer from their latest
        // values, publish their state changes as WorkoutMode, and take speed, incline, resistance and gear writes.
        private IFitnessConsole FitnessEquipment => EquipmentConsole is IFitnessConsole equipment && !ReferenceEquals(equipment, this) ? equipment : null;

        /// <summary>
        /// Defer picks the source at subscription time. Without separate equipment, only
        /// WorkoutMode changes are published, built from the filtered state changes.
        /// </summary>
        public IObservable<AnyFitnessValueChange> WhenValueChanged => Observable.Defer(() => FitnessEquipment?.WhenValueChanged
            ?? WhenStateChanged.Select(x => new AnyFitnessValueChange(FitnessValue.WorkoutMode, x.Old, x.Current)));

        /// <summary>
        /// The fallback lists the six values that GetMostRecentValue can answer from
        /// LatestBasicInfo.
        /// </summary>
        public IList<FitnessValue> ReadableTypes => FitnessEquipment?.ReadableTypes ?? new List<FitnessValue> { FitnessValue.WorkoutMode, FitnessValue.Kph, FitnessValue.Grade, FitnessValue.Resistance, FitnessValue.Gear, FitnessValue.Pulse };

        public IList<FitnessValue> WritableTypes => FitnessEquipment?.WritableTypes ?? new List<FitnessValue> { FitnessValue.Kph, FitnessValue.Grade, FitnessValue.Resistance, FitnessValue.Gear };

        /// <summary>
        /// Null when there is no separate fitness equipment; there is no LatestBasicInfo fallback
        /// here.
        /// </summary>
        Pelrenia.Core.Console.IConsoleBasicInfo IFitnessConsole.LatestBasicInfo => FitnessEquipment?.LatestBasicInfo;

        /// <summary>
        /// Without separate equipment, it reads LatestBasicInfo and returns null if that is unset
        /// or the type is not one of the six listed. Pulse and Gear come back as their own objects,
        /// not as numbers.
        /// </summary>
        public object GetMostRecentValue(FitnessValue type)
        {
            if (FitnessEquipment != null)
                return FitnessEquipment.GetMostRecentValue(type);
            var info = LatestBasicInfo;
            switch (type)
            {
                case FitnessValue.WorkoutMode: return info?.CurrentState;
                case FitnessValue.Kph: return info?.Kph;
                case FitnessValue.Grade: return info?.Grade;
                case FitnessValue.Resistance: return info?.Resistance;
                case FitnessValue.Gear: return info?.Gear;
                case FitnessValue.Pulse: return info?.CurrentPulse;
                default: return null;
            }
        }

        /// <summary>
        /// Without equipment, it completes at once with the cached value; the console is not read
        /// again.
        /// </summary>
        public Task<object> GetValueAsync(FitnessValue type) => FitnessEquipment?.GetValueAsync(type) ?? Task.FromResult(GetMostRecentValue(type));

        /// <summary>
        /// Without equipment, the four writable types go to the abstract setters as user-initiated,
        /// and the task returns true as soon as the call returns. Any other type returns false.
        /// </summary>
        public Task<bool> SetValueAsync(FitnessValue type, object value)
        {
            if (FitnessEquipment != null)
                return FitnessEquipment.SetValueAsync(type, value);
            switch (type)
            {
                // Convert accepts boxed numbers or numeric strings, so a value of "2.5" for Grade
                // becomes SetIncline(2.5, true).
                case FitnessValue.Kph: SetKph(Convert.ToDouble(value), true); break;
                case FitnessValue.Grade: SetIncline(Convert.ToDouble(value), true); break;
                case FitnessValue.Resistance: SetResistance(Convert.ToDouble(value), true); break;
                case FitnessValue.Gear: SetGear(Convert.ToInt32(value), true); break;
                default: return Task.FromResult(false);
            }
            return Task.FromResult(true);
        }

        public void SetValue(FitnessValue type, object value) => SetValueAsync(type, value);

        /// <summary>
        /// Disconnects before disposing the connection and then clears it, so calling Dispose a
        /// second time does nothing to the connection.
        /// </summary>
        public virtual void Dispose()
        {
            ChangeManager?.Dispose();
            Connection?.Disconnect();
            Connection?.Dispose();
            Connection = null;
        }

        /// <summary>
        /// These helpers read ConsoleInfo without a null check, so ConsoleInfo must be set before
        /// they are called.
        /// </summary>
        protected double BoundIncline(double incline)
        {
            return Bound(incline, this.ConsoleInfo.MinIncline, this.ConsoleInfo.MaxIncline);
        }

        protected double BoundSpeed(double kph)
        {
            return Bound(kph, this.ConsoleInfo.MinKph, this.ConsoleInfo.MaxKph);
        }

        protected double BoundResistance(double resistance)
        {
            // The lower bound here is 0, not ConsoleInfo.MinResistanceLevel.
            return this.Bound(resistance, 0, this.ConsoleInfo.MaxResistanceLevel);
        }

        protected double BoundGear(double gear)
        {
            // When gear cannot be set, MinGear and MaxGear are both 0, so every gear value clamps
            // to 0.
            return Bound(gear, ConsoleInfo.MinGear, ConsoleInfo.MaxGear);
        }

        /// <summary>
        /// Clamps to max first and then to min: Bound(15, 0, 12) gives 12 and Bound(-3, 0, 12)
        /// gives 0. If min exceeds max, min is returned.
        /// </summary>
        protected double Bound(double metric, double min, double max)
        {
            metric = Math.Min(metric, max);
            return Math.Max(metric, min);
        }
    }
}
