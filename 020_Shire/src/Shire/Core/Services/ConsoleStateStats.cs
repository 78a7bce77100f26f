/*
 * Records, for one console session, time-stamped series of each metric the console reports, split
 * into warm-up, running and cool-down buckets. Init wires up to three subscriptions to the
 * console. One routes every metric change through MetricChanged and AddMetric into the bucket for
 * the current state. The others watch for the workout clock dropping below ten seconds or for a
 * warm-up-to-running transition, then call OnStateChanged once to seed the running series with the
 * console's current values at time zero. Until that seeding sets the initialized flag, running
 * changes still go into the warm-up bucket, and every append shares one lock with Reset and Clone.
 */
#region Namespaces

using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using fenreVio.Logger;
using Shire.Core.Extensions;
using Shire.Core.FitPro.Console;
using Shire.Core.FitPro.Equipment.DataObjects;
using Shire.Core.Util;
using Shire.Core.Util.Extensions;
using Shire.Core.Util.Units;
using Pelrenia.Core.Console;
using UnitConversion;
using Pelrenia.Core.Util;
using Pelrenia.Core;
using SpeedUnit = UnitConversion.SpeedUnit;

#endregion

namespace Shire.Core.Services
{
    public class ConsoleStateStats : IDisposable
    {
        #region Constants

        /// <summary>
        /// Workout clock readings below this many seconds are taken as a fresh start; the same
        /// margin decides, in RecordCurrentMetric, whether an early warm-up or cool-down reading is
        /// snapped to zero.
        /// </summary>
        private const int StateChangeTimeResetSeconds = 10;

        #endregion

        #region Properties

        /// <summary>
        /// Each series is a list of (seconds, value) tuples; Dispose sets all three sets to null,
        /// so they must not be read after disposal.
        /// </summary>
        public MetricStats WarmUpStats { get; set; } = new MetricStats();

        public MetricStats RunningStats { get; set; } = new MetricStats();

        public MetricStats CoolDownStats { get; set; } = new MetricStats();

        #endregion

        #region Instance Variables

        /// <summary>
        /// Guards appends to the series lists and the whole-set operations Reset and Clone.
        /// </summary>
        private readonly object threadLock = new object();

        private FenreVioProConsole console;
        /// <summary>
        /// Receives every metric change for the whole lifetime of the instance once Init has run
        /// with a console.
        /// </summary>
        private IDisposable metricChangedSub;
        /// <summary>
        /// Triggers OnStateChanged; it is replaced in MonitorTimeReset and disposed by
        /// OnStateChanged itself, so seeding happens once per subscription.
        /// </summary>
        private IDisposable stateChangedSub;
        /// <summary>
        /// Only created when Init finds the console idle or in warm-up; disposed as soon as the
        /// clock shows a reset.
        /// </summary>
        private IDisposable timeChangedSub;

        /// <summary>
        /// Set by OnStateChanged; until then Running and PauseOverride changes are counted as
        /// warm-up.
        /// </summary>
        private bool initialized;
        private bool disposedValue;

        #endregion

        #region Constructor

        /// <summary>
        /// Leaves the instance without a console or subscriptions; Clone uses this to hold copied
        /// stats.
        /// </summary>
        public ConsoleStateStats()
        {
        }

        public ConsoleStateStats(FenreVioProConsole console)
        {
            Init(console);
        }

        #endregion

        #region Init

        /// <summary>
        /// With a null console no subscriptions are made, but OnStateChanged still runs and seeds
        /// the non-belt running series at time zero with default values.
        /// </summary>
        public void Init(FenreVioProConsole console)
        {
            this.console = console;

            // A session that is idle or still warming up waits for the clock to reset before
            // seeding; any other state, such as already running, paused or cooling down, seeds
            // immediately in the else branch.
            if (console != null &&
                (console?.LatestBasicInfo?.CurrentState == ConsoleState.Idle ||
                 console?.LatestBasicInfo?.CurrentState == ConsoleState.WarmUp))
            {
                // Filters to the time metric only, so MonitorTimeReset can spot the clock
                // restarting.
                timeChangedSub = console
                                 ?.WhenMetricChanged.Where(x => x.Metric == MetricChange.MetricType.TimeSeconds)
                                 .SubscribeWithErrorLogging(MonitorTimeReset);

                // CombineLatest pairs the latest state change with the latest metric change, so
                // once both have emitted this fires on every later change of either; the filter
                // keeps time readings under ten seconds while idle, warming up or running.
                // Example: state Running and a TimeSeconds change of 3 triggers OnStateChanged,
                // which then disposes this subscription.
                stateChangedSub = console
                                  ?.WhenStateChanged.CombineLatest(console?.WhenMetricChanged, (state, metric) => new
                                  {
                                      state,
                                      metric
                                  })
                                  .Where(x => (x.state.Current == ConsoleState.Idle ||
                                               x.state.Current == ConsoleState.WarmUp ||
                                               x.state.Current == ConsoleState.Running) &&
                                              x.metric.Metric == MetricChange.MetricType.TimeSeconds &&
                                              x.metric.Current < StateChangeTimeResetSeconds)
                                  .SubscribeWithErrorLogging(x => OnStateChanged());
            }
            else
            {
                Log.Trace("Workout", "ConsoleStateStats initialization on state change");
                OnStateChanged();
            }

            // Subscribed after the branch, so changes only start being bucketed once any immediate
            // seeding is done.
            metricChangedSub = console?.WhenMetricChanged.SubscribeWithErrorLogging(MetricChanged);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Clears the three series sets in place; the initialized flag and the subscriptions are
        /// left as they are, so later changes keep going to the bucket chosen before the reset.
        /// </summary>
        public void Reset()
        {
            lock (threadLock)
            {
                WarmUpStats.Reset();
                RunningStats.Reset();
                CoolDownStats.Reset();
            }
        }

        /// <summary>
        /// The copy has no console or subscriptions, so it does not keep recording; how deeply the
        /// lists are copied is up to MetricStats.Clone.
        /// </summary>
        public ConsoleStateStats Clone()
        {
            var clone = new ConsoleStateStats();

            lock (threadLock)
            {
                clone.WarmUpStats = WarmUpStats.Clone();
                clone.RunningStats = RunningStats.Clone();
                clone.CoolDownStats = CoolDownStats.Clone();
            }

            return clone;
        }

        /// <summary>
        /// Changes arriving in Idle or any state other than warm-up, running, pause override and
        /// cool-down are dropped; the bucket is picked from the console's latest reported state.
        /// </summary>
        private void MetricChanged(MetricChange change)
        {
            if (console?.LatestBasicInfo == null ||
                !console.LatestBasicInfo.IsInState(ConsoleState.WarmUp, ConsoleState.Running, ConsoleState.PauseOverride,
                                                   ConsoleState.CoolDown))
            {
                return;
            }

            switch (console.LatestBasicInfo.CurrentState)
            {
                case ConsoleState.WarmUp:
                    AddMetric(WarmUpStats, change);
                    break;
                case ConsoleState.Running:
                case ConsoleState.PauseOverride:

                    // Before seeding, running readings are kept with warm-up so the running series
                    // begins with the seeded zero-time values.
                    if (initialized)
                    {
                        AddMetric(RunningStats, change);
                    }
                    else
                    {
                        AddMetric(WarmUpStats, change);
                    }

                    break;
                case ConsoleState.CoolDown:
                    AddMetric(CoolDownStats, change);
                    break;
            }
        }

        /// <summary>
        /// Makes a series start at (0, 0) so cumulative totals count from zero when running begins.
        /// Example: [(5, 120)] gets (0, 0) inserted in front; [(0, 30)] has its first entry
        /// replaced by (0, 0); [(0, 0)] and null are left alone.
        /// </summary>
        private void InsertInitialChange(List<Tuple<double, double>> metricChangeList)
        {
            if (metricChangeList == null)
            {
                return;
            }

            if (metricChangeList.Count < 1 || metricChangeList[0].Item1 > 0)
            {
                metricChangeList.Insert(0, new Tuple<double, double>(0, 0));
            }
            else if (metricChangeList[0].Item2 > 0)
            {
                metricChangeList[0] = new Tuple<double, double>(0, 0);
            }
        }

        /// <summary>
        /// Runs on each time change until the clock reads under ten seconds, then stops watching
        /// time. If the console is already running it seeds at once; otherwise it swaps the broad
        /// state subscription for one that seeds only on a warm-up to running transition.
        /// </summary>
        private void MonitorTimeReset(MetricChange change)
        {
            if (change.Current < StateChangeTimeResetSeconds)
            {
                timeChangedSub?.Dispose();

                if (console?.LatestBasicInfo?.CurrentState == ConsoleState.Running)
                {
                    Log.Trace("Workout", "Monitor time reset: on state change running");
                    OnStateChanged();
                }
                else
                {
                    Log.Trace("Workout", "Monitor time reset: initializing state change subscription");
                    stateChangedSub?.Dispose();
                    stateChangedSub = console?.WhenStateChanged
                                       .Where(x => x.Current == ConsoleState.Running && x.Old == ConsoleState.WarmUp)
                                       .SubscribeWithErrorLogging(x => OnStateChanged());
                }
            }
        }

        /// <summary>
        /// Seeds RunningStats at time zero with the console's current reading for each metric the
        /// machine supports, then marks the instance initialized so later running changes land in
        /// RunningStats; the flag is set whatever the current state is. Disposing stateChangedSub
        /// makes whichever subscription triggered this fire only once.
        /// </summary>
        private void OnStateChanged()
        {
            var state = console?.LatestBasicInfo?.CurrentState ?? ConsoleState.Unknown;

            // Distance and calories are cumulative, so they get a (0, 0) start instead of the
            // current reading, and only when actually running or paused.
            if (state == ConsoleState.Running || state == ConsoleState.PauseOverride)
            {
                Log.Trace("Workout", $"Setting initial distance and calorie on state change: {state}");
                InsertInitialChange(RunningStats.DistanceChanges);
                InsertInitialChange(RunningStats.CalorieChanges);
            }

            Log.Trace("Workout", $"Initializing metrics on state change: {state}");

            stateChangedSub?.Dispose();

            // Belt machines record their speed under Kph; other machines record it under ActualKph
            // and also record Rpm and Watts. Both record Mps.
            if (console?.ConsoleInfo?.MachineType.IsBeltBasedMachine() == true)
            {
                InitializeMetric(RunningStats.KphChanges, console?.LatestBasicInfo?.Kph ?? 0);
                InitializeMetric(RunningStats.MpsChanges,
                                 UnitUtil.EnsureMps(SpeedUnit.Kph, console?.LatestBasicInfo?.Kph ?? 0));
            }
            else
            {
                InitializeMetric(RunningStats.ActualKphChanges, console?.LatestBasicInfo?.Kph ?? 0);
                InitializeMetric(RunningStats.MpsChanges, UnitUtil.EnsureMps(SpeedUnit.Kph, console?.LatestBasicInfo?.Kph ?? 0));
                InitializeMetric(RunningStats.RpmChanges, console?.LatestBasicInfo?.Rpm ?? 0);
                InitializeMetric(RunningStats.WattChanges, console?.LatestBasicInfo?.Watts ?? 0);
            }

            InitializeMetric(RunningStats.GradeChanges, console?.LatestBasicInfo?.Grade ?? 0);
            InitializeMetric(RunningStats.VerticalMetersNetChanges, console?.LatestBasicInfo?.VerticalMetersNet ?? 0);

            if (console?.ConsoleInfo?.CanSetResistance == true)
            {
                // Resistance and gear fall back to 1 rather than 0 when the reading is missing.
                InitializeMetric(RunningStats.ResistanceChanges, console?.LatestBasicInfo?.Resistance ?? 1);
            }

            // A gear series is only seeded when the console reports more than one gear; a missing
            // MaxGear counts as one.
            if ((console?.ConsoleInfo?.MaxGear ?? 1) > 1)
            {
                InitializeMetric(RunningStats.GearChanges, console?.LatestBasicInfo?.Gear?.CurrentGear ?? 1);
            }

            if (console?.ConsoleInfo?.SupportsPulse == true)
            {
                InitializeMetric(RunningStats.PulseChanges, console?.LatestBasicInfo?.CurrentPulse?.UserPulse ?? 0);
            }

            if (console?.ConsoleInfo?.MachineType.IsRower() == true)
            {
                InitializeMetric(RunningStats.StrokeChanges, console?.LatestBasicInfo?.Strokes ?? 0);
                InitializeMetric(RunningStats.StrokePerMinChanges, console?.LatestBasicInfo?.StrokesPerMin ?? 0);
                InitializeMetric(RunningStats.FiveHundredSplitChanges, console?.LatestBasicInfo?.FiveHundredSplit ?? 0);
                // The decimal split is the split divided by 60, so 150 becomes 2.5; a missing
                // split becomes 0.
                InitializeMetric(RunningStats.FiveHundredSplitDecimalChanges,
                                 (console?.LatestBasicInfo?.FiveHundredSplit / 60d) ?? 0);
                InitializeMetric(RunningStats.AvgFiveHundredSplitChanges, console?.LatestBasicInfo?.AvgFiveHundredSplit ?? 0);
            }

            initialized = true;
        }

        /// <summary>
        /// Maps each metric type to its series in the chosen bucket; types without a case are
        /// ignored. Speed also feeds the metres-per-second series, from Kph on belt machines and
        /// from ActualKph on others, matching how OnStateChanged seeds them.
        /// </summary>
        private void AddMetric(MetricStats targetStats, MetricChange change)
        {
            if (targetStats == null || change == null)
            {
                return;
            }

            switch (change.Metric)
            {
                case MetricChange.MetricType.Kph:
                    RecordCurrentMetric(targetStats.KphChanges, change.Current);

                    if (console?.ConsoleInfo?.MachineType.IsBeltBasedMachine() == true)
                    {
                        RecordCurrentMetric(targetStats.MpsChanges, UnitUtil.EnsureMps(SpeedUnit.Kph, change.Current));
                    }

                    break;
                case MetricChange.MetricType.ActualKph:
                    RecordCurrentMetric(targetStats.ActualKphChanges, change.Current);

                    if (console?.ConsoleInfo?.MachineType.IsBeltBasedMachine() == false)
                    {
                        RecordCurrentMetric(targetStats.MpsChanges, UnitUtil.EnsureMps(SpeedUnit.Kph, change.Current));
                    }

                    break;
                case MetricChange.MetricType.Grade:
                    RecordCurrentMetric(targetStats.GradeChanges, change.Current);
                    break;
                case MetricChange.MetricType.DistanceMeters:
                    RecordCurrentMetric(targetStats.DistanceChanges, change.Current);
                    break;
                case MetricChange.MetricType.TimeSeconds:
                    RecordCurrentMetric(targetStats.TimeSeconds, change.Current);
                    break;
                case MetricChange.MetricType.Calories:
                    RecordCurrentMetric(targetStats.CalorieChanges, change.Current);
                    break;
                case MetricChange.MetricType.Watts:
                    RecordCurrentMetric(targetStats.WattChanges, change.Current);
                    break;
                case MetricChange.MetricType.Resistance:
                    RecordCurrentMetric(targetStats.ResistanceChanges, change.Current);
                    break;
                case MetricChange.MetricType.Gear:
                    RecordCurrentMetric(targetStats.GearChanges, change.Current);
                    break;
                case MetricChange.MetricType.Rpm:
                    RecordCurrentMetric(targetStats.RpmChanges, change.Current);
                    break;
                case MetricChange.MetricType.VerticalMetersGain:
                    RecordCurrentMetric(targetStats.VerticalMetersGainChanges, change.Current);
                    break;
                case MetricChange.MetricType.VerticalMetersNet:
                    RecordCurrentMetric(targetStats.VerticalMetersNetChanges, change.Current);
                    break;
                case MetricChange.MetricType.CurrentPulse:
                    // Readings that MathNet's AlmostEqual treats as zero are skipped, so the pulse
                    // series holds only non-zero readings.
                    if (!MathNet.Numerics.Precision.AlmostEqual(change.Current, 0))
                    {
                        RecordCurrentMetric(targetStats.PulseChanges, change.Current);
                    }

                    break;
                case MetricChange.MetricType.Strokes:
                    RecordCurrentMetric(targetStats.StrokeChanges, change.Current);
                    break;
                case MetricChange.MetricType.StrokesPerMin:
                    RecordCurrentMetric(targetStats.StrokePerMinChanges, change.Current);
                    break;
                case MetricChange.MetricType.FiveHundredSplit:
                    RecordCurrentMetric(targetStats.FiveHundredSplitChanges, change.Current);
                    break;
                case MetricChange.MetricType.FiveHundredSplitDecimal:
                    RecordCurrentMetric(targetStats.FiveHundredSplitDecimalChanges, change.Current);
                    break;
                case MetricChange.MetricType.AvgFiveHundredSplit:
                    RecordCurrentMetric(targetStats.AvgFiveHundredSplitChanges, change.Current);
                    break;
            }
        }

        /// <summary>
        /// Stamps a value with the console clock; in warm-up and cool-down the stamp is that
        /// state's timeout minus the clock reading. While the list has fewer than two entries, a
        /// clock more than ten seconds away from the timeout is treated as equal to it, giving a
        /// stamp of 0. Example: timeout 300 and clock 120 on an empty list gives 0, clock 295 gives
        /// 5, and with two entries clock 290 gives 10.
        /// </summary>
        private void RecordCurrentMetric(List<Tuple<double, double>> targetList, double metricValue)
        {
            var timeStamp = console?.LatestBasicInfo?.TimeSeconds ?? 0;

            if (console?.LatestBasicInfo?.CurrentState == ConsoleState.WarmUp ||
                console?.LatestBasicInfo?.CurrentState == ConsoleState.CoolDown)
            {
                var timeoutSeconds = console.LatestBasicInfo.CurrentState == ConsoleState.WarmUp
                    ? console.ConsoleInfo.WarmUpTimeoutSeconds
                    : console.ConsoleInfo.CoolDownTimeoutSeconds;

                if (targetList.Count < 2)
                {
                    timeStamp = Math.Abs(timeoutSeconds - timeStamp) > StateChangeTimeResetSeconds
                        ? timeoutSeconds
                        : timeStamp;
                }

                timeStamp = timeoutSeconds - timeStamp;
            }

            AddMetricToList(targetList, metricValue, timeStamp);
        }

        /// <summary>
        /// Seed values are always stamped at time zero.
        /// </summary>
        private void InitializeMetric(List<Tuple<double, double>> targetList, double metricValue)
        {
            AddMetricToList(targetList, metricValue, 0);
        }

        /// <summary>
        /// Every append goes through this lock, the same one Reset and Clone take.
        /// </summary>
        private void AddMetricToList(List<Tuple<double, double>> targetList, double metricValue, double timeStamp)
        {
            lock (threadLock)
            {
                targetList.Add(new Tuple<double, double>(timeStamp, metricValue));
            }
        }

        #endregion

        #region IDisposable

        /// <summary>
        /// Subscriptions are disposed only when disposing is true, but references and stats are
        /// nulled either way; the flag makes repeat calls do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    metricChangedSub?.Dispose();
                    stateChangedSub?.Dispose();
                    timeChangedSub?.Dispose();
                }

                metricChangedSub = null;
                stateChangedSub = null;
                timeChangedSub = null;
                WarmUpStats = null;
                RunningStats = null;
                CoolDownStats = null;

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }

        #endregion
    }
}
