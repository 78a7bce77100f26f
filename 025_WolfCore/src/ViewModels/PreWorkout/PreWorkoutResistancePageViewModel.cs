/*
 * Resistance chart page: takes the processor's resistance series with no elevation profile and no
 * bound multiplier.
 */
namespace Wolf.Core.ViewModels.PreWorkout {
    using System;
    using System.Collections.Generic;
    using Resources;
    using Services;
    using Services.Charts;
    using Shire.Core.Services.Charts;
    using Shire.Core.Util.DataSampling;

    public class PreWorkoutResistancePageViewModel : PreWorkoutGraphPageViewModel {
        public override string Title => AppStrings.preworkout_resistance_graph_title;
        protected override Func<ChartDataProcessor, List<Tuple<double, double>>> DataRetriever => p => p.ResistanceData;
        /// <summary>
        /// For example, resistance 3 to 8 gives a spread of 5 and a margin of 0.5, so the axis runs
        /// from 2.5 to 8.5.
        /// </summary>
        protected override bool CalculateElevationProfile => false;
        protected override double SampleToleranceRatioX => 0.002;
        protected override double SampleToleranceRatioY => 0;

        public PreWorkoutResistancePageViewModel(ILocalSettings localSettings, IPreferenceResolver preferences) : base(localSettings, preferences) {

        }
    }
}
