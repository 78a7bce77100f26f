/*
 * Speed chart page: takes the processor's speed series with no elevation profile and no thinning.
 */
namespace Wolf.Core.ViewModels.PreWorkout {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using fenreVio.Api.DataObjects;
    using MvvmCross.FieldBinding;
    using Resources;
    using Services;
    using Services.Charts;
    using Shire.Core.Services.Charts;
    using Shire.Core.Util.DataSampling;
    using Shire.Core.Util.Units;

    public class PreWorkoutSpeedPageViewModel : PreWorkoutGraphPageViewModel {
        public override string Title => AppStrings.preworkout_speed_graph_title;
        /// <summary>
        /// Keeps each X value and passes each speed through UnitUtil.Ensure from Mps to Kph or Mph.
        /// The unit comes from localSettings.IsMetric, not from the IsMetric value that the base
        /// class reads from preferences.
        /// </summary>
        protected override Func<ChartDataProcessor, List<Tuple<double, double>>> DataRetriever => p => p.SpeedData.Select(x => new Tuple<double, double>(x.Item1, UnitConversion.UnitUtil.Ensure(UnitConversion.SpeedUnit.Mps, localSettings.IsMetric ? UnitConversion.SpeedUnit.Kph : UnitConversion.SpeedUnit.Mph, x.Item2))).ToList();
        protected override bool CalculateElevationProfile => false;
        /// <summary>
        /// Both ratios are 0, so SampleData gets zero tolerance on each axis.
        /// </summary>
        protected override double SampleToleranceRatioX => 0;
        protected override double SampleToleranceRatioY => 0;

        public PreWorkoutSpeedPageViewModel(ILocalSettings localSettings, IPreferenceResolver preferences) : base(localSettings, preferences) {}
    }
}
