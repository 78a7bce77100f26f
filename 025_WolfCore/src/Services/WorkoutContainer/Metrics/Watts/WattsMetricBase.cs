using System.Collections.Generic;
using Shire.Core.FitPro.Equipment;
using Shire.Core.FitPro.Equipment.Bits;
using Pelrenia.FitPro1.Bits;

namespace Wolf.Core.Services.WorkoutContainer.Metrics.Watts {
    /// <summary>
    /// Power metrics need the Watts bit field and show whole numbers.
    /// </summary>
    public abstract class WattsMetricBase : MetricBase {
        public override IList<BitField> RequiredBitFields => new List<BitField> { BitField.Watts };

        protected override int DecimalDigits => 0;

        protected WattsMetricBase(IWorkoutContainer workoutContainer) : base(workoutContainer) {}
    }
}
