/*
 * Shows an estimated calories-per-hour rate for the connected console. SetSubscription chooses
 * which console metric changes trigger a refresh. On treadmill-type machines that is speed, last
 * speed, grade, resistance and calorie changes; on other machines it is watts changes. Each
 * change's current value goes to SetValues, which shows "0" when the workout, the latest basic
 * info, the warmup/cooldown value or the value itself is missing. Otherwise it asks
 * CaloriesOverTime for one hour's worth of calories. CaloriesOverTime picks a CalorieFormulas
 * routine by machine type and returns 0 for any machine type it does not list.
 */
using System;
using Pelrenia.Core.Util;
using System.Linq;
using Acr.DeviceInfo;
using Shire.Core.FitPro.Console;
using Shire.Core.FitPro.Equipment.DataObjects;
using Shire.Core.Util;
using Shire.Core.Util.Extensions;
using UnitConversion;
using Wolf.Core.Resources;
using System.Reactive.Linq;
using Pelrenia.Core.Util.Calories;
using Pelrenia.Core;
using Pelrenia.Core.Util;

namespace Wolf.Core.Services.WorkoutContainer.Metrics.Calories
{
    public class CaloriesPerHourMetric : CaloriesMetricBase
    {
        /// <summary>
        /// Seconds in one hour (3600). Passing this as the duration to CaloriesOverTime turns a
        /// calorie formula into a per-hour rate.
        /// </summary>
        private const int OneHourSeconds = 60*60;
        /// <summary>
        /// Falls back to ConsoleType.None when any link in the chain is null, which sends
        /// CaloriesOverTime to its default result of 0.
        /// </summary>
        private ConsoleType ConsoleType => this.workoutContainer?.Console?.ConsoleInfo?.MachineType ?? ConsoleType.None;

        public override IconType Icon => IconType.CaloriesPerHour;

        protected override MetricChange.MetricType MetricTarget => MetricChange.MetricType.Cal;

        public CaloriesPerHourMetric(IWorkoutContainer workoutContainer) : base(workoutContainer)
        {

        }

        protected override void SetSubscription()
        {
            // On treadmill machines the emitted value only triggers a refresh. CaloriesOverTime
            // ignores it and reads speed and grade from LatestBasicInfo instead.
            if (this.workoutContainer?.Console?.ConsoleInfo?.MachineType == ConsoleType.Tred ||
                this.workoutContainer?.Console?.ConsoleInfo?.MachineType == ConsoleType.Treadmill)
            {
                //These pieces of equipment need to use last state stats to calculate calories per hour because calories
                //don't update as often as other metrics (ie. speed)
                this.sub = this.workoutContainer?.Console?.WhenMetricChanged
                    ?.Where(x =>
                        x.Metric == MetricChange.MetricType.Speed ||
                        x.Metric == MetricChange.MetricType.MphLast ||
                        x.Metric == MetricChange.MetricType.Grade ||
                        x.Metric == MetricChange.MetricType.Resistance ||
                        x.Metric == MetricChange.MetricType.Cal
                    )
                    ?.Select(x => x.Current)
                   ?.SubscribeWithErrorLogging(x => this.SetValues(x));
            } 
            else
            {
                // On other machines the watts reading passed in becomes the value used by the
                // bike, rower and elliptical formulas.
                this.sub = this.workoutContainer?.Console?.WhenMetricChanged
                    ?.Where(x => x.Metric == MetricChange.MetricType.Watts)
                    ?.Select(x => x.Current)
                    ?.SubscribeWithErrorLogging(x => this.SetValues(x));
            }
        }

        protected override void SetLabels()
        {
            this.Label = AppStrings.flipper_calories_per_hour;
            this.SubtitleLabel = AppStrings.flipper_per_hr;
        }

        protected override void UpdateMediumLabel()
        {
            this.MediumLabel = this.Label;
        }

        protected override void SetValues(double? value = null)
        {
            // Checks run in this order and each returns early with "0". A missing workout or
            // missing console info never reaches CaloriesOverTime, which reads consoleBasicInfo
            // without a null check.
            if (this.workoutContainer?.Workout == null)
            {
                this.Metric = "0";
                return;
            }

            if (this.workoutContainer.Console?.LatestBasicInfo == null)
            {
                this.Metric = "0";
                return;
            }

            if (this.WarmupCooldownValueNotAvailable())
            {
                this.Metric = "0";
                return;
            }

            // A null value, as from a call with the default argument, also shows "0" on
            // treadmills, even though their formula does not use the value.
            if (!value.HasValue)
            {
                this.Metric = "0";
                return;
            }

            var current = this.CaloriesOverTime(this.workoutContainer?.Console?.LatestBasicInfo, OneHourSeconds, value.Value);
            this.Metric = this.MetricString(current);
        }

        public double CaloriesOverTime(IConsoleBasicInfo consoleBasicInfo, double seconds, double value)
        {
            switch (this.ConsoleType)
            {
                case ConsoleType.Tred:
                case ConsoleType.Treadmill:
                    // The console's Kph reading goes through UnitUtil.Ensure with the Kph and Mps
                    // units before it is passed, with grade, to the running formula.
                    var kph = UnitUtil.Ensure(SpeedUnit.Kph, SpeedUnit.Mps, consoleBasicInfo.Kph, -1);
                    var grade = consoleBasicInfo.Grade;
                    return CalorieFormulas.Running(this.workoutContainer.UserWeightKgs, seconds, kph, grade);
                case ConsoleType.Bike:
                case ConsoleType.SpinBike:
                case ConsoleType.SelfPoweredBike:
                    return CalorieFormulas.Bike(this.workoutContainer.UserWeightKgs, seconds, value);
                case ConsoleType.Rower:
                    // The rower formula takes no user weight, only the duration and the watts
                    // value.
                    return CalorieFormulas.Rower(seconds, value);
                case ConsoleType.Elliptical:
                case ConsoleType.Orbital:
                case ConsoleType.HEAElliptical:
                case ConsoleType.SelfPoweredElliptical:
                    return CalorieFormulas.Elliptical(this.workoutContainer.UserWeightKgs, seconds, value);
                case ConsoleType.VerticalElliptical:
                    return CalorieFormulas.VerticalElliptical(this.workoutContainer.UserWeightKgs, seconds, value);
            }

            // Reached for None and any machine type not listed above.
            return 0;
        }
    }
}
