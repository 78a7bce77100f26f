/*
 * Slider for speed that works in kph or mph, depending on the container's IsMetric setting, while
 * requests always reach the console in kph. The base class calls ConvertValueToConsole before
 * sending a request and ConvertValueFromConsole on each console reading. As a result MetricValue,
 * Minimum and Maximum stay in the user's unit.
 */
namespace Wolf.Core.Services.WorkoutContainer.Pages.Sliders
{
    using Shire.Core.FitPro.Console;
    using UnitConversion;
    using Wolf.Core.Resources;

    public partial class SpeedSlider : WorkoutSliderBase
    {
        public override double MetricStepInterval => 0.1;

        public override string DisplayPrecision => "0.0";

        public override string MetricLabel
        {
            get
            {
                // Only an explicit true selects kph; a missing container shows mph.
                return this.workoutContainer?.IsMetric == true ? AppStrings.kph : AppStrings.mph;
            }
        }

        public override MetricChange.MetricType MetricType => MetricChange.MetricType.Speed;
        public override double CurrentMetric
        {
            get
            {
                // Returns the console's latest reading as reported, in kph.
                return this.workoutContainer?.Console?.LatestBasicInfo.Kph ?? 0;
            }
        }

        public override bool RequiresKph => true;

        protected override System.Action<double, bool> UpdateControl => this.UpdateSpeed;

        protected override double LatestBasicInfoMetric => this.workoutContainer.Console.LatestBasicInfo.Kph;

        public SpeedSlider(IWorkoutContainer container) : base(container)
        {
            // The bounds must be set before MetricValue, since MetricValue starts at Minimum.
            this.UpdateMetricVsStandard(container.IsMetric);

            // Set defaults.
            this.MetricValue = this.Minimum;

            this.UpdateWithCurrentState();
        }

        protected override double ConvertValueToConsole(double val)
        {
            if (!this.workoutContainer.IsMetric)
            {
                val = UnitUtil.EnsureKph(SpeedUnit.mph, val);
            }

            return val;
        }

        protected override double ConvertValueFromConsole(double val)
        {
            if (!this.workoutContainer.IsMetric)
            {
                val = UnitUtil.EnsureMph(SpeedUnit.kph, val);
            }

            return val;
        }

        protected void UpdateMetricVsStandard(bool isMetric)
        {
            // The console reports its limits in kph, so for a non-metric container they are
            // converted to mph before becoming the slider's bounds.
            this.Minimum = isMetric ? this.workoutContainer.Console.ConsoleInfo.MinKph : UnitUtil.EnsureMph(SpeedUnit.kph, this.workoutContainer.Console.ConsoleInfo.MinKph);
            this.Maximum = isMetric ? this.workoutContainer.Console.ConsoleInfo.MaxKph : UnitUtil.EnsureMph(SpeedUnit.kph, this.workoutContainer.Console.ConsoleInfo.MaxKph);
        }

        /// <summary>
        /// Sends the requested value (already in the console's units) to the console.
        /// </summary>
        private void UpdateSpeed(double newValue, bool userInitiated)
        {
            workoutContainer.Console.SetKph(newValue, userInitiated);
        }
    }
}
