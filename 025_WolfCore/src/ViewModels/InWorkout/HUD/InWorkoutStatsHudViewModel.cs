/*
 * Lays out the stats panel of the workout heads-up panel. The constructor counts the configured
 * metric groups, then places them into five, six or seven slots. It also works out the distance
 * goal, the unit flag, and whether distance remaining is hidden for speed workouts that have a
 * time target. Each tap on the progress wheel moves an index that chooses between the distance and
 * time metrics. Init decides whether the corner metric appears for the current console.
 */
using MvvmCross.Core.ViewModels;
using MvvmCross.FieldBinding;
using Shire.Core.Logger;
using Shire.Core.Util.Units;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Wolf.Core.Services;
using Wolf.Core.Services.WorkoutContainer.Configurations;
using Wolf.Core.Services.WorkoutContainer.Metrics;
using Wolf.Core.Services.WorkoutContainer.MetricGroups;
using Wolf.Core.Util;
using Wolf.Core.ViewModels.InWorkout.Header.Pages;

namespace Wolf.Core.ViewModels.InWorkout.HUD {
    public class InWorkoutStatsHudViewModel : BaseHudViewModel {

        /// <summary>
        /// Set once in the constructor. It is true only for TargetSpeed workouts whose target is
        /// measured in seconds.
        /// </summary>
        private bool HideDueToTimeGoalBased;

        public override InWorkoutHeaderHudType PageType {
            get {
                return InWorkoutHeaderHudType.Stats;
            }
        }

        #region COMMANDS

        public ICommand ProgressWheelMetricTapped {
            get {
                // Each read creates a new command, and every one of them calls the same tap
                // handler.
                return new MvxCommand(DoProgressWheelMetricTap);
            }
        }

        [Shire.Core.PropertyDependency.Attributes.DependsOn(nameof(ProgressWheelMetricsIndexVisible))]
        public bool ProgressWheelDistanceMetricsVisible {
            get {
                // Index 0 shows the distance metrics and index 1 shows the time metrics.
                return ProgressWheelMetricsIndexVisible.Value == 0;
            }
        }

        [Shire.Core.PropertyDependency.Attributes.DependsOn(nameof(ProgressWheelMetricsIndexVisible))]
        public bool ProgressWheelTimeMetricsVisible {
            get {
                return ProgressWheelMetricsIndexVisible.Value == 1;
            }
        }

        [Shire.Core.PropertyDependency.Attributes.DependsOn(nameof(ProgressWheelDistanceMetricsVisible))]
        public bool ProgressWheelDistanceRemainingVisible {
            get {
                // Distance remaining needs the distance page to be visible, and is hidden for
                // speed workouts with a time target.
                return !HideDueToTimeGoalBased && ProgressWheelDistanceMetricsVisible;
            }
        }

        #endregion

        #region OBSERVABLE PROPERTIES

        public readonly INC<int> ProgressWheelMetricsIndexVisible = new NC<int>(0);
        /// <summary>
        /// The index cycles from 0 up to this count minus one, so the two pages alternate.
        /// </summary>
        public readonly INC<int> ProgressWheelMetricsCount = new NC<int>(2);

        /// <summary>
        /// Assigned in Init, depending on whether the corner metric suits the console.
        /// </summary>
        public readonly BooleanCycle CornerMetricVisible = new BooleanCycle(false);

        public readonly INC<double> GoalDistanceMeters = new NC<double>();

        public readonly INC<bool> IsMetric = new NC<bool>();

        public readonly INC<bool> ShowThreeMetricGroupsLeft = new NC<bool>();
        public readonly INC<bool> ShowThreeMetricGroupsRight = new NC<bool>();

        public readonly INC<IMetricGroup> MetricGroupTopLeft = new NC<IMetricGroup>();
        public readonly INC<IMetricGroup> MetricGroupCenterLeft = new NC<IMetricGroup>();
        public readonly INC<IMetricGroup> MetricGroupBottomLeft = new NC<IMetricGroup>();
        public readonly INC<IMetricGroup> MetricGroupTopRight = new NC<IMetricGroup>();
        public readonly INC<IMetricGroup> MetricGroupCenterRight = new NC<IMetricGroup>();
        public readonly INC<IMetricGroup> MetricGroupBottomRight = new NC<IMetricGroup>();
        public readonly INC<IMetricGroup> MetricGroupBottomCenter = new NC<IMetricGroup>();
        
        #endregion

        #region CONSTRUCTOR

        public InWorkoutStatsHudViewModel(ILocalSettings settings) : base(settings) {
            // The count ranges from 0 to 7. A null Configuration counts as 0.
            int metricCount = CountNonNullMetricTypes();
            // For example, a count of 6 shows three groups on the left and two on the right, plus
            // the bottom center slot.
            ShowThreeMetricGroupsLeft.Value = (metricCount >= 6); // 6 or 7 metrics only
            ShowThreeMetricGroupsRight.Value = (metricCount >= 7); // 7 metrics only
            // Only this branch checks Configuration. The six- and seven-group branches need a
            // count of 6 or more, which a null Configuration cannot produce.
            if (metricCount <= 5 && Configuration != null) {
                // Slots are filled by group number, not by rank among the non-null groups. For
                // example, with groups 1, 2, 3, 4 and 6 set, the count is 5, so BottomCenter gets
                // the null group 5 and group 6 is not placed.
                MetricGroupTopLeft.Value = Configuration.HudMetricGroup1;
                MetricGroupBottomLeft.Value = Configuration.HudMetricGroup2;
                MetricGroupTopRight.Value = Configuration.HudMetricGroup3;
                MetricGroupBottomRight.Value = Configuration.HudMetricGroup4;
                MetricGroupBottomCenter.Value = Configuration.HudMetricGroup5;
            } else if (metricCount == 6) {
                MetricGroupTopLeft.Value = Configuration.HudMetricGroup1;
                MetricGroupCenterLeft.Value = Configuration.HudMetricGroup2;
                MetricGroupBottomLeft.Value = Configuration.HudMetricGroup3;
                MetricGroupTopRight.Value = Configuration.HudMetricGroup4;
                MetricGroupBottomRight.Value = Configuration.HudMetricGroup5;
                MetricGroupBottomCenter.Value = Configuration.HudMetricGroup6;
            } else if (metricCount >= 7) {  // 7 metrics
                MetricGroupTopLeft.Value = Configuration.HudMetricGroup1;
                MetricGroupCenterLeft.Value = Configuration.HudMetricGroup2;
                MetricGroupBottomLeft.Value = Configuration.HudMetricGroup3;
                MetricGroupTopRight.Value = Configuration.HudMetricGroup4;
                MetricGroupCenterRight.Value = Configuration.HudMetricGroup5;
                MetricGroupBottomRight.Value = Configuration.HudMetricGroup6;
                MetricGroupBottomCenter.Value = Configuration.HudMetricGroup7;
            }

            // The null-conditional reads make this false when there is no container or workout.
            HideDueToTimeGoalBased = localSettings.WorkoutContainer?.Workout?.Target == fenreVio.Api.DataObjects.Workout.TargetType.Seconds
                                        &&
                                     localSettings.WorkoutContainer?.Workout?.Type == fenreVio.Api.DataObjects.Workout.WorkoutType.TargetSpeed;

            // The goal is the workout's target value only when the target is meters; otherwise it
            // is 0.
            GoalDistanceMeters.Value = localSettings.WorkoutContainer?.Workout?.Target == fenreVio.Api.DataObjects.Workout.TargetType.Meters
                ? localSettings.WorkoutContainer.Workout.TargetValue
                : 0;

            // The unit flag comes from local settings rather than a preference resolver.
            IsMetric.Value = localSettings.IsMetric;
        }

        #endregion

        #region METHODS

        private void DoProgressWheelMetricTap() {
            // The index wraps with a modulo: with a count of 2 it goes 0, 1, 0. The count must not
            // be zero.
            ProgressWheelMetricsIndexVisible.Value = (ProgressWheelMetricsIndexVisible.Value + 1) % ProgressWheelMetricsCount.Value;
        }

        #endregion

        #region BASE VIEWMODEL

        public override async Task Init() {
            // The base Init is awaited first. After that, WorkoutContainer and its console
            // configuration must be set.
            await base.Init();
            IConsoleConfiguration type = localSettings.WorkoutContainer.ConsoleConfiguration;
            CornerMetricVisible.Value = MetricUtils.MetricIsAppropriateForConsole(type.HudCornerMetric, localSettings.Console);
        }
        #endregion

        #region UTIL

        private int CountNonNullMetricTypes() {
            if (Configuration == null) {
                return 0;
            } else {
                return
                    (Configuration.HudMetricGroup1 == null ? 0 : 1) +
                    (Configuration.HudMetricGroup2 == null ? 0 : 1) +
                    (Configuration.HudMetricGroup3 == null ? 0 : 1) +
                    (Configuration.HudMetricGroup4 == null ? 0 : 1) +
                    (Configuration.HudMetricGroup5 == null ? 0 : 1) +
                    (Configuration.HudMetricGroup6 == null ? 0 : 1) +
                    (Configuration.HudMetricGroup7 == null ? 0 : 1);
            }
        }

        #endregion

    }
}
