/*
 * Incline chart page: uses the processor's incline series with an elevation profile.
 */
namespace Wolf.Core.ViewModels.PreWorkout {
    using System;
    using System.Collections.Generic;
    using fenreVio.Api.DataObjects;
    using MvvmCross.FieldBinding;
    using Resources;
    using Services;
    using Services.Charts;
    using Shire.Core.Services.Charts;
    using Shire.Core.Util.DataSampling;

    public class PreWorkoutInclinePageViewModel : PreWorkoutGraphPageViewModel {
        public override string Title => AppStrings.preworkout_incline_graph_title;
        protected override Func<ChartDataProcessor, List<Tuple<double, double>>> DataRetriever => p => p.InclineData;
        protected override bool CalculateElevationProfile => true;
        /// <summary>
        /// Only the axis bounds are computed on values times 100; the plotted points are not
        /// scaled. For example, 0.02 to 0.06 gives min 2, max 6 and a MinValue of 1.6.
        /// </summary>
        protected override double MinMaxValueMultiplier => 100;
        /// <summary>
        /// X is sampled with a ratio of 0.002 and Y with 0.
        /// </summary>
        protected override double SampleToleranceRatioX => 0.002;
        protected override double SampleToleranceRatioY => 0;

        public PreWorkoutInclinePageViewModel(ILocalSettings localSettings, IPreferenceResolver preferences) : base(localSettings, preferences) { }
    }
}
