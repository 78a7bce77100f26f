/*
 * Shows elapsed time in the active, warm-up, paused and cool-down console states. It keeps its own
 * wall-clock start for each state and compares that with the seconds the console reports. For a
 * few seconds after a state change it shows the wall-clock count until the console value agrees,
 * then switches to the console value. Warm-up and cool-down readings count down, so they are
 * turned into elapsed time using the console's timeout. At ten hours or more, the unit label
 * switches to hours.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MathNet.Numerics;
using Wolf.Core.Resources;
using static fenreVio.Api.DataObjects.Workout;
using Shire.Core.FitPro.Console;
using Shire.Core.FitPro.Equipment.DataObjects;
using Pelrenia.Core.Console;
using static fenreVio.Formatters.ValueFormatters;

namespace Wolf.Core.Services.WorkoutContainer.Metrics.Time {
    public class TimeMetric : MetricBase {
        /// <summary>
        /// The last allowed state seen. It holds the enum default until the first SetValues call.
        /// </summary>
        private ConsoleState currentState;
        /// <summary>
        /// The UTC moment currentState was entered, used for the wall-clock count.
        /// </summary>
        private DateTime currentStateStartTime;
        /// <summary>
        /// 36000 seconds is ten hours.
        /// </summary>
        private const int JustHoursCutoff = 36000;
        private readonly List<ConsoleState> allowedTimeMetricStates = new List<ConsoleState> {
            ConsoleState.Active,
            ConsoleState.WarmUp,
            ConsoleState.Paused,
            ConsoleState.CoolDown
        };
        /// <summary>
        /// How long after a state change the console time must agree with the wall clock before it
        /// is shown.
        /// </summary>
        private const int TimeStabilizationSeconds = 5;
        
        public override IconType Icon => IconType.TimeElapsed;

        protected override MetricChange.MetricType MetricTarget => MetricChange.MetricType.TotalTime;

        public TimeMetric(IWorkoutContainer workoutContainer) : base(workoutContainer) {
        }

        protected override void SetLabels() {
            Label = AppStrings.flipper_elapsed_time;
            SubtitleLabel = AppStrings.flipper_elapsed_time;
            ExtendedLabel = AppStrings.flipper_elapsed_time;
        }

        protected override void UpdatePhoneLabel() {
            PhoneLabel = AppStrings.flipper_elapsed_time_phone;
        }

        protected override void UpdateCompactLabel() {
            CompactLabel = LabelWithUnits;
        }

        protected override void SetValues(double? value = null) {
            var consoleState = workoutContainer?.Console?.LatestBasicInfo?.CurrentState ?? ConsoleState.Active;
            
            // Track the console state and reset the elapsed time when we jump into a time enabled state.
            if (allowedTimeMetricStates.Contains(consoleState) && consoleState != currentState) {
                // Any other state leaves both fields as they were, so the wall-clock count keeps
                // running from the last allowed state.
                currentState = consoleState;
                currentStateStartTime = DateTime.UtcNow;
            }

            var timeSecondsValue = workoutContainer?.Console?.LatestBasicInfo?.TimeSeconds ?? 0.0;
            var consoleBasedElapsedTime = ComputeSecondsValue(timeSecondsValue);
            var secondsSinceLastStateChange = ElapsedTimeSince(currentStateStartTime);
            // For example, 3 s after entering Active, a console reading of 40 differs by 37, so 3
            // is shown. Once more than 5 s have passed, the console value is always used.
            var elapsedTime = TimeSecondsHasStabilized(consoleBasedElapsedTime, secondsSinceLastStateChange) ? consoleBasedElapsedTime : secondsSinceLastStateChange;

            if (elapsedTime >= JustHoursCutoff)
                UnitLabel = AppStrings.hrs;
            else
                UnitLabel = string.Empty;

            // Called after UnitLabel is set, so the labels it updates see the current unit.
            UpdateDynamicLabels();

            // Time can never be negative
            elapsedTime = Math.Max(elapsedTime, 0);
            Metric = AbbreviatedTimeFormatter.Format(elapsedTime, 10);
        }

        /// <summary>
        /// True once more than 5 s have passed since the state change. Inside that window, it is
        /// true only when the console value is under 5 s or is within 2 s of the wall-clock count
        /// as judged by IsSmaller(2.0, 0.1).
        /// </summary>
        private bool TimeSecondsHasStabilized(double consoleBasedElapsedTime, double secondsSinceLastStateChange) {
            if (secondsSinceLastStateChange > TimeStabilizationSeconds)
                return true;

            return  consoleBasedElapsedTime < TimeStabilizationSeconds || Math.Abs(consoleBasedElapsedTime - secondsSinceLastStateChange).IsSmaller(2.0, 0.1);
        }

        /// <summary>
        /// Rounded whole seconds between startTime and now.
        /// </summary>
        private int ElapsedTimeSince(DateTime startTime) => (int)Math.Round((DateTime.UtcNow - startTime).TotalSeconds);

        /// <summary>
        /// In warm-up and cool-down the reading counts down, so elapsed time is the timeout minus
        /// the reading: a 300 s warm-up showing 120 gives 180.
        /// </summary>
        private double ComputeSecondsValue(double timeSecondsValue) {
            if (currentState == ConsoleState.WarmUp || currentState == ConsoleState.CoolDown)
                return ConsoleStateTotalSeconds(currentState) - timeSecondsValue;

            return timeSecondsValue;
        }

        /// <summary>
        /// Any other state, or missing console info, gives 0.
        /// </summary>
        private double ConsoleStateTotalSeconds(ConsoleState? consoleState) {
            var totalSeconds = 0.0;

            if (consoleState == ConsoleState.WarmUp)
                totalSeconds = workoutContainer?.Console?.ConsoleInfo?.WarmUpTimeoutSeconds ?? 0;
            else if (consoleState == ConsoleState.CoolDown)
                totalSeconds = workoutContainer?.Console?.ConsoleInfo?.CoolDownTimeoutSeconds ?? 0;

            return totalSeconds;
        }
    }
}
