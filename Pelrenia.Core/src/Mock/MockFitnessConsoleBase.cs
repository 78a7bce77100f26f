/*
 * Simulates a fitness console with no hardware: all values live in one ConsoleBasicInfo, writes
 * are checked against WritableTypes, and a timer advances the workout while the console is in a
 * workout state. The WorkoutMode changes drive the timer: Running, WarmUp and CoolDown start it,
 * Results and Idle stop it, and Pause keeps it running so it can count down to a timeout. Each
 * tick updates clocks, random values and calories when running, then distance, climb, pulse, grade
 * averages and laps. The aerobic subclass first derives cadence, watts and speed, then defers to
 * the base. The constructor calls abstract default methods before subclass constructors run.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using fenreVio.Logger;
using fenreVio.Mathematics;
using MvvmCross.Platform;
using Pelrenia.Core.Console;
using Pelrenia.Core.DataObjects;
using Pelrenia.Core.Facades;

namespace Pelrenia.Core.Mock
{
    /// <summary>
    /// A console with no hardware: it holds its values in memory, takes writes to its writable
    /// values, and while a workout runs moves its values once a tick as a machine would.
    /// </summary>
    public abstract class MockFitnessConsoleBase : IFitnessConsole
    {
        /// <summary>
        /// One lap per 400 m of CurrentDistance; UpdateInfo adds a lap-time sample each time
        /// distance passes the next multiple.
        /// </summary>
        protected const int MetersPerLap = 400;
        private const string Tag = "MockConsole";

        /// <summary>
        /// One shared generator for grade, speed, resistance, pulse and cadence draws.
        /// </summary>
        protected readonly Random random = new Random();
        protected readonly Average AvgGrade = new Average();
        protected readonly Average AvgPulse = new Average();
        /// <summary>
        /// Holds completed laps only, so its average times its sample count is the clock time at
        /// which the last lap ended.
        /// </summary>
        protected readonly Average AvgLapTime = new Average();
        protected readonly MockFitnessConsoleOptions options;

        /// <summary>
        /// The single store behind every value: Reset, ticks and writes all go through it, and
        /// WhenValueChanged is its change stream.
        /// </summary>
        private readonly ConsoleBasicInfo basicInfo = new ConsoleBasicInfo();
        private readonly Subject<IConsoleInfo> whenConsoleInitialized = new Subject<IConsoleInfo>();
        private readonly IDisposable stateSub;
        /// <summary>
        /// Null when no timer runs. StartTick uses null to avoid stacking a second timer when the
        /// console moves between workout states.
        /// </summary>
        private IDisposable secondTick;
        /// <summary>
        /// Lets Resume return to WarmUp or CoolDown instead of always Running; it is cleared after
        /// each Resume.
        /// </summary>
        protected ConsoleState? lastStateBeforePause;
        /// <summary>
        /// Counted down once per tick, so it means seconds only when the tick span is one second.
        /// </summary>
        protected int remainingPauseTimeoutSeconds;
        /// <summary>
        /// Unrounded metres travelled. It is kept apart because CurrentDistance is stored floored,
        /// and summing floored values would drop fractions each tick.
        /// </summary>
        protected double totalDistance;

        public IConsoleInfo ConsoleInfo { get; }
        public IConsoleBasicInfo LatestBasicInfo => basicInfo;
        public bool IsInitialized { get; private set; }
        public IObservable<IConsoleInfo> WhenConsoleInitialized => whenConsoleInitialized;
        public IObservable<AnyFitnessValueChange> WhenValueChanged => basicInfo.WhenValueChanged;
        public IList<FitnessValue> ReadableTypes { get; protected set; } = new List<FitnessValue>();
        public IList<FitnessValue> WritableTypes { get; protected set; } = new List<FitnessValue>();
        public string BrainboardSerialNumber { get; }

        /// <summary>
        /// Resolved from the MvvmCross container on every read, not cached.
        /// </summary>
        protected IReadWriteFacadeFactoryDependencies facadeFactoryDependencies => Mvx.Resolve<IReadWriteFacadeFactoryDependencies>();

        protected MockFitnessConsoleBase(MockFitnessConsoleOptions options)
        {
            this.options = options;
            // This is a virtual call from the constructor, so subclass overrides run before their
            // own constructor bodies and must not depend on state those bodies set, such as
            // ReadableTypes.
            ConsoleInfo = GetDefaultDeviceInfo();
            BrainboardSerialNumber = GetDefaultSerialNumber();
            // Fills the store with the subclass defaults and zeroed counters before anything can
            // subscribe or read.
            Reset();

            // Reaching Results or Idle ends the workout; a workout state starts the tick.
            stateSub = WhenValueChanged
                .Where(x => x.Type == FitnessValue.WorkoutMode && x.Current is ConsoleState)
                .Subscribe(x => OnStateChanged((ConsoleState) x.Current));

            // Initialization is raised after the constructor returns, so subscribers can attach.
            Observable.Timer(TimeSpan.FromMilliseconds(1)).Subscribe(_ =>
            {
                // IsInitialized is set before OnNext, so a subscriber that checks it inside the
                // callback already sees true.
                IsInitialized = true;
                whenConsoleInitialized.OnNext(ConsoleInfo);
            });
        }

        protected abstract IConsoleInfo GetDefaultDeviceInfo();
        protected abstract string GetDefaultSerialNumber();
        protected abstract List<(FitnessValue, object)> GetDefaultFitnessValues();

        /// <summary>
        /// Puts every value back to the console's defaults and zeroes the workout counters.
        /// </summary>
        protected void Reset()
        {
            // Zeroed here because the defaults list does not cover the running totals; without
            // this a second Reset would continue the old distance.
            totalDistance = 0;
            foreach (var (type, value) in GetDefaultFitnessValues())
                basicInfo.SetValue(type, value);

            basicInfo.SetValue(FitnessValue.Kph, 0d);
            basicInfo.SetValue(FitnessValue.ActualKph, 0d);
            basicInfo.SetValue(FitnessValue.CurrentTime, 0);
            basicInfo.SetValue(FitnessValue.RunningTime, 0);
            basicInfo.SetValue(FitnessValue.LapTime, 0);
            basicInfo.SetValue(FitnessValue.CurrentDistance, 0d);
            basicInfo.SetValue(FitnessValue.CurrentCalories, 0d);
            // Virtual, so subclasses reset their own averages too; the aerobic base does this and
            // then calls back here.
            ResetAverages();
        }

        protected virtual void ResetAverages()
        {
            AvgPulse.Reset();
            AvgGrade.Reset();
            AvgLapTime.Reset();
        }

        /// <summary>
        /// Runs for each WorkoutMode change whose value is a ConsoleState, including changes made
        /// by the tick itself.
        /// </summary>
        private void OnStateChanged(ConsoleState state)
        {
            switch (state)
            {
                case ConsoleState.Running:
                case ConsoleState.WarmUp:
                case ConsoleState.CoolDown:
                    StartTick();
                    break;
                case ConsoleState.Pause:
                    // A PauseTimeout of 600 gives 600 ticks of grace. If no int is stored it
                    // becomes 0, so the first paused tick drops it to -1 and ends the workout.
                    remainingPauseTimeoutSeconds = basicInfo.GetValue(FitnessValue.PauseTimeout) is int t ? t : 0;
                    break;
                case ConsoleState.Results:
                case ConsoleState.Idle:
                    StopTick();
                    break;
            }
        }

        private void StartTick()
        {
            if (secondTick != null) return;
            secondTick = Observable.Interval(options.TickTimeSpan).Subscribe(_ => WorkoutTick());
        }

        private void StopTick()
        {
            // Safe to call when no timer runs; it is also reached from Dispose.
            secondTick?.Dispose();
            secondTick = null;
        }

        protected virtual void WorkoutTick()
        {
            // Recorded on every tick, paused or not, before the state is checked.
            options.RecordTick();
            switch (LatestBasicInfo.CurrentState)
            {
                case ConsoleState.Pause:
                    // Example: with 2 left, the next tick leaves 1 and the one after leaves 0,
                    // which ends the workout.
                    remainingPauseTimeoutSeconds -= 1;
                    if (remainingPauseTimeoutSeconds <= 0)
                    {
                        Log.Trace(Tag, "Pause timeout reached. Stopping workout.");
                        // This write goes through stateSub to OnStateChanged, which stops the
                        // timer, so no further ticks follow.
                        basicInfo.SetValue(FitnessValue.WorkoutMode, ConsoleState.Results);
                    }
                    return;
                case ConsoleState.Running:
                    // Running values update first so that UpdateInfo's distance and climb use this
                    // tick's speed and grade.
                    UpdateRunningValues();
                    UpdateInfo(true);
                    break;
                case ConsoleState.WarmUp:
                case ConsoleState.CoolDown:
                    // Warm-up and cool-down move distance and climb but not the clocks or
                    // calories, and add no average samples.
                    UpdateInfo(false);
                    break;
            }
        }

        /// <summary>
        /// One running second: the clocks and calories move on, and the values the options make
        /// random change now and then.
        /// </summary>
        protected virtual void UpdateRunningValues()
        {
            // Both clocks and calories grow only in Running ticks, so pauses and warm-up add
            // nothing to them.
            basicInfo.SetValue(FitnessValue.CurrentTime, LatestBasicInfo.TimeSeconds + 1);
            basicInfo.SetValue(FitnessValue.RunningTime, LatestBasicInfo.RunningTime + 1);
            basicInfo.SetValue(FitnessValue.CurrentCalories, LatestBasicInfo.Calories + DeltaCalories());

            if (ConsoleInfo.CanSetIncline && options.ShouldChangeIncline)
            {
                // The new grade stays within 3 of the current one and inside the console's incline
                // limits. Next's upper bound is exclusive, and Math.Max stops it throwing when max
                // falls below min. Example: grade 5 with limits 0 to 10 gives Next(2, 8), so 2 to
                // 7.
                var min = (int) Math.Max(ConsoleInfo.MinIncline, LatestBasicInfo.Grade - 3);
                var max = (int) Math.Min(ConsoleInfo.MaxIncline, LatestBasicInfo.Grade + 3);
                basicInfo.SetValue(FitnessValue.Grade, (double) random.Next(min, Math.Max(min, max)));
            }

            if (ConsoleInfo.CanSetKph && options.ShouldChangeSpeed)
            {
                // Speed never drops below 1 here. SetSpeed moves the set speed and the actual
                // speed together.
                var min = (int) Math.Max(1, LatestBasicInfo.Kph - 3);
                var max = (int) Math.Min(ConsoleInfo.MaxKph, LatestBasicInfo.Kph + 3);
                SetSpeed(random.Next(min, Math.Max(min, max)));
            }

            if (ConsoleInfo.CanSetResistance && options.ShouldChangeResistance)
            {
                var min = (int) Math.Max(1, LatestBasicInfo.Resistance - 3);
                var max = (int) Math.Min(ConsoleInfo.MaxResistanceLevel, LatestBasicInfo.Resistance + 3);
                basicInfo.SetValue(FitnessValue.Resistance, (double) random.Next(min, Math.Max(min, max)));
            }

            if (options.RandomPulse)
            {
                // Next(80, 150) yields 80 to 149; the other Pulse arguments are fixed at 0.
                basicInfo.SetValue(FitnessValue.Pulse, new Pulse(random.Next(80, 150), 0, 0, Pulse.Source.Bluetooth));
            }
        }

        /// <summary>
        /// Calories burnt in one tick.
        /// </summary>
        protected virtual double DeltaCalories() => 0.1;

        protected virtual void UpdateInfo(bool saveAvgs)
        {
            // A missing pulse counts as 0 and skips both the average and MaxPulse. MaxPulse still
            // rises in warm-up and cool-down because only the average is gated by saveAvgs.
            var pulse = LatestBasicInfo.CurrentPulse?.UserPulse ?? 0;
            if (pulse > 0)
            {
                if (saveAvgs) AvgPulse.AddSample(pulse);
                basicInfo.SetValue(FitnessValue.MaxPulse, Math.Max(pulse, LatestBasicInfo.MaxPulse));
            }

            if (saveAvgs) AvgGrade.AddSample(LatestBasicInfo.Grade);
            // Written on every tick, so warm-up and cool-down republish the running average
            // without adding to it.
            basicInfo.SetValue(FitnessValue.AverageGrade, AvgGrade.CurrentAverage);

            // One tick is taken as one second of travel.
            var mps = LatestBasicInfo.Kph / 3.6;
            totalDistance += mps;
            basicInfo.SetValue(FitnessValue.CurrentDistance, Math.Floor(totalDistance));

            // Example: 3.333 m at grade 6 climbs 0.2 m. Net can fall with negative grade, but gain
            // only grows when the climb is positive.
            var climb = mps * LatestBasicInfo.Grade / 100.0;
            if (ConsoleInfo.SupportsVerticalNet || ReadableTypes.Contains(FitnessValue.VerticalMeterNet))
                basicInfo.SetValue(FitnessValue.VerticalMeterNet, LatestBasicInfo.VerticalMetersNet + climb);
            if (climb > 0 && (ConsoleInfo.SupportsVerticalGain || ReadableTypes.Contains(FitnessValue.VerticalMeterGain)))
                basicInfo.SetValue(FitnessValue.VerticalMeterGain, LatestBasicInfo.VerticalMetersGain + climb);

            // Time since the last completed lap. Example: one 120 s lap recorded and clock at 150
            // gives a lap time of 30.
            var lap = LatestBasicInfo.TimeSeconds - AvgLapTime.CurrentAverage * AvgLapTime.NumberOfSamplings;
            basicInfo.SetValue(FitnessValue.LapTime, (int) lap);
            // DistanceMeters already includes this tick's distance. At 401 m with no samples,
            // floor(401/400) = 1 > 0 adds one lap, and no more are added until 801 m.
            if (saveAvgs && LatestBasicInfo.DistanceMeters > MetersPerLap &&
                AvgLapTime.NumberOfSamplings < Math.Floor(LatestBasicInfo.DistanceMeters / MetersPerLap))
            {
                AvgLapTime.AddSample(lap);
            }
        }

        private void SetSpeed(double kph)
        {
            basicInfo.SetValue(FitnessValue.Kph, kph);
            basicInfo.SetValue(FitnessValue.ActualKph, kph);
        }

        /// <summary>
        /// Returns an already completed task; nothing is awaited.
        /// </summary>
        public Task<object> GetValueAsync(FitnessValue type) => Task.FromResult(LatestBasicInfo.GetValue(type));

        public object GetMostRecentValue(FitnessValue type) => LatestBasicInfo.GetValue(type);

        /// <summary>
        /// Takes writes to the writable values only; a speed also sets the actual speed, as the
        /// mock belt follows at once.
        /// </summary>
        public virtual Task<bool> SetValueAsync(FitnessValue type, object value)
        {
            // Rejected writes leave the stored value unchanged.
            if (!WritableTypes.Contains(type))
                return Task.FromResult(false);

            switch (type)
            {
                case FitnessValue.Kph:
                    SetSpeed(Convert.ToDouble(value));
                    break;
                case FitnessValue.WorkoutMode when value is ConsoleState state && state == ConsoleState.Pause:
                    lastStateBeforePause = LatestBasicInfo.CurrentState;
                    basicInfo.SetValue(type, value);
                    break;
                case FitnessValue.WorkoutMode when value is ConsoleState state && state == ConsoleState.Resume:
                    // A Resume with no prior Pause resumes to Running. Resume itself is never
                    // stored as the state.
                    basicInfo.SetValue(type, lastStateBeforePause ?? ConsoleState.Running);
                    lastStateBeforePause = null;
                    break;
                default:
                    basicInfo.SetValue(type, value);
                    break;
            }

            return Task.FromResult(true);
        }

        /// <summary>
        /// The task is dropped, so a rejected write gives this caller no sign.
        /// </summary>
        public void SetValue(FitnessValue type, object value) => SetValueAsync(type, value);

        public virtual void SetTargetWatts(int target) => basicInfo.SetValue(FitnessValue.WattGoal, target);

        public virtual void ToggleConstantWattsMode(bool enabled) => basicInfo.SetValue(FitnessValue.IsConstantWattsMode, enabled);

        public virtual void Dispose()
        {
            // Ends the state subscription before stopping the timer, so a state change during
            // disposal cannot restart it.
            stateSub?.Dispose();
            StopTick();
        }
    }

    /// <summary>
    /// A mock machine the user drives: cadence and watts come from the user's effort.
    /// </summary>
    public abstract class MockAerobicFitnessConsoleBase : MockFitnessConsoleBase
    {
        /// <summary>
        /// Sampled on every running tick. AverageWatts is published from AvgWatts; AvgRpms is only
        /// fed and reset.
        /// </summary>
        protected readonly Average AvgWatts = new Average();
        protected readonly Average AvgRpms = new Average();

        /// <summary>
        /// When set, it fixes the cadence used on each running tick; when null, a cadence is drawn
        /// instead.
        /// </summary>
        public int? Rpm { get; set; }

        protected MockAerobicFitnessConsoleBase(MockFitnessConsoleOptions options) : base(options)
        {
        }

        protected override void UpdateRunningValues()
        {
            // Without a fixed Rpm: 40 to 89 when speed changes are enabled, otherwise a steady 50.
            var rpm = Rpm ?? (options.ShouldChangeSpeed ? random.Next(40, 90) : 50);
            LatestBasicInfo.SetValue(FitnessValue.Rpm, rpm);
            AvgRpms.AddSample(rpm);

            // GetMockWatts reads Rpm back from the store, so the cadence must be written first.
            var watts = GetMockWatts();
            LatestBasicInfo.SetValue(FitnessValue.Watts, watts);
            AvgWatts.AddSample(watts);
            LatestBasicInfo.SetValue(FitnessValue.AverageWatts, (int) AvgWatts.CurrentAverage);

            // The wheel speed follows cadence and load.
            var load = ConsoleInfo.CanSetGear ? LatestBasicInfo.Gear?.CurrentGear ?? 1 : Math.Max(1, LatestBasicInfo.Resistance);
            // Example: 50 rpm at resistance 10 gives 30 kph. The cap is the stored MaxKph, or 1
            // when that is 0, which then holds the speed at 1.
            var kph = Math.Min(rpm * load * 0.06, Math.Max(LatestBasicInfo.MaxKph, 1));
            LatestBasicInfo.SetValue(FitnessValue.Kph, kph);
            LatestBasicInfo.SetValue(FitnessValue.ActualKph, kph);

            // Runs after speed is set. A base speed draw overwrites this speed only when CanSetKph
            // is true. A new resistance drawn there first affects speed and watts on the next
            // tick.
            base.UpdateRunningValues();
        }

        /// <summary>
        /// Watts for the current cadence and load.
        /// </summary>
        protected virtual int GetMockWatts()
        {
            // Uses the gear whenever one is present, without checking CanSetGear. Example: 60 rpm
            // at resistance 8 gives 480 W.
            var load = LatestBasicInfo.Gear?.CurrentGear ?? Math.Max(1, LatestBasicInfo.Resistance);
            return (int) Math.Round(LatestBasicInfo.Rpm * load);
        }

        /// <summary>
        /// Called by the base after this tick's watts are stored, so calories follow current
        /// effort; a stored weight of 0 or less falls back to 70.
        /// </summary>
        protected override double DeltaCalories() => Util.Calories.CalorieFormulas.Bike(LatestBasicInfo.Weight > 0 ? LatestBasicInfo.Weight : 70, 1, LatestBasicInfo.Watts);

        protected override void ResetAverages()
        {
            AvgWatts.Reset();
            AvgRpms.Reset();
            base.ResetAverages();
        }
    }
}
