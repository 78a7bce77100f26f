/*
 * Base for cadence metrics, which all need the Rpm bit field and show whole numbers.
 */
using System.Collections.Generic;
using Shire.Core.FitPro.Equipment;
using Shire.Core.FitPro.Equipment.Bits;
using Pelrenia.FitPro1.Bits;

namespace Wolf.Core.Services.WorkoutContainer.Metrics.RPM {
    public abstract class RPMMetricBase : MetricBase {
        /// <summary>
        /// A new list is built on each read.
        /// </summary>
        public override IList<BitField> RequiredBitFields => new List<BitField> { BitField.Rpm };

        protected override int DecimalDigits => 0;

        protected RPMMetricBase(IWorkoutContainer workoutContainer) : base(workoutContainer) { }
    }
}
