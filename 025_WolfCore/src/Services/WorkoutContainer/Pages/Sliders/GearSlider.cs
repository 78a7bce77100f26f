/*
 * Slider for the console's gear, moving in whole steps between the console's minimum and maximum
 * gear and sending each requested gear to the console as an integer.
 */
namespace Wolf.Core.Services.WorkoutContainer.Pages.Sliders
{
    using Shire.Core.FitPro.Console;
    using Wolf.Core.Resources;

    public class GearSlider : WorkoutSliderBase
    {
        public override string DisplayPrecision => "0";

        public override string MetricLabel => AppStrings.resistance;

        public override double MetricStepInterval => 1;

        public override MetricChange.MetricType MetricType => MetricChange.MetricType.Gear;

        public override double CurrentMetric
        {
            get
            {
                // Falls back to 0 when the container, the console or the gear data is missing.
                return this.workoutContainer?.Console?.LatestBasicInfo.Gear?.CurrentGear ?? 0;
            }
        }

        public override bool RequiresGear => true;

        protected override System.Action<double, bool> UpdateControl => this.UpdateGear;

        /// <summary>
        /// Unlike CurrentMetric, a missing gear reading counts as gear 1 here.
        /// </summary>
        protected override double LatestBasicInfoMetric => this.workoutContainer.Console.LatestBasicInfo.Gear?.CurrentGear ?? 1;

        public GearSlider(IWorkoutContainer container) : base(container)
        {
            this.Minimum = this.workoutContainer.Console.ConsoleInfo.MinGear;
            this.Maximum = this.workoutContainer.Console.ConsoleInfo.MaxGear;

            this.MetricValue = this.Minimum;

            this.UpdateWithCurrentState();
        }

        protected override void UpdateWithCurrentState()
        {
            // Without gear data the slider keeps its starting value of Minimum instead of taking
            // the fallback gear.
            if (this.workoutContainer.Console.LatestBasicInfo.Gear != null)
            {
                this.UpdateValue(this.LatestBasicInfoMetric);
            }
        }

        private void UpdateGear(double newValue, bool userInitiated)
        {
            // ClampAndRound rounds requests to whole steps of 1, so the cast does not drop a
            // fraction.
            workoutContainer.Console.SetGear((int)newValue, userInitiated);
        }
    }
}
