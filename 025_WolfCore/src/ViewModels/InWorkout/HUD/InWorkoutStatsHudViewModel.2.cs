/*
 * Builds the stats HUD page, placing up to seven configured metric groups into side and bottom
 * slots and driving a progress wheel that toggles between distance and time metrics. The
 * constructor fixes the slot layout, the goal distance and two hide flags from the workout
 * container. Init then loads the unit preference and decides, per console, whether the corner
 * metric and the paired bottom metrics are shown. Each tap on the wheel advances an index, and the
 * DependsOn chain re-notifies the visibility properties that derive from it.
 */
using MvvmCross.FieldBinding;
using Pelrenia.Core.Console;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Shire.Core.Api.FenreVio.DataObjects;
using Shire.Core.PropertyDependency.Attributes;
using static fenreVio.Api.DataObjects.Workout;
using Wolf.Core.Services;
using Wolf.Core.Services.WorkoutContainer.Configurations;
using Wolf.Core.Services.WorkoutContainer.Metrics;
using Wolf.Core.Services.WorkoutContainer.MetricGroups;
using Wolf.Core.Util;
using Wolf.Core.ViewModels.InWorkout.Header.Pages;
using Wolf.Core.ViewModels.InWorkout.HUD;

namespace Wolf.Core.ViewModels.InWorkout.Hud
{
    public class InWorkoutStatsHudViewModel : BaseHudViewModel
    {
        /// <summary>
        /// Index of the progress wheel page currently shown; 0 is distance and 1 is time.
        /// </summary>
        public readonly INC<int> ProgressWheelMetricsIndexVisible = new NC<int>(0);
        public readonly INC<int> ProgressWheelMetricsCount = new NC<int>(2);

        public readonly BooleanCycle CornerMetricVisible = new BooleanCycle(false);
        public readonly BooleanCycle UseDualBottomMetrics = new BooleanCycle(false);

        public readonly INC<double> GoalDistanceMeters = new NC<double>();
        public readonly INC<bool> IsMetric = new NC<bool>();

        public override InWorkoutHeaderHudType PageType
        {
            get { return InWorkoutHeaderHudType.Stats; }
        }

        /// <summary>
        /// Both hide flags are set only in the constructor and are not notifiable, so they stay
        /// fixed for the life of the view model.
        /// </summary>
        private bool HideDueToTimeGoalBased;
        private bool HideTimeRemaining;

        public readonly INC<bool> ShowThreeMetricGroupsLeft = new NC<bool>();
        public readonly INC<bool> ShowThreeMetricGroupsRight = new NC<bool>();

        public readonly INC<IMetricGroup> MetricGroupTopLeft = new NC<IMetricGroup>();
        public readonly INC<IMetricGroup> MetricGroupCenterLeft = new NC<IMetricGroup>();
        public readonly INC<IMetricGroup> MetricGroupBottomLeft = new NC<IMetricGroup>();

        public readonly INC<IMetricGroup> MetricGroupTopRight = new NC<IMetricGroup>();
        public readonly INC<IMetricGroup> MetricGroupCenterRight = new NC<IMetricGroup>();
        public readonly INC<IMetricGroup> MetricGroupBottomRight = new NC<IMetricGroup>();

        public readonly INC<IMetricGroup> MetricGroupBottomCenter = new NC<IMetricGroup>();

        private readonly ISettingsRouter settingsRouter;


        public InWorkoutStatsHudViewModel(ILocalSettings settings, ISettingsRouter settingsRouter) : base(settings)
        {
            this.settingsRouter = settingsRouter;

            // Only non-null groups are counted and slots are filled from HudMetricGroup1 upward;
            // the configuration packs its groups from HudMetricGroup1, so none is skipped.
            var totalNumberOfMetricGroups = CountNonNullMetricTypes();

            // Six or more groups use a third, centre slot on the left; seven also use one on the
            // right.
            ShowThreeMetricGroupsLeft.Value = (totalNumberOfMetricGroups >= 6);
            ShowThreeMetricGroupsRight.Value = (totalNumberOfMetricGroups >= 7);

            // With five or fewer groups each side holds top and bottom slots plus one bottom
            // centre slot. If Configuration is null the count is 0 and every slot is left null.
            if (totalNumberOfMetricGroups <= 5 && Configuration != null)
            {
                MetricGroupTopLeft.Value = Configuration.HudMetricGroup1;
                MetricGroupBottomLeft.Value = Configuration.HudMetricGroup2;
                MetricGroupTopRight.Value = Configuration.HudMetricGroup3;
                MetricGroupBottomRight.Value = Configuration.HudMetricGroup4;
                MetricGroupBottomCenter.Value = Configuration.HudMetricGroup5;
            }
            else if (totalNumberOfMetricGroups == 6)
            {
                MetricGroupTopLeft.Value = Configuration.HudMetricGroup1;
                MetricGroupCenterLeft.Value = Configuration.HudMetricGroup2;
                MetricGroupBottomLeft.Value = Configuration.HudMetricGroup3;
                MetricGroupTopRight.Value = Configuration.HudMetricGroup4;
                MetricGroupBottomRight.Value = Configuration.HudMetricGroup5;
                MetricGroupBottomCenter.Value = Configuration.HudMetricGroup6;
            }
            else if (totalNumberOfMetricGroups >= 7)
            {
                MetricGroupTopLeft.Value = Configuration.HudMetricGroup1;
                MetricGroupCenterLeft.Value = Configuration.HudMetricGroup2;
                MetricGroupBottomLeft.Value = Configuration.HudMetricGroup3;
                MetricGroupTopRight.Value = Configuration.HudMetricGroup4;
                MetricGroupCenterRight.Value = Configuration.HudMetricGroup5;
                MetricGroupBottomRight.Value = Configuration.HudMetricGroup6;
                MetricGroupBottomCenter.Value = Configuration.HudMetricGroup7;
            }

            // Hides distance remaining for time-target row workouts or for any interval run; a
            // null anywhere in the chain makes each comparison false.
            this.HideDueToTimeGoalBased =  
                ((workoutSettings?.WorkoutContainer?.Workout?.Target == TargetType.Seconds) &&
                 (workoutSettings?.WorkoutContainer?.Workout?.Type.IsRowWorkout() == true)) ||
                workoutSettings?.WorkoutContainer?.WorkoutRunner?.RunContext.Context == WorkoutContext.Interval;

            // Uses the workout target value only for a metre target; any other target, or no
            // workout, gives 0.
            this.GoalDistanceMeters.Value = (workoutSettings?.WorkoutContainer?.Workout?.Target == TargetType.Meters) ? workoutSettings.WorkoutContainer.Workout.TargetValue : 0;

            this.HideTimeRemaining = (workoutSettings?.WorkoutContainer?.WorkoutRunner?.RunContext.Context == WorkoutContext.Interval);
        }

        private void DoProgressWheelMetricTap()
        {
            // Wraps the index modulo the page count, so with the default count of 2 taps go 0, 1,
            // 0, 1.
            ProgressWheelMetricsIndexVisible.Value =
                (ProgressWheelMetricsIndexVisible.Value + 1)
                % ProgressWheelMetricsCount.Value;
        }

        public IFitnessConsole Console
        {
            // Null when the console service or its active console is null.
            get { return currentConsoleService?.ActiveConsole; }
        }

        public ICommand ProgressWheelMetricTapped => new MvvmCross.Core.ViewModels.MvxCommand(
            new Action(DoProgressWheelMetricTap));

        [DependsOn(nameof(ProgressWheelMetricsIndexVisible))]
        public bool ProgressWheelDistanceMetricsVisible
        {
            get { return ProgressWheelMetricsIndexVisible.Value == 0; }
        }

        [DependsOn(nameof(ProgressWheelMetricsIndexVisible))]
        public bool ProgressWheelTimeMetricsVisible
        {
            get { return ProgressWheelMetricsIndexVisible.Value == 1; }
        }

        /// <summary>
        /// Re-notified through ProgressWheelDistanceMetricsVisible, which in turn depends on the
        /// index, so a tap reaches this property in two steps.
        /// </summary>
        [DependsOn(nameof(ProgressWheelDistanceMetricsVisible))]
        public bool ProgressWheelDistanceRemainingVisible
        {
            get { return !HideDueToTimeGoalBased && ProgressWheelDistanceMetricsVisible; }
        }

        [DependsOn(nameof(ProgressWheelTimeMetricsVisible))]
        public bool ProgressWheelTimeRemainingVisible
        {
            get { return !HideTimeRemaining && ProgressWheelTimeMetricsVisible; }
        }

        public override async Task Init()
        {
            // The unit preference is read before base.Init runs. ConfigureAwait(false) lets the
            // code after each await continue on a thread other than the caller's.
            IsMetric.Value = await settingsRouter.GetIsMetric(false).ConfigureAwait(false);
            await base.Init().ConfigureAwait(false);

            IConsoleConfiguration consoleConfig = workoutSettings?.WorkoutContainer?.ConsoleConfiguration;

            // Comparing with true turns a missing configuration or corner metric into false
            // instead of null.
            CornerMetricVisible.Value =
                consoleConfig?.HudCornerMetric?.MetricIsAppropriateForConsole(
                    localSettings.Console) == true;

            // Both side metrics must exist and suit the console; if either fails, the dual bottom
            // layout is off.
            UseDualBottomMetrics.Value =
                consoleConfig?.HudSideMetric1?.MetricIsAppropriateForConsole(
                    localSettings.Console) == true &&
                consoleConfig?.HudSideMetric2?.MetricIsAppropriateForConsole(
                    localSettings.Console) == true;
        }

        /// <summary>
        /// Returns 0 to 7, counting every HudMetricGroup property that is not null, whichever
        /// positions those are.
        /// </summary>
        private int CountNonNullMetricTypes()
        {
            if (Configuration == null)
            {
                return 0;
            }

            var count = 0;

            count += Configuration.HudMetricGroup1 == null ? 0 : 1;
            count += Configuration.HudMetricGroup2 == null ? 0 : 1;
            count += Configuration.HudMetricGroup3 == null ? 0 : 1;
            count += Configuration.HudMetricGroup4 == null ? 0 : 1;
            count += Configuration.HudMetricGroup5 == null ? 0 : 1;
            count += Configuration.HudMetricGroup6 == null ? 0 : 1;
            count += Configuration.HudMetricGroup7 == null ? 0 : 1;

            return count;
        }
    }
}
