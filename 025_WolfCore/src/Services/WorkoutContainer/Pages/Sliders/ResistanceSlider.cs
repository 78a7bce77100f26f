/*
 * Slider for the console's resistance level, moving in whole levels between the console's minimum
 * and maximum resistance and sending each request straight to the console.
 */
namespace Wolf.Core.Services.WorkoutContainer.Pages.Sliders
{
    using Shire.Core.FitPro.Console;
    using Wolf.Core.Resources;

    public partial class ResistanceSlider : WorkoutSliderBase
    {
        public override string DisplayPrecision => "0";

        public override string MetricLabel => AppStrings.resistance;

        public override double MetricStepInterval => 1;

        public override MetricChange.MetricType MetricType => MetricChange.MetricType.Resistance;

        public override double CurrentMetric
        {
            get
            {
                // Falls back to 0 when the container or the console is missing.
                return this.workoutContainer?.Console?.LatestBasicInfo.Resistance ?? 0;
            }
        }

        public override bool RequiresResistance => true;

        protected override System.Action<double, bool> UpdateControl => this.UpdateResistance;

        protected override double LatestBasicInfoMetric => this.workoutContainer.Console.LatestBasicInfo.Resistance;

        public ResistanceSlider(IWorkoutContainer container) : base(container)
        {
            // If the console's limits are fractional, the casts truncate them toward zero.
            this.Minimum = (int)this.workoutContainer.Console.ConsoleInfo.MinResistanceLevel;
            this.Maximum = (int)this.workoutContainer.Console.ConsoleInfo.MaxResistanceLevel;

            // Minimum serves only as a starting value; UpdateWithCurrentState overwrites it with
            // the latest resistance reading.
            this.MetricValue = this.Minimum;

            this.UpdateWithCurrentState();
        }

        /// <summary>
        /// Sends the requested value (already in the console's units) to the console.
        /// </summary>
        private void UpdateResistance(double newValue, bool userInitiated)
        {
            workoutContainer.Console.SetResistance(newValue, userInitiated);
        }
    }
}
