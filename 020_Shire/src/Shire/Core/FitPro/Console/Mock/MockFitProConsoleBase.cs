/*
 * Simulates a FitPro fitness console in memory, with no hardware, by keeping its state in a
 * BitFieldValues object and changing it on a timer. Derived classes supply the default device
 * identity and starting bit values. Reset clones those defaults for each session, and any move to
 * Results or Idle triggers Reset again. The Start, Pause, Resume and Stop calls change the workout
 * mode through SetValues, which marshals every write to the main thread. While a workout is
 * active, a repeating tick counts time up or down, updates distance, grade, pulse and lap data,
 * and moves the console on to the next state when a timeout or goal is reached.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using fenreVio.Logger;
using fenreVio.Mathematics;
using Polly;
using Shire.Core.Ble.FitPro;
using Shire.Core.FitPro.Console;
using Shire.Core.FitPro.DataObjects;
using Shire.Core.FitPro.Equipment;
using Shire.Core.FitPro.Equipment.Bits;
using Shire.Core.FitPro.Equipment.DataObjects;
using Shire.Core.Util.Units;
using MvvmCross.Platform;
using MvvmCross.Platform.Core;
using Pelrenia.Core.Console;
using Pelrenia.Core.DataObjects;
using Pelrenia.FitPro1.Bits;
using Pelrenia.FitPro1.DataObjects;
using UnitConversion;
using Pelrenia.Core;
using SpeedUnit = UnitConversion.SpeedUnit;

namespace Shire.Core.FitPro.Console.Mock
{
    /// <summary>
    /// Base for mock consoles: implements ConsoleBase by writing to a local bit store instead of
    /// talking to equipment, and treats each tick of the timer as one simulated second.
    /// </summary>
    public abstract class MockFitProConsoleBase : ConsoleBase
    {
        /// <summary>
        /// Lap length in meters that UpdateLap uses to work out how many laps have been finished.
        /// </summary>
        protected const int MetersPerLap = 400;

        protected readonly Random random = new Random();
        /// <summary>
        /// Running averages for this session. Reset clears them, AvgGrade also takes a sample on
        /// every incline change, and AvgLapTime holds one sample per finished lap.
        /// </summary>
        protected readonly Average AvgGrade = new Average();
        protected readonly Average AvgPulse = new Average();
        protected readonly Average AvgLapTime = new Average();

        /// <summary>
        /// Template console holding the default identity and bits. Reset copies from it and never
        /// changes its BitFieldValues directly.
        /// </summary>
        protected MockEquipmentConsole defaultEquipmentConsole;
        protected readonly MockFitProConsoleOptions options;

        protected IDisposable resultsToIdle;
        protected IDisposable secondTick;
        /// <summary>
        /// Mode that was current when PauseWorkout was last called; ResumeWorkout goes back to it,
        /// or to Running if it is null.
        /// </summary>
        protected ConsoleState? lastStateBeforePause;
        protected BitFieldValues bits;
        /// <summary>
        /// Pause timeout left, lowered by one on each tick while paused; at zero the workout is
        /// stopped.
        /// </summary>
        protected int remainingPauseTimeoutSeconds;

        protected DeviceInfo deviceInfo;
        protected SystemDeviceInfo sysInfo;
        protected VersionInfo versionInfo;
        protected string serialNumber;
        /// <summary>
        /// Meters covered in the current phase, kept as a double so the fractional meters from each
        /// tick add up before SetDistanceMeters truncates them.
        /// </summary>
        protected double totalDistance;

        /// <summary>
        /// Only these modes can be paused; PauseWorkout ignores the request in any other mode.
        /// </summary>
        private readonly List<ConsoleState> acceptablePauseStates = new List<ConsoleState>()
        {
            ConsoleState.WarmUp,
            ConsoleState.Running,
            ConsoleState.CoolDown
        };

        /// <summary>
        /// With no console passed in, the template is built from the abstract GetDefault* methods.
        /// Those run during this base constructor, before any derived constructor body, so their
        /// overrides must not depend on fields a derived constructor sets.
        /// </summary>
        protected MockFitProConsoleBase(MockFitProConsoleOptions options, MockEquipmentConsole console = null)
        {
            this.options = options;
            if (console == null)
            {
                this.SetupDefaultConsole();
            }
            else
            {
                this.defaultEquipmentConsole = console;
            }

            this.Initialize();
        }

        /// <summary>
        /// Builds the template from the derived class's defaults and copies its identity into the
        /// deviceInfo, sysInfo, versionInfo and serialNumber fields.
        /// </summary>
        private void SetupDefaultConsole()
        {
            this.defaultEquipmentConsole = new MockEquipmentConsole() {
                PrimaryDevice = this.GetDefaultDeviceInfo(),
                SystemDeviceInfo = this.GetDefaultSystemDeviceInfo(),
                VersionInfo = this.GetDefaultVersionInfo(),
                BrainboardSerialNumber = this.GetDefaultSerialNumber(),
                BitFieldValues = this.GetDefaultBitFieldValues()
            };

            this.deviceInfo = this.defaultEquipmentConsole.PrimaryDevice;
            this.sysInfo = this.defaultEquipmentConsole.SystemDeviceInfo;
            this.versionInfo = this.defaultEquipmentConsole.VersionInfo;
            this.serialNumber = this.defaultEquipmentConsole.BrainboardSerialNumber;

        }

        /// <summary>
        /// Attaches a mock connection, builds the first session state, and arranges for the state
        /// to be rebuilt whenever the console reaches Results or Idle.
        /// </summary>
        protected void Initialize()
        {
            this.Connection = new MockFitProConnection();
            this.Reset();

            this.resultsToIdle = this.WhenStateChanged.Where(
                x => x.Current == ConsoleState.Results ||
                     x.Current == ConsoleState.Idle).Subscribe(x => this.Reset());

            // Reports initialization through a one-shot timer about 1 ms later instead of at once,
            // so the constructor has returned before subscribers receive ConsoleInfo.
            Observable
                .Interval(TimeSpan.FromMilliseconds(1))
                .Take(1)
                .Subscribe(x =>
                {
                    this.IsInitialized = true;
                    whenConsoleInitialized.OnNext(this.ConsoleInfo);
                });

            // Auto-start makes the console look as if a user is pedalling and pressed start: it
            // writes 12 to Rpm and sets StartRequested once, after the delay.
            if (this.AutoStartAfterSeconds > 0)
            {
                Observable.Interval(TimeSpan.FromSeconds(this.AutoStartAfterSeconds))
                          .Take(1)
                          .Subscribe(x =>
                          {
                              this.bits.SetValue(BitField.Rpm, 12);
                              this.bits.SetValue(BitField.StartRequested, true);
                          });
            }
        }

        /// <summary>
        /// Seconds before the simulated start request is sent. The default of -1, like any value of
        /// zero or less, turns auto-start off.
        /// </summary>
        protected virtual int AutoStartAfterSeconds
        {
            get
            {
                return -1;
            }
        }

        /// <summary>
        /// Stops the DMK toggle, the reset-on-results subscription and the tick, then asks for the
        /// Results state.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            this.dmkToggleSub?.Dispose();
            this.resultsToIdle?.Dispose();
            this.secondTick?.Dispose();
            this.StopWorkout();
        }

        /// <summary>
        /// Begins a clean session. The default bits are deep-cloned so that changes during a
        /// workout never reach the template. The same bits object is shared by EquipmentConsole and
        /// ChangeManager, so writes made through this.bits show up in both. The tick is stopped and
        /// the averages are cleared.
        /// </summary>
        protected void Reset()
        {
            this.totalDistance = 0;
            this.bits = this.defaultEquipmentConsole.BitFieldValues.DeepClone() as BitFieldValues;
            this.EquipmentConsole = new MockEquipmentConsole()
            {
                PrimaryDevice = this.defaultEquipmentConsole.PrimaryDevice,
                SystemDeviceInfo = this.defaultEquipmentConsole.SystemDeviceInfo,
                VersionInfo = this.defaultEquipmentConsole.VersionInfo,
                BrainboardSerialNumber = this.defaultEquipmentConsole.BrainboardSerialNumber,
                BitFieldValues = this.bits
            };

            this.ChangeManager.Bits = this.EquipmentConsole.BitFieldValues;
            this.LatestBasicInfo = new ConsoleBasicInfo(this.EquipmentConsole, false);

            this.ConsoleInfo = new ConsoleInfo(this.EquipmentConsole);
            this.secondTick?.Dispose();
            this.secondTick = null;

            this.ResetAverages();
        }

        protected virtual void ResetAverages()
        {
            this.AvgPulse.Reset();
            this.AvgGrade.Reset();
            this.AvgLapTime.Reset();
        }

        /// <summary>
        /// The tick starts only once the WarmUp state is actually seen, because SetValues applies
        /// the state through the main-thread dispatcher. The subscription removes itself the first
        /// time it fires. CurrentTime is loaded with the warm-up timeout so the tick can count it
        /// down to zero.
        /// </summary>
        public override void StartWarmUp(double startKph, double startIncline, double startResistance, int startGear)
        {
            warmupStartedSub = this.WhenStateChanged.Subscribe(change =>
            {
                if (change.Current == ConsoleState.WarmUp)
                {
                    warmupStartedSub?.Dispose();
                    warmupStartedSub = null;
                    this.StartTick();
                }
            });

            this.SetInitialValues(startKph, startIncline, startResistance, startGear, ConsoleState.WarmUp);
            this.SetDistanceMeters(0);
            this.bits.SetValue(BitField.CurrentTime, this.ConsoleInfo.WarmUpTimeoutSeconds);
        }

        /// <summary>
        /// The workout clock counts up from 0. Distance is cleared, and StartTick does nothing if
        /// the warm-up tick is still running.
        /// </summary>
        public override void StartWorkout(double startKph, double startIncline, double startResistance, int startGear)
        {
            this.totalDistance = 0;
            this.SetInitialValues(startKph, startIncline, startResistance, startGear, ConsoleState.Running);
            this.SetDistanceMeters(0);
            this.bits.SetValue(BitField.CurrentTime, 0);
            this.StartTick();
        }

        /// <summary>
        /// Cool-down is only accepted from Running, Pause or CoolDown; calls in any other state are
        /// ignored.
        /// </summary>
        public override void StartCoolDown(double startKph, double startIncline, double startResistance, int startGear)
        {
            if (this.LatestBasicInfo.CurrentState != ConsoleState.CoolDown &&
                this.LatestBasicInfo.CurrentState != ConsoleState.Running &&
                this.LatestBasicInfo.CurrentState != ConsoleState.Pause)
            {
                return;
            }

            // The cool-down never starts faster than the current speed: with 10 kph current and 12
            // requested, it starts at 10.
            startKph = startKph > this.bits.Kph ? this.bits.Kph : startKph;
            this.SetInitialValues(startKph, startIncline, startResistance, startGear, ConsoleState.CoolDown);
            this.SetDistanceMeters(0);
            // CurrentTime is loaded with the cool-down timeout so the tick can count it down;
            // reaching zero stops the workout.
            this.bits.SetValue(BitField.CurrentTime, this.ConsoleInfo.CoolDownTimeoutSeconds);
            this.StartTick();
        }

        /// <summary>
        /// Applies the starting speed, incline, resistance, gear and mode in a single SetValues
        /// call, so they are written together in one main-thread action.
        /// </summary>
        private void SetInitialValues(double startKph, double startIncline, double startResistance, int startGear, ConsoleState state)
        {
            this.SetValues(new BasicEquipmentValues()
            {
                Kph = startKph,
                Incline = startIncline,
                Resistance = startResistance,
                Gear = startGear,
                State = state
            });
        }

        /// <summary>
        /// Truncates to whole meters and writes the same value to all three distance fields; for
        /// example, 12.9 is stored as 12.
        /// </summary>
        protected void SetDistanceMeters(double m)
        {
            int meters = (int)m;
            this.bits.SetValue(BitField.CurrentDistance, meters);
            this.bits.SetValue(BitField.Distance, meters);
            this.bits.SetValue(BitField.ActualDistance, meters);
        }

        /// <summary>
        /// Guarded so that a second start call never creates a second timer, which would make time
        /// pass twice as fast.
        /// </summary>
        private void StartTick()
        {
            if (this.secondTick != null) return;

            this.secondTick = Observable.Interval(this.options.TickTimeSpan)
                                        .Subscribe(x => this.WorkoutTick());

        }

        /// <summary>
        /// Runs once per TickTimeSpan. In Pause it only counts down the pause timeout and returns
        /// early, so no state check happens while paused. Running updates values and saves
        /// averages; WarmUp and CoolDown count down without saving averages; Dmk and Demo force the
        /// speed to zero.
        /// </summary>
        protected virtual void WorkoutTick()
        {
            this.options.RecordTick();
            if (this.LatestBasicInfo.CurrentState == ConsoleState.Pause)
            {
                this.remainingPauseTimeoutSeconds -= 1;
                if (this.remainingPauseTimeoutSeconds <= 0)
                {
                    Log.Trace("FitPro", "Pause timeout reached. Stopping workout.", null);
                    StopWorkout();
                }

                return;
            }

            switch (this.LatestBasicInfo.CurrentState)
            {
                case ConsoleState.Running:
                    this.UpdateRunningValues();
                    this.UpdateInfo(true);
                    break;

                case ConsoleState.WarmUp:
                    this.UpdatePrePostValues();
                    this.UpdateInfo(false);
                    break;

                case ConsoleState.CoolDown:
                    this.UpdatePrePostValues();
                    this.UpdateInfo(false);
                    break;

                case ConsoleState.Dmk:
                case ConsoleState.Demo:
                    // Compares against a small tolerance rather than zero, so SetKph is called
                    // only when there is real speed to clear.
                    if (Math.Abs(this.bits.Kph) > 0.001)
                    {
                        this.SetKph(0, false);
                    }
                    break;
            }

            // Runs after the per-state updates so that timeouts and goals are judged on this
            // tick's values.
            this.CheckForStateChange();
        }

        /// <summary>
        /// saveAvgs is true only in Running, which keeps warm-up and cool-down values out of the
        /// session averages.
        /// </summary>
        protected virtual void UpdateInfo(bool saveAvgs)
        {
            this.UpdatePulse(saveAvgs);
            this.UpdateGrade(saveAvgs);
            this.UpdateDistance(saveAvgs);
            this.UpdateRpms(saveAvgs);
            this.UpdateLap(saveAvgs);
        }

        /// <summary>
        /// Tracks the highest pulse seen by taking the larger of the current user pulse and the
        /// stored MaxPulse; nothing happens when there is no pulse reading.
        /// </summary>
        protected virtual void UpdatePulse(bool saveAvgs)
        {
            if (this.LatestBasicInfo?.CurrentPulse?.UserPulse != null)
            {
                var currentPulse = this.LatestBasicInfo.CurrentPulse.UserPulse;
                if (saveAvgs)
                {
                    this.AvgPulse.AddSample(currentPulse);
                }

                var maxPulse = Math.Max(currentPulse, this.LatestBasicInfo.MaxPulse);
                this.bits.SetValue(BitField.MaxPulse, (int)maxPulse);
            }
        }

        protected virtual void UpdateGrade(bool saveAvgs)
        {
            if (saveAvgs)
            {
                this.AvgGrade.AddSample(this.LatestBasicInfo.Grade);
            }

            this.bits.SetValue(BitField.AverageGrade, this.AvgGrade.CurrentAverage);

            // Vertical meters climbed during one tick: speed in m/s times the grade fraction. For
            // example, 10 kph is about 2.78 m/s, and at a grade of 5 that gives about 0.139 m.
            double mpsPerSecond = UnitUtil.EnsureMps(SpeedUnit.Kph, this.LatestBasicInfo.Kph) * (this.LatestBasicInfo.Grade / 100.0);

            // Net vertical distance also adds the negative values from downhill grades; neither
            // total is kept for ellipticals.
            if (this.ConsoleInfo.SupportsVerticalNet && this.ConsoleInfo.MachineType != ConsoleType.Elliptical)
            {
                this.bits.SetValue(BitField.VerticalMeterNet, this.bits.VerticalMeterNet + mpsPerSecond);
            }

            // Gain only adds positive climbs, so descending never lowers it.
            if (mpsPerSecond > 0 && this.ConsoleInfo.SupportsVerticalGain && this.ConsoleInfo.MachineType != ConsoleType.Elliptical)
            {
                this.bits.SetValue(BitField.VerticalMeterGain, this.bits.VerticalMeterGain + mpsPerSecond);
            }
        }

        /// <summary>
        /// Adds one second's travel at the current speed, so 10 kph adds about 2.78 m per tick.
        /// </summary>
        protected virtual void UpdateDistance(bool saveAvgs)
        {
            double mps = UnitUtil.EnsureMps(SpeedUnit.Kph, this.LatestBasicInfo.Kph);
            this.totalDistance += mps;
            this.SetDistanceMeters(this.totalDistance);
        }

        /// <summary>
        /// Simulated RPM is ten times the speed in m/s, truncated: 10 kph gives 27.
        /// </summary>
        protected virtual void UpdateRpms(bool saveAvgs)
        {
            double mps = UnitUtil.EnsureMps(SpeedUnit.Kph, this.LatestBasicInfo.Kph);
            this.bits.SetValue(BitField.Rpm, (int)(mps * 10.0));
        }

        /// <summary>
        /// The current lap time is the elapsed time minus all finished laps, where the average
        /// times the count gives their total. A lap is recorded once the distance passes a new
        /// multiple of 400 m. For example, at 130 s and 410 m with no laps recorded, the current
        /// lap is 130 s and one lap is expected, so 130 is saved; on the next tick the lap time
        /// becomes 1 s. The LapTime written here replaces the one UpdateRunningValues added to.
        /// </summary>
        protected virtual void UpdateLap(bool saveAvgs)
        {
            double current = this.LatestBasicInfo.TimeSeconds - (this.AvgLapTime.CurrentAverage * this.AvgLapTime.NumberOfSamplings);
            this.bits.SetValue(BitField.LapTime, (int)current);
            double estimatedLaps = Math.Floor(this.LatestBasicInfo.DistanceMeters / MetersPerLap);
            if (saveAvgs)
            {
                if (this.LatestBasicInfo.DistanceMeters > MetersPerLap && this.AvgLapTime.NumberOfSamplings < estimatedLaps)
                {
                    this.AvgLapTime.AddSample(current);
                }
            }
        }

        /// <summary>
        /// Each check reads LatestBasicInfo. Warm-up ending moves on to the workout at the same
        /// speed and incline, cool-down ending stops the workout, and a time or distance goal that
        /// is set and reached starts the cool-down. A goal of -1 or 0 is never met.
        /// </summary>
        protected void CheckForStateChange()
        {
            if (this.LatestBasicInfo.CurrentState == ConsoleState.WarmUp && this.LatestBasicInfo.TimeSeconds <= 0)
            {
                this.StartWorkout(this.LatestBasicInfo.Kph,
                                  this.LatestBasicInfo.Grade, 
                                  this.LatestBasicInfo.Resistance,
                                  this.LatestBasicInfo.Gear?.CurrentGear ?? 0);
            }
            if (this.LatestBasicInfo.CurrentState == ConsoleState.CoolDown && this.LatestBasicInfo.TimeSeconds <= 0)
            {
                this.StopWorkout();
            }
            if (this.LatestBasicInfo.CurrentState == ConsoleState.Running && (this.bits.GoalTime > 0) && this.LatestBasicInfo.TimeSeconds >= this.bits.GoalTime)
            {
                this.StartCoolDown(this.LatestBasicInfo.Kph,
                                  this.LatestBasicInfo.Grade,
                                  this.LatestBasicInfo.Resistance,
                                  this.LatestBasicInfo.Gear?.CurrentGear ?? 0);
            }
            if (this.LatestBasicInfo.CurrentState == ConsoleState.Running && (this.bits.DistanceGoal > 0) && this.LatestBasicInfo.DistanceMeters >= this.bits.DistanceGoal)
            {
                this.StartCoolDown(this.LatestBasicInfo.Kph,
                                  this.LatestBasicInfo.Grade,
                                  this.LatestBasicInfo.Resistance,
                                  this.LatestBasicInfo.Gear?.CurrentGear ?? 0);
            }

        }

        /// <summary>
        /// A distance goal turns the time goal off by setting it to -1, and a time goal does the
        /// same to the distance goal. For any other goal type, both goals keep their current
        /// values.
        /// </summary>
        public override void SetPreWorkoutInfo(bool isMetric, double weightKgs, int targetValue, WorkoutGoal targetType, int warmUpTimeoutSeconds, int coolDownTimeoutSeconds, int pauseTimeoutSeconds)
        {
            this.bits.SetValue(BitField.WarmupTimeout, warmUpTimeoutSeconds);
            this.bits.SetValue(BitField.CoolDownTimeout, coolDownTimeoutSeconds);
            this.bits.SetValue(BitField.PauseTimeout, pauseTimeoutSeconds);

            switch (targetType)
            {
                case WorkoutGoal.Meters:
                    this.bits.SetValue(BitField.DistanceGoal, targetValue);
                    this.bits.SetValue(BitField.GoalTime, -1);
                    break;

                case WorkoutGoal.Seconds:
                    this.bits.SetValue(BitField.GoalTime, targetValue);
                    this.bits.SetValue(BitField.DistanceGoal, -1);
                    break;
            }
        }

        /// <summary>
        /// Adds one simulated second of time and 0.1 calorie, then, if the options allow, moves
        /// each setting randomly within ±3 of its current value and inside the console's limits.
        /// Random.Next excludes the upper bound, so grade 5 with room to spare yields 2 to 7, and
        /// speed and resistance never go below 1.
        /// </summary>
        protected virtual void UpdateRunningValues()
        {
            this.bits.SetValue(BitField.CurrentTime, this.bits.CurrentTime + 1);
            this.bits.SetValue(BitField.RunningTime, this.bits.RunningTime + 1);
            this.bits.SetValue(BitField.LapTime, this.bits.LapTime + 1);
            this.bits.SetValue(BitField.Calories, this.bits.Calories + .1);
            this.bits.SetValue(BitField.CurrentCalories, this.bits.CurrentCalories + .1);

            if (this.ConsoleInfo.CanSetIncline && this.options.ShouldChangeIncline)
            {
                var min = (int)Math.Max(this.ConsoleInfo.MinIncline, this.bits.Grade - 3);
                var max = (int)Math.Min(this.ConsoleInfo.MaxIncline, this.bits.Grade + 3);
                this.SetIncline(this.random.Next(min, max), false);
            }

            if (this.ConsoleInfo.CanSetGear && this.options.ShouldChangeGear)
            {
                this.SetGear(this.random.Next(this.ConsoleInfo.MinGear, this.ConsoleInfo.MaxGear), false);
            }

            if (this.ConsoleInfo.CanSetKph && this.options.ShouldChangeSpeed)
            {
                var min = (int)Math.Max(1, this.bits.Kph - 3);
                var max = (int)Math.Min(this.ConsoleInfo.MaxKph, this.bits.Kph + 3);
                this.SetKph(this.random.Next(min, max), false);
            }

            if (this.ConsoleInfo.CanSetResistance && this.options.ShouldChangeResistance)
            {
                var min = (int)Math.Max(1, this.bits.Resistance - 3);
                var max = (int)Math.Min(this.ConsoleInfo.MaxResistanceLevel, this.bits.Resistance + 3);
                this.SetResistance(this.random.Next(min, max), false);
            }

            if (options.RandomPulse)
            {
                // Random strap pulse from 80 to 149 bpm.
                this.SetStrapPulse(this.random.Next(80, 150));
            }
        }

        /// <summary>
        /// During warm-up and cool-down the clock counts down by one second per tick; the other
        /// values stay as they are.
        /// </summary>
        protected virtual void UpdatePrePostValues()
        {
            this.bits.SetValue(BitField.CurrentTime, this.bits.CurrentTime - 1);
            if (options.RandomPulse)
            {
                this.SetStrapPulse(this.random.Next(80, 150));
            }
        }

        public void SetDmk()
        {
            this.SetValues(new BasicEquipmentValues() { State = ConsoleState.Dmk });
        }

        /// <summary>
        /// The current mode is recorded before the check, so even a rejected pause replaces the
        /// value that ResumeWorkout will restore.
        /// </summary>
        public override void PauseWorkout()
        {
            this.lastStateBeforePause = this.bits.WorkoutMode;
            if (!acceptablePauseStates.Contains(this.lastStateBeforePause.Value))
            {
                return;
            }

            this.SetValues(new BasicEquipmentValues() { State = ConsoleState.Pause });
            // The countdown starts from the PauseTimeout bit that SetPreWorkoutInfo set, not from
            // the default option.
            this.remainingPauseTimeoutSeconds = this.bits.PauseTimeout;
        }

        public override void ResumeWorkout()
        {
            // If no pause was recorded, resume goes to Running.
            ConsoleState state = this.lastStateBeforePause ?? ConsoleState.Running;
            this.SetValues(new BasicEquipmentValues() { State = state });
            this.lastStateBeforePause = null;
        }

        /// <summary>
        /// Results also triggers Reset through the subscription made in Initialize.
        /// </summary>
        public override void StopWorkout()
        {
            this.SetValues(new BasicEquipmentValues() { State = ConsoleState.Results });
        }

        public override void SetKph(double kph, bool userInitiated)
        {
            this.SetValues(new BasicEquipmentValues() { Kph = kph, UserInitiated = userInitiated });
        }

        public override void SetIncline(double incline, bool userInitiated)
        {
            this.SetValues(new BasicEquipmentValues() { Incline = incline, UserInitiated = userInitiated });
            // Writes the average that is already stored; the new incline sample is added inside
            // SetValues when its main-thread action runs.
            this.bits.SetValue(BitField.AverageGrade, this.AvgGrade.CurrentAverage);
        }

        public override void SetResistance(double resistance, bool userInitiated)
        {
            this.SetValues(new BasicEquipmentValues() { Resistance = resistance, UserInitiated = userInitiated });
        }

        public override void SetGear(int gear, bool userInitiated)
        {
            this.SetValues(new BasicEquipmentValues() { Gear = gear, UserInitiated = userInitiated });
        }

        public override void SetStrapPulse(int bpm)
        {
            this.SetValues(new BasicEquipmentValues() { StrapPulse = bpm });
        }

        /// <summary>
        /// The settings below have no effect on the mock and are accepted without doing anything.
        /// </summary>
        public override void SetIdleModeLockout(bool locked)
        { }

        public override void SetRequireStartRequested(bool required)
        { }

        public override void SetTachOverrideMode(bool overrideTach, int rpms, int kph, int timeBetweenTachs)
        { }

        public override void SetStrokesOverrideMode(int strokesPerMinute)
        { }

        public override void SetSleepTimerState(bool active)
        { }

        /// <summary>
        /// All writes happen inside a main-thread action, so they may be applied after this method
        /// returns. Each value that is null is left unchanged, and a null argument changes nothing.
        /// </summary>
        public override void SetValues(BasicEquipmentValues equipmentValues = null)
        {
            MvvmCross.Platform.Mvx.Resolve<IMvxMainThreadDispatcher>().RequestMainThreadAction(() =>
            {
                if (equipmentValues?.Kph != null)
                {
                    // Setting speed updates both the target and the actual speed, as if the motor
                    // reached the target at once.
                    this.bits.SetValue(BitField.Kph, equipmentValues.Kph.Value);
                    this.bits.SetValue(BitField.ActualKph, equipmentValues.Kph.Value);
                }

                if (equipmentValues?.Resistance != null)
                {
                    this.bits.SetValue(BitField.Resistance, equipmentValues.Resistance.Value);
                }

                if (equipmentValues?.Gear != null)
                {
                    // Only the current gear changes; the gear option and the maximum gear are
                    // taken from the existing bits, or 0 if there are none.
                    var gear = new Gear(equipmentValues.Gear.Value, this.bits?.Gear?.GearOption ?? 0, this.bits?.Gear?.MaxGear ?? 0);
                    this.bits.SetValue(BitField.Gear, gear);
                }

                if (equipmentValues?.Incline != null)
                {
                    this.bits.SetValue(BitField.Grade, equipmentValues.Incline.Value);
                    // Every incline change counts as a grade sample, in addition to the samples
                    // taken on each Running tick.
                    this.AvgGrade.AddSample(equipmentValues.Incline.Value);
                    this.bits.SetValue(BitField.AverageGrade, this.AvgGrade.CurrentAverage);
                }

                if (equipmentValues?.StrapPulse != null)
                {
                    // Pulse is reported as coming from a Polar strap, with both extra fields set
                    // to 0.
                    var pulse = new Pulse(equipmentValues.StrapPulse.Value, 0, 0, Pulse.Source.Polar);
                    this.bits.SetValue(BitField.Pulse, pulse);
                }

                if (equipmentValues?.State != null)
                {
                    this.bits.SetValue(BitField.WorkoutMode, equipmentValues.State.Value);
                }
            });
        }

        public override void ReadValues(params BitField[] fields)
        { }

        /// <summary>
        /// Simulates calibration by reporting Done on the calibration stream after a two-second
        /// background delay.
        /// </summary>
        public override void StartCalibrateIncline()
        {
            Task.Run(async () =>
            {
                await Task.Delay(2 * 1000);
                this.whenCalibrationStatusChanged.OnNext(CmdStatus.Done);
            });
        }

        public override Task ResetBrainboard()
        {
            return null;
        }

        public override void ChangeActivationLockState(ActivationLockState lockState)
        {
        }


        /// <summary>
        /// Mode to return to when the simulated DMK key is removed again; Running is used if it is
        /// null.
        /// </summary>
        private ConsoleState? lastStateBeforeDmk = null;
        private IDisposable dmkToggleSub;
        private IDisposable warmupStartedSub;

        /// <summary>
        /// Switches between Dmk and the mode recorded before entering it, like inserting and
        /// removing the key.
        /// </summary>
        private void ToggleDMK()
        {
            if (this.LatestBasicInfo.CurrentState != ConsoleState.Dmk)
            {
                this.lastStateBeforeDmk = this.bits.WorkoutMode;
                this.SetDmk();
            }
            else
            {
                this.SetValues(new BasicEquipmentValues() { State = this.lastStateBeforeDmk ?? ConsoleState.Running });
                this.lastStateBeforeDmk = null;
            }
        }

        /// <summary>
        /// Setting this to true starts a timer that toggles the DMK state every 20 seconds; setting
        /// it to false stops the timer. Setting the value it already has does nothing.
        /// </summary>
        public bool IsTogglingDmk 
        { 
            get 
            { 
                return this.dmkToggleSub != null; 
            }
                
            set 
            {
                if (value == this.IsTogglingDmk) return;
                if (value) 
                {
                    this.dmkToggleSub = Observable.Interval(TimeSpan.FromSeconds(20)).Subscribe(x =>
                    {
                        this.ToggleDMK();
                    });

                    Log.Trace("Connection", $"Starting mock DMK timer, will toggle key in 20 seconds...", null);
                }
                else
                {
                    this.dmkToggleSub.Dispose();
                    this.dmkToggleSub = null;
                    Log.Trace("Connection", $"Disabled mock DMK timer.", null);
                }
            }
        }

        public override bool SupportsPauseOverride
        {
            get { return false; }
        }

        /// <summary>
        /// Defaults each derived console must supply: the constructor calls them when no console is
        /// passed in, and GetDefaultBitFieldValues provides the bits that Reset clones.
        /// </summary>
        protected abstract DeviceInfo GetDefaultDeviceInfo();
        protected abstract SystemDeviceInfo GetDefaultSystemDeviceInfo();
        protected abstract VersionInfo GetDefaultVersionInfo();
        protected abstract string GetDefaultSerialNumber();
        protected abstract BitFieldValues GetDefaultBitFieldValues();
    }
}
