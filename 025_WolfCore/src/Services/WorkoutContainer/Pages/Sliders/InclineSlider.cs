/*
 * Slider for the console's incline, moving in half steps between the console's minimum and maximum
 * incline and shown with one decimal place. Its label names a unit that depends on the machine
 * type.
 */
namespace Wolf.Core.Services.WorkoutContainer.Pages.Sliders
{
    using Shire.Core.FitPro.Console;
    using Shire.Core.FitPro.Equipment.DataObjects;
    using Wolf.Core.Resources;
using Pelrenia.Core;

    public partial class InclineSlider : WorkoutSliderBase
    {
        public override string DisplayPrecision => "0.0";

        /// <summary>
        /// Set once in the constructor, because the unit depends on the console's machine type.
        /// </summary>
        public override string MetricLabel { get; }

        /// <summary>
        /// Requested values are rounded to multiples of 0.5, so 3.7 becomes 3.5.
        /// </summary>
        public override double MetricStepInterval => 0.5;

        public override MetricChange.MetricType MetricType => MetricChange.MetricType.Incline;

        public override double CurrentMetric
        {
            get
            {
                // Falls back to 0 when the container or the console is missing.
                return this.workoutContainer?.Console?.LatestBasicInfo.Grade ?? 0;
            }
        }

        public override bool RequiresIncline => true;

        protected override System.Action<double, bool> UpdateControl => this.UpdateIncline;

        protected override double LatestBasicInfoMetric => this.workoutContainer.Console.LatestBasicInfo.Grade;
        
        public InclineSlider(IWorkoutContainer container) : base(container)
        {
            this.Minimum = this.workoutContainer.Console.ConsoleInfo.MinIncline;
            this.Maximum = this.workoutContainer.Console.ConsoleInfo.MaxIncline;

            // Starts at Minimum so the slider holds a valid value before any reading exists;
            // UpdateWithCurrentState then replaces it with the console's latest grade.
            this.MetricValue = this.Minimum;
            // A reclining machine's incline is labelled in degrees, other machines' (a treadmill's grade) in percent.
            string label = container.Console.ConsoleInfo.MachineType == ConsoleType.Recline ?
                           AppStrings.degrees :
                           AppStrings.percent;

            this.MetricLabel = string.Format(AppStrings.workout_incline_label, label);

            this.UpdateWithCurrentState();
        }

        /// <summary>
        /// Sends the requested value (already in the console's units) to the console.
        /// </summary>
        private void UpdateIncline(double newValue, bool userInitiated)
        {
            workoutContainer.Console.SetIncline(newValue, userInitiated);
        }
    }
}
