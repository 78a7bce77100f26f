/*
 * Base for resistance metrics: whole-number display by default, plus a flag that the equipment
 * must support resistance.
 */
namespace Wolf.Core.Services.WorkoutContainer.Metrics.Resistance {
    public abstract class ResistanceMetricBase : MetricBase {
        protected override int DecimalDigits => 0;

        public override bool RequiresResistance => true;

        public ResistanceMetricBase(IWorkoutContainer workoutContainer) : base(workoutContainer) {}
    }
}
