/*
 * Keeps a running estimate of what remains of the current workout phase. Console state picks the
 * phase workout: warm-up, running or pause-override, and cool-down. For that workout it
 * re-estimates on every elapsed-time metric change, and once at once, publishing each result
 * through the subject and `LatestRemainingStats`. A phase with no workout publishes null. Each
 * estimate clones the workout, replaces control values with live console readings where they
 * differ, and drops controls that have already passed. It then shifts the rest so they start at
 * zero before handing the trimmed copy to the estimator.
 */
using System;
using System.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Threading.Tasks;
using fenreVio.Api.DataObjects;
using MoreLinq;
using Shire.Core.Extensions;
using Shire.Core.FitPro.Console;
using Shire.Core.FitPro.Equipment.DataObjects;
using Shire.Core.Util;
using Shire.Core.Util.Extensions;
using Shire.Core.Util.Units;
using Pelrenia.Core.Console;
using UnitConversion;
using fenreVio.CrashReporter;
using SpeedUnit = UnitConversion.SpeedUnit;

namespace Shire.Core.Services
{
    public class RemainingWorkoutEstimates : IRemainingWorkoutEstimates
    {
        protected readonly FenreVioProConsole console;
        protected readonly Workout mainWorkout;
        protected readonly Workout warmup;
        protected readonly Workout cooldown;
        protected Workout targetWorkout;

        private readonly WorkoutEstimator estimator;
        private readonly IDisposable stateSub;
        private IDisposable metricSub;

        private readonly System.Reactive.Subjects.Subject<WorkoutEstimator.Stats> _whenRemainingStatsChanged = new System.Reactive.Subjects.Subject<WorkoutEstimator.Stats>();

        public IObservable<WorkoutEstimator.Stats> WhenRemainingStatsChanged => _whenRemainingStatsChanged;
        public WorkoutEstimator.Stats LatestRemainingStats { get; private set; }

        public RemainingWorkoutEstimates(FenreVioProConsole console, double userWeightKgs, double userHeightMeters,
            Workout mainWorkout, Workout warmup = null, Workout cooldown = null)
        {
            this.console = console;
            this.mainWorkout = mainWorkout;
            this.warmup = warmup;
            this.cooldown = cooldown;

            estimator = WorkoutEstimator.Factory(console, userWeightKgs, userHeightMeters, false, false);

            // Seeding from the current state before subscribing means a phase already underway is
            // estimated without waiting for the next state change.
            StateChanged(console.LatestBasicInfo.CurrentState);
            stateSub = console.WhenStateChanged.Subscribe(x => StateChanged(x.Current));
        }

        public void Dispose()
        {
            stateSub?.Dispose();
            metricSub?.Dispose();
        }

        private void StateChanged(ConsoleState state)
        {
            // Runs on every state change, so states handled by the default branch stop new
            // estimates while keeping the last `targetWorkout` and stats.
            metricSub?.Dispose();

            switch (state)
            {
                case ConsoleState.WarmUp:
                    targetWorkout = warmup;
                    break;
                case ConsoleState.Running:
                case ConsoleState.PauseOverride:
                    targetWorkout = mainWorkout;
                    break;
                case ConsoleState.CoolDown:
                    targetWorkout = cooldown;
                    break;
                default:
                    return;
            }

            SetupWorkoutSub();
        }

        private void SetupWorkoutSub()
        {
            // Happens when the phase has no workout, such as when no warm-up was passed in;
            // pushing null lets subscribers clear their display.
            if (targetWorkout == null)
            {
                LatestRemainingStats = null;
                _whenRemainingStatsChanged.OnNext(null);
                return;
            }

            // Only elapsed-time changes trigger work. `ObserveOn` moves the estimation off the
            // thread that raised the metric. If `WhenMetricChanged` is null, `metricSub` stays
            // null.
            metricSub = console.WhenMetricChanged?
                .Where(x => x.Metric == MetricChange.MetricType.TimeSeconds)
                .ObserveOn(Scheduler.Default)
                .SubscribeAsyncWithErrorLogging(async _ => await Estimate());

            // single pump for lazy subscribers
            Task.Run(Estimate);
        }

        protected virtual async Task Estimate()
        {
            // No estimate is published here, so `LatestRemainingStats` keeps its previous value.
            if (targetWorkout.IsManual())
            {
                // Manual estimates are "what have I done"
                return;
            }

            var currentAt = GetCurrentAt(targetWorkout, console);

            // Working on a clone keeps the edits below away from the shared workout.
            var temp = JsonCloner.CloneJson(targetWorkout);

            // set the baseline of all controls to the current control values
            // so the estimator doesn't assume the rider goes from 0 kph/incline/resistance/etc
            // to whatever the current control value is
            BaselineControl(Workout.Control.ControlType.Incline, console.LatestBasicInfo.Grade, temp.Controls, currentAt);
            // Speed uses a 1% relative tolerance instead of the default 0.1%.
            BaselineControl(Workout.Control.ControlType.Mps, UnitUtil.EnsureMps(SpeedUnit.Kph, console.LatestBasicInfo.Kph), temp.Controls, currentAt, 0.01);
            BaselineControl(Workout.Control.ControlType.Resistance, console.LatestBasicInfo.Resistance, temp.Controls, currentAt);
            BaselineControl(Workout.Control.ControlType.Gear, console.LatestBasicInfo.Gear?.CurrentGear ?? 0, temp.Controls, currentAt);

            // With a target of 1800 and a current position of 600, the copy's target becomes 1200.
            temp.TargetValue = GetTargetRemaining(temp, currentAt);

            // Records the last past control of each type before the removal below discards them.
            var baselineControls = temp.Controls
                .Where(control => control.At < currentAt)
                .GroupBy(control => control.Type)
                .Select(controlGroup => controlGroup.MaxBy(x => x.At).First())
                .ToArray();

            temp.Controls.RemoveAll(x => x.At < currentAt);
            // A control at 900 with a current position of 600 becomes 300.
            temp.Controls.ForEach(x => x.At -= currentAt);

            foreach (var baseline in baselineControls)
            {
                // If no control of this type starts at zero after the shift, the last past one is
                // reinserted at zero. This way the estimator starts from the value in effect now.
                if (temp.Controls.Count(x => Math.Abs(x.At) < 0.001 && x.Type == baseline.Type) == 0)
                {
                    baseline.At = 0;
                    temp.Controls.Insert(0, baseline);
                }
            }

            LatestRemainingStats = await estimator.Estimate(temp, null, false);

            _whenRemainingStatsChanged.OnNext(LatestRemainingStats);
        }

        /// <summary>
        /// Virtual hook so subclasses can change how position in the workout is measured.
        /// </summary>
        protected virtual double GetCurrentAt(Workout workout, FenreVioProConsole fitProConsole)
        {
            return workout.CurrentAt(fitProConsole);
        }

        /// <summary>
        /// Virtual hook; by default the remaining target is the total minus progress so far.
        /// </summary>
        protected virtual double GetTargetRemaining(Workout workout, double currentAt)
        {
            return workout.TargetValue - currentAt;
        }

        /// <summary>
        /// Finds the value in effect at `currentAt` and compares it with the live reading. If they
        /// differ by more than `comparison` times that value, every control of this type, past and
        /// future, is set to the live value. For example, a baseline of 3.0 and a live reading of
        /// 2.9 with a tolerance of 0.01 give a limit of 0.03; the difference of 0.1 exceeds it, so
        /// all those controls become 2.9. A baseline of 0 gives a limit of 0, so any live
        /// difference overwrites.
        /// </summary>
        private void BaselineControl(Workout.Control.ControlType controlType, double currentControlValue, System.Collections.Generic.List<Workout.Control> controls, double currentAt, double comparison = 0.001)
        {
            var baselineControlValue = WorkoutEstimator.PreviousOrDefaultControl(controls, currentAt, controlType);
            var maxDifference = Math.Abs(baselineControlValue * comparison);
            if (Math.Abs(baselineControlValue - currentControlValue) > maxDifference)
            {
                controls.Where(x => x.Type == controlType).ForEach(x => x.Value = currentControlValue);
            }
        }
    }
}
