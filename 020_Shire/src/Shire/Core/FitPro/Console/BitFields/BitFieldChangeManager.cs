/*
 * Turns batches of changed console bit fields into typed change notifications. Setting Bits
 * subscribes to its change stream, buffers changes for BufferDelay, removes duplicates and, under
 * syncRoot, hands each batch to WhenBitChanged. That method publishes state, fan, activation, key,
 * start and club-unit events, then sends each metric through DoMetricChange, where substitutes,
 * decorators and filters run before a MetricChange carrying the previous value goes out. A
 * one-second timer from StartPauseOverrideProcessing counts down the pause timeout and can add
 * paused seconds to PauseOverrideTime, which is folded into the reported running time. Bits must
 * be set before the pause-override and retrigger methods are called, because they dereference it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using fenreVio.Logger;
using Shire.Core.FitPro.DataObjects;
using Shire.Core.FitPro.Equipment;
using Shire.Core.FitPro.Equipment.Bits;
using Shire.Core.FitPro.Equipment.DataObjects;
using Pelrenia.Core.Console;
using Pelrenia.Core.DataObjects;
using Pelrenia.FitPro1.Bits;

namespace Shire.Core.FitPro.Console.BitFields
{
    public class BitFieldChangeManager : IBitFieldChangeManager
    {
        #region Attributes

        private const double PauseOverrideCalorieRate = 0.0412148; 
        
        /// <summary>
        /// Last published value per bit field, read as the "previous" value of the next change;
        /// keys are the field passed to DoMetricChange, so RunningTime and pause-override updates
        /// both store under CurrentTime.
        /// </summary>
        private readonly Dictionary<BitField, double> recentValues = new Dictionary<BitField, double>();
        /// <summary>
        /// Serialises buffered bit batches and pause-timer ticks, which arrive on scheduler threads
        /// and share every field below.
        /// </summary>
        private readonly object syncRoot = new object();
        private IBitFieldValues _bits;

        private Subject<MetricChange> _whenMetricChanged = new Subject<MetricChange>();
        private Subject<StateChange> _whenStateChanged = new Subject<StateChange>();
        private Subject<FanStateChange> _whenFanStateChanged = new Subject<FanStateChange>();
        private Subject<GenericStateChange<ActivationLockState>> _whenActivationStateChanged = new Subject<GenericStateChange<ActivationLockState>>();
        private Subject<KeyObj> _whenKeyCodeObserved = new Subject<KeyObj>();
        protected Subject<bool> _whenStartRequestedChanged = new Subject<bool>();
        private Subject<int> _whenPauseRemainingChanged = new Subject<int>();
        private Subject<bool> _whenIsReadyToDisconnectChanged = new Subject<bool>();
        private Subject<bool> _whenIsClubUnitChanged = new Subject<bool>();
        /// <summary>
        /// Workout mode from the last WorkoutMode change; it is the "from" side of the next
        /// StateChange and decides metric suppression and which clock drives TimeSeconds.
        /// </summary>
        private ConsoleState latestState;
        private FanState latestFanState = FanState.Unknown;
        private ActivationLockState latestActivationState = ActivationLockState.Unknown;
        private IDisposable bitChangeSub, pauseOverrideTimer;
        private DateTime PauseTimeUtc;
        /// <summary>
        /// isInPauseOverride is recomputed at the start of every batch; emulatePausedTime makes the
        /// timer, not the PausedTime bit, feed override time.
        /// </summary>
        private bool isInPauseOverride, emulatePausedTime;
        private bool isDisposed;

        #endregion

        #region IBitFieldChangeManager Members

        public bool PauseOverrideEnabled { get; set; }

        public IObservable<MetricChange> WhenMetricChanged { get { return _whenMetricChanged; } }

        public IObservable<StateChange> WhenStateChanged { get { return _whenStateChanged; } }

        public IObservable<FanStateChange> WhenFanStateChanged
        {
            get { return _whenFanStateChanged; }
        }

        public IObservable<GenericStateChange<ActivationLockState>> WhenActivationStateChanged
        {
            get { return _whenActivationStateChanged; }
        }

        public IObservable<KeyObj> WhenKeyCodeObserved { get { return _whenKeyCodeObserved; } }

        public IObservable<bool> WhenStartRequestedChanged { get { return _whenStartRequestedChanged; } }

        public IObservable<int> WhenPauseRemainingChanged
        {
            get { return _whenPauseRemainingChanged; }
        }

        public IObservable<bool> WhenIsReadyToDisconnectChanged
        {
            get { return _whenIsReadyToDisconnectChanged; }
        }

        public IObservable<bool> WhenIsClubUnitChanged
        {
            get { return _whenIsClubUnitChanged; }
        }

        public IBitFieldValues Bits
        {
            get { return _bits; }
            // Only one source feeds this manager: the old subscription is dropped first, and a
            // null value leaves none. BufferDelay is read here, so a later change to it applies
            // only after Bits is assigned again.
            set
            {
                _bits = value;

                bitChangeSub?.Dispose();
                bitChangeSub = _bits?
                    .WhenBitFieldChanged
                    .Buffer(BufferDelay)
                    .Where(x => x.Count > 0)
                    .Select(x => x.Distinct().ToList())
                    .Subscribe(x => { lock (syncRoot) WhenBitChanged(x); });
            }
        }

        public TimeSpan BufferDelay { get; set; } = TimeSpan.FromMilliseconds(50);

        /// <summary>
        /// Seconds added to the console's RunningTime when reporting current time, and taken off
        /// its PausedTime when reporting paused seconds.
        /// </summary>
        public int PauseOverrideTime { get; protected set; }

        /// <summary>
        /// Last paused-seconds reading; UpdatePauseOverrideTime adds only the difference from it.
        /// </summary>
        public int LastPausedTime { get; protected set; }

        public double PauseOverrideCalories { get; protected set; }

        /// <summary>
        /// Bits.PauseTimeout minus whole seconds since the pause began; nothing clamps it, so it
        /// goes negative once the timeout passes.
        /// </summary>
        public int PauseTimeoutRemaining { get; protected set; }

        /// <summary>
        /// Applied in DoMetricChange after Substitutes and before Filters, chained in list order.
        /// </summary>
        public List<IBitFieldDecorator> Decorators { get; } = new List<IBitFieldDecorator>();

        public List<IBitFieldSubstitute> Substitutes { get; } = new List<IBitFieldSubstitute>();
        
        public List<IBitFieldFilter> Filters { get; } = new List<IBitFieldFilter>();
        
        /// <summary>
        /// Because latestState is updated before the metric loop, a batch that enters Pause already
        /// suppresses its own metrics.
        /// </summary>
        private bool SuppressMetricPaused => latestState == ConsoleState.Pause || latestState == ConsoleState.PauseOverride;

        /// <summary>
        /// Repeat calls return at once; each disposed subject is also nulled so the ?.OnNext calls
        /// elsewhere skip it rather than reach a disposed subject.
        /// </summary>
        public void Dispose()
        {
            if (isDisposed)
            {
                return;
            }

            isDisposed = true;

            // Inputs are stopped before the subjects are torn down.
            bitChangeSub?.Dispose();
            pauseOverrideTimer?.Dispose();

            _whenStartRequestedChanged?.Dispose();
            _whenStartRequestedChanged = null;
            _whenFanStateChanged?.Dispose();
            _whenFanStateChanged = null;
            _whenActivationStateChanged?.Dispose();
            _whenActivationStateChanged = null;
            _whenKeyCodeObserved?.Dispose();
            _whenKeyCodeObserved = null;
            _whenMetricChanged?.Dispose();
            _whenMetricChanged = null;
            _whenPauseRemainingChanged?.Dispose();
            _whenPauseRemainingChanged = null;

            _whenIsReadyToDisconnectChanged?.Dispose();
            _whenIsReadyToDisconnectChanged = null;
            _whenIsClubUnitChanged?.Dispose();
            _whenIsClubUnitChanged = null;
        }

        /// <summary>
        /// Resets pause-override bookkeeping; extraTime seeds PauseOverrideTime and pausedTime is
        /// the base for the next delta. Example: Reinitialize(30, 10) then PausedTime 15 in
        /// override gives PauseOverrideTime 35.
        /// </summary>
        public void Reinitialize(int extraTime = 0, int pausedTime = 0)
        {
            if (isDisposed)
            {
                return;
            }

            isInPauseOverride = false;
            PauseOverrideTime = extraTime;
            emulatePausedTime = false;
            LastPausedTime = pausedTime;
        }
        
        /// <summary>
        /// Restarts the countdown at the full Bits.PauseTimeout. When emulating, LastPausedTime is
        /// zeroed because the timer passes seconds elapsed since PauseTimeUtc, which start at zero.
        /// </summary>
        public void StartPauseOverrideProcessing(bool emulatePausedTime = false)
        {
            if (isDisposed)
            {
                return;
            }

            pauseOverrideTimer?.Dispose();
            
            this.emulatePausedTime = emulatePausedTime;
            PauseTimeoutRemaining = Bits.PauseTimeout;

            if (emulatePausedTime)
            {
                LastPausedTime = 0;
            }

            PauseTimeUtc = DateTime.UtcNow;
            // The first tick comes after one second; ticks take the same lock as bit batches.
            pauseOverrideTimer = Observable.Interval(TimeSpan.FromSeconds(1), Scheduler.Default).Subscribe(x => { lock (syncRoot) ProcessPauseTimerUpdate(x); });
        }

        /// <summary>
        /// The tick count is ignored and elapsed time is taken from the wall clock, so late or
        /// skipped ticks do not drift. Example: PauseTimeout 300 and 12.7 s elapsed give
        /// pausedSeconds 12 and 288 remaining.
        /// </summary>
        private void ProcessPauseTimerUpdate(long timeUpdate)
        {
            if (isDisposed)
            {
                return;
            }

            var pausedSeconds = (int)(DateTime.UtcNow - PauseTimeUtc).TotalSeconds;

            PauseTimeoutRemaining = Bits.PauseTimeout - pausedSeconds;
            _whenPauseRemainingChanged?.OnNext(PauseTimeoutRemaining);

            // Without emulation, override time instead grows from PausedTime bit changes in
            // WhenBitChanged.
            if (emulatePausedTime && PauseOverrideEnabled)
            {
                UpdatePauseOverrideTime(pausedSeconds);
            }
        }

        /// <summary>
        /// Only the timer stops; PauseOverrideTime keeps its value and is still added to reported
        /// running time.
        /// </summary>
        public void StopPauseOverrideProcessing()
        {
            pauseOverrideTimer?.Dispose();
            pauseOverrideTimer = null;
        }

        /// <summary>
        /// Re-emits a fixed transition into the current mode, with a "from" state that is not
        /// latestState, only for Running or CoolDown; other modes emit nothing and latestState is
        /// not changed.
        /// </summary>
        public void RetriggerCurrentStateChange()
        {
            if (isDisposed)
            {
                return;
            }

            if (Bits.WorkoutMode == ConsoleState.Running)
            {
                _whenStateChanged?.OnNext(new StateChange(ConsoleState.WarmUp, ConsoleState.Running));
            }
            else if (Bits.WorkoutMode == ConsoleState.CoolDown)
            {
                _whenStateChanged?.OnNext(new StateChange(ConsoleState.Running, ConsoleState.CoolDown));
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Runs under syncRoot once per deduplicated batch; single-event fields are handled first,
        /// then metrics in batch order.
        /// </summary>
        private void WhenBitChanged(IList<BitField> changes)
        {
            if (isDisposed)
            {
                return;
            }

            // Uses the mode the console reports now, so a PausedTime change in the same batch as
            // the switch into Pause is treated as override time.
            isInPauseOverride = PauseOverrideEnabled && Bits.WorkoutMode == ConsoleState.Pause;
            if (changes.Contains(BitField.WorkoutMode))
            {
                // Published before latestState is updated so the event carries the prior mode; the
                // first change comes from the enum's default value.
                _whenStateChanged?.OnNext(new StateChange(latestState, Bits.WorkoutMode));
                Log.Trace(nameof(FitPro), $"Changed state from: {latestState} to: {Bits.WorkoutMode}");
                latestState = Bits.WorkoutMode;
            }

            // Only a request turning true is published; a change to false is neither published nor
            // logged.
            if (changes.Contains(BitField.StartRequested) && Bits.StartRequested)
            {
                _whenStartRequestedChanged?.OnNext(Bits.StartRequested);
                Log.Trace(nameof(FitPro), $"Start requested: {Bits.StartRequested}");
            }

            if (changes.Contains(BitField.RequireStartRequested))
            {
                Log.Trace(nameof(FitPro), $"RequireStartRequested: {Bits.RequireStartRequested}");
            }

            if (changes.Contains(BitField.FanState))
            {
                _whenFanStateChanged?.OnNext(new FanStateChange(latestFanState, Bits.FanState));
                Log.Trace(nameof(FitPro), $"Changed {nameof(BitField.FanState)} from: {latestFanState} to: {Bits.FanState}");
                latestFanState = Bits.FanState;
            }

            if (changes.Contains(BitField.ActivationLock))
            {
                _whenActivationStateChanged?.OnNext(new GenericStateChange<ActivationLockState>(latestActivationState, Bits.ActivationLock));
                Log.Trace(nameof(FitPro), $"Activation lock changed from {latestActivationState} to {Bits.ActivationLock}");
                latestActivationState = Bits.ActivationLock;
            }

            if (changes.Contains(BitField.KeyObject))
            {
                _whenKeyCodeObserved?.OnNext(Bits.KeyObject);
                Log.Trace(nameof(FitPro), $"KeyCode observed: {Bits.KeyObject}");
            }

            if (changes.Contains(BitField.IsReadyToDisconnect))
            {
                // Published only on club units, though the change is logged either way.
                if (Bits.IsClubUnit)
                {
                    _whenIsReadyToDisconnectChanged?.OnNext(Bits.IsReadyToDisconnect);
                }
                Log.Trace(nameof(FitPro), $"IsReadyToDisconnect changed to {Bits.IsReadyToDisconnect}");
            }

            if (changes.Contains(BitField.IsClubUnit))
            {
                _whenIsClubUnitChanged?.OnNext(Bits.IsClubUnit);
                Log.Trace(nameof(FitPro), $"IsClubUnit changed to {Bits.IsClubUnit}");
            }

            // Fields without a case here publish no metric.
            foreach (var bitChanged in changes)
            {
                switch (bitChanged)
                {
                    case BitField.Kph:
                        DoMetricChange(bitChanged, MetricChange.MetricType.Kph, Bits.Kph);
                        Log.Trace(nameof(FitPro), $"Changed KPH to: {Bits.Kph}");
                        break;

                    case BitField.ActualKph:
                        DoMetricChange(bitChanged, MetricChange.MetricType.ActualKph, Bits.ActualKph);
                        Log.Trace(nameof(FitPro), $"Changed Actual KPH to: {Bits.ActualKph}");
                        break;

                    case BitField.Grade:
                        DoMetricChange(bitChanged, MetricChange.MetricType.Grade, Bits.Grade);
                        Log.Trace(nameof(FitPro), $"Changed Grade to: {Bits.Grade}");
                        break;

                    case BitField.AverageGrade:
                        DoMetricChange(bitChanged, MetricChange.MetricType.AvgGrade, Bits.AverageGrade);
                        break;
                    
                    case BitField.LapTime:
                        DoMetricChange(bitChanged, MetricChange.MetricType.LapTimeSeconds, Bits.LapTime);
                        break;

                    case BitField.Resistance:
                        DoMetricChange(bitChanged, MetricChange.MetricType.Resistance, Bits.Resistance);
                        Log.Trace(nameof(FitPro), $"Changed Resistance to: {Bits.Resistance}");
                        break;

                    case BitField.Gear:
                        DoMetricChange(bitChanged, MetricChange.MetricType.Gear, Bits.Gear.CurrentGear);
                        Log.Trace(nameof(FitPro), $"Changed CurrentGear to: {Bits.Gear.CurrentGear}");
                        Log.Trace(nameof(FitPro), $"Changed MaxGear to: {Bits.Gear.MaxGear}");
                        Log.Trace(nameof(FitPro), $"Changed GearOption to: {Bits.Gear.GearOption}");
                        break;

                    case BitField.Rpm:
                        DoMetricChange(bitChanged, MetricChange.MetricType.Rpm, Bits.Rpm);
                        break;

                    case BitField.VerticalMeterGain:
                        DoMetricChange(bitChanged, MetricChange.MetricType.VerticalMetersGain, Bits.VerticalMeterGain);
                        break;

                    case BitField.VerticalMeterNet:
                        DoMetricChange(bitChanged, MetricChange.MetricType.VerticalMetersNet, Bits.VerticalMeterNet);
                        break;

                    case BitField.Pulse:
                        // A missing pulse object is reported as 0.
                        DoMetricChange(bitChanged, MetricChange.MetricType.CurrentPulse, Bits.Pulse?.UserPulse ?? 0);
                        break;

                    case BitField.MaxPulse:
                        DoMetricChange(bitChanged, MetricChange.MetricType.MaxPulse, Bits.MaxPulse);
                        break;

                    case BitField.Volume:
                        DoMetricChange(bitChanged, MetricChange.MetricType.Volume, Bits.Volume);
                        Log.Trace(nameof(FitPro), $"Changed Volume to: {Bits.Volume}");
                        break;

                    case BitField.Watts:
                        DoMetricChange(bitChanged, MetricChange.MetricType.Watts, Bits.Watts);
                        break;

                    case BitField.AverageWatts:
                        DoMetricChange(bitChanged, MetricChange.MetricType.AvgWatts, Bits.AverageWatts);
                        break;

                    case BitField.Strokes:
                        DoMetricChange(bitChanged, MetricChange.MetricType.Strokes, Bits.Strokes);
                        break;

                    case BitField.StrokesPerMin:
                        // Stroke rate, calories and distance are held back while paused so the
                        // paused console's readings are not published.
                        if (!SuppressMetricPaused)
                        {
                            DoMetricChange(bitChanged, MetricChange.MetricType.StrokesPerMin, Bits.StrokesPerMin);
                        }

                        break;

                    case BitField.FiveHundredSplit:
                        DoMetricChange(bitChanged, MetricChange.MetricType.FiveHundredSplit, Bits.FiveHundredSplit);
                        // The split in seconds is also sent in minutes: 150 becomes 2.5.
                        DoMetricChange(bitChanged, MetricChange.MetricType.FiveHundredSplitDecimal, Bits.FiveHundredSplit / 60d);
                        break;

                    case BitField.AvgFiveHundredSplit:
                        DoMetricChange(bitChanged, MetricChange.MetricType.AvgFiveHundredSplit, Bits.AvgFiveHundredSplit);
                        break;

                    case BitField.CurrentCalories:
                        if (!SuppressMetricPaused)
                        {
                            DoMetricChange(bitChanged, MetricChange.MetricType.Calories, Bits.CurrentCalories);
                        }

                        break;

                    case BitField.CurrentDistance:
                        if (!SuppressMetricPaused)
                        {
                            DoMetricChange(bitChanged, MetricChange.MetricType.DistanceMeters, Bits.CurrentDistance);
                        }

                        break;
                    
                    case BitField.RunningTime:
                        // Outside warm-up and cool-down the console's RunningTime drives
                        // TimeSeconds, plus override time: RunningTime 600 and PauseOverrideTime
                        // 45 report 645. The total is written back to Bits.ReportedCurrentTime.
                        if (latestState != ConsoleState.WarmUp && latestState != ConsoleState.CoolDown)
                        {
                            var runningTime = Bits.RunningTime + PauseOverrideTime;
                            Log.Trace("Workout", $"Set current time (r) to {runningTime} from RunningTime {Bits.RunningTime} and PauseOverrideTime {PauseOverrideTime}");
                            Bits.ReportedCurrentTime = runningTime;
                            DoMetricChange(BitField.CurrentTime, MetricChange.MetricType.TimeSeconds, runningTime);
                        }

                        break;

                    case BitField.PausedTime:
                        // In pause override, paused seconds count as extra running time instead of
                        // being reported as paused.
                        if (isInPauseOverride)
                        {
                            UpdatePauseOverrideTime(Bits.PausedTime);
                        }
                        else
                        {
                            // Seconds already credited as override time are taken off the paused
                            // total: PausedTime 100 with PauseOverrideTime 40 reports 60.
                            var overriddenPaused = Bits.PausedTime - PauseOverrideTime;
                            LastPausedTime = Bits.PausedTime;
                            DoMetricChange(bitChanged, MetricChange.MetricType.PausedSeconds, overriddenPaused);
                        }
                        
                        break;

                    case BitField.CurrentTime:
                        // In warm-up and cool-down the console clock is reported as is, with no
                        // override time added.
                        if (latestState == ConsoleState.WarmUp || latestState == ConsoleState.CoolDown)
                        {
                            Bits.ReportedCurrentTime = Bits.CurrentTime;
                            DoMetricChange(bitChanged, MetricChange.MetricType.TimeSeconds, Bits.CurrentTime);
                            Log.Trace(nameof(FitPro), $"Changed CurrentTime to: {Bits.CurrentTime}");
                        }

                        break;
                }
            }
        }

        /// <summary>
        /// Adds the change since the last reading to PauseOverrideTime: LastPausedTime 20 and
        /// pausedTime 23 add 3. A smaller reading gives a negative delta and lowers the total.
        /// </summary>
        private void UpdatePauseOverrideTime(int pausedTime)
        {
            if (isDisposed)
            {
                return;
            }

            var seconds = pausedTime - LastPausedTime;

            LastPausedTime = pausedTime;
            PauseOverrideTime += seconds;

            var runningTime = PauseOverrideTime + Bits.RunningTime;
            Bits.ReportedCurrentTime = runningTime;
            DoMetricChange(BitField.CurrentTime, MetricChange.MetricType.TimeSeconds, runningTime);
        }

        /// <summary>
        /// The previous value is read before any processing. Each matching substitute publishes its
        /// own metric by recursing with the raw value, even if this change is later filtered out.
        /// Decorators then transform the value in turn, and any filter returning true drops the
        /// change, leaving the stored value as it was.
        /// </summary>
        private void DoMetricChange(BitField bit, MetricChange.MetricType metricType, double newValue)
        {
            var previousValue = GetDoubleForBit(bit);

            // A substitute reports its own metric from this change (e.g. calories from the clock).
            foreach (var substitute in Substitutes.ToList())
            {
                if (substitute.CanSubstitute(bit, newValue, Bits))
                {
                    DoMetricChange(substitute.GetSubstituteBitField(), substitute.GetSubstituteMetricType(), substitute.Substitute(bit, newValue, Bits));
                }
            }

            foreach (var decorator in Decorators)
            {
                if (decorator.CanDecorate(bit, newValue, Bits))
                {
                    newValue = decorator.DecorateChange(bit, newValue, Bits);
                }
            }
            
            foreach (var filter in Filters)
            {
                if (filter?.ShouldDiscard(bit, newValue, Bits) == true)
                {
                    return;
                }
            }

            recentValues[bit] = newValue;
            _whenMetricChanged?.OnNext(new MetricChange(metricType, previousValue, newValue));
        }

        /// <summary>
        /// A field seen for the first time is stored as 0.0, so its first change reports a previous
        /// value of 0.
        /// </summary>
        private double GetDoubleForBit(BitField bit)
        {
            if (!recentValues.ContainsKey(bit))
            {
                recentValues[bit] = 0.0;
            }

            return recentValues[bit];
        }

        #endregion
    }
}
