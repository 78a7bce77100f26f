/*
 * Builds the data and axis bounds for a chart page shown before a workout. Subclasses choose which
 * series to take from a ChartDataProcessor, how finely to sample it, a multiplier for the value
 * bounds, and whether to add an elevation profile. InitializeChart runs the whole build on a
 * background task, fills Data and optionally AlternateData, and sets ChartInitialized only after
 * every step has succeeded. The processor is disposed when the build ends, whether it succeeds or
 * fails.
 */
namespace Wolf.Core.ViewModels.PreWorkout {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using fenreVio.Api.DataObjects;
    using fenreVio.Collections;
    using fenreVio.Logger;
    using MvvmCross.Core.ViewModels;
    using MvvmCross.FieldBinding;
    using Services;
    using Services.Charts;
    using Shire.Core.Charts;
    using Shire.Core.Services.Charts;
    using Shire.Core.Util;
    using Shire.Core.Util.DataSampling;

    public abstract class PreWorkoutGraphPageViewModel : BaseViewModel, IPreWorkoutGraphPageViewModel {
        protected abstract bool CalculateElevationProfile { get; }
        protected abstract Func<ChartDataProcessor, List<Tuple<double, double>>> DataRetriever { get; }
        protected IPreferenceResolver preferences;
        protected abstract double SampleToleranceRatioX { get; }
        protected abstract double SampleToleranceRatioY { get; }
        public readonly INC<bool> ChartInitialized = new NC<bool>();
        public readonly INCList<Tuple<double, double>> DataPoints = new NCList<Tuple<double, double>>();
        public IChartAxisScaler ElevationScalar { get; set; }
        public readonly INC<double> MaxValue = new NC<double>();
        protected virtual double MinMaxValueMultiplier => 1;
        public readonly INC<double> MinValue = new NC<double>();
        public readonly INC<double> MaxXValue = new NC<double>();
        public readonly INC<bool> IsMetric = new NC<bool>();
        public abstract string Title { get; }
        public ChartDataCollection Data = new ChartDataCollection();
        public ChartDataCollection AlternateData = new ChartDataCollection();
        public IChartLabelUtil XAxisFormatter { get; protected set; }
        public ImprovedObservableCollection<string> Labels = new ImprovedObservableCollection<string>();
        protected override bool MonitorsForWorkoutStart => false;

        protected PreWorkoutGraphPageViewModel(ILocalSettings localSettings, IPreferenceResolver preferences) : base(localSettings) {
            this.preferences = preferences;
        }

        protected override void InitFromBundle(IMvxBundle parameters) {
            base.InitFromBundle(parameters);
        }

        /// <summary>
        /// Task.Run with an async delegate is awaited until CreateChart finishes, so callers see
        /// the chart fully built on return. Failures are logged inside and do not reach the caller.
        /// </summary>
        public async Task InitializeChart(Workout workout) {
            await Task.Run(() => CreateChart(workout));
        }

        private async Task CreateChart(Workout workout) {
            ChartDataProcessor chartDataProcessor = null;
            try {
                IsMetric.Value = await preferences.IsMetric();
                var userWeight = await preferences.UserWeightKgs();
                var userHeight = await preferences.UserHeightMeters();
                chartDataProcessor = new ChartDataProcessor(workout, IsMetric.Value, localSettings.Console, userWeight, userHeight);
                XAxisFormatter = new WorkoutChartLabelUtil(workout.Target);
                MaxXValue.Value = workout.TargetValue;
                await chartDataProcessor.ProcessControls();
                // The chosen series is thinned by SampleData using the subclass's X and Y
                // tolerance ratios.
                DataPoints.Value = DataRetriever(chartDataProcessor).SampleData(SampleToleranceRatioX, SampleToleranceRatioY);

                var min = 0.0;
                var max = 0.0;
                var delta = 0.0;

                // The bounds are floored and ceiled after multiplying by MinMaxValueMultiplier.
                // For example, values 0.01 to 0.05 with multiplier 100 give min 1 and max 5.
                if (DataPoints.Value.Count > 0) {
                    min = Math.Floor(DataPoints.Value.Min(p => p.Item2) * MinMaxValueMultiplier);
                    max = Math.Ceiling(DataPoints.Value.Max(p => p.Item2) * MinMaxValueMultiplier);
                    delta = Math.Abs(max - min);
                }

                // The spread is at least 1, so the margin is never zero. An empty series gives a
                // MinValue of -0.1 and a MaxValue of 1.1. A flat series at 3 gives 2.9 and 4.1,
                // because spreads under 1.5 add 1 at the top.
                delta = Math.Max(delta, 1);
                var margin = delta * 0.1;
                MinValue.Value = min - margin;
                MaxValue.Value = max + margin + (max - min < 1.5 ? 1 : 0);

                if (CalculateElevationProfile) {
                    // Incline limits are divided by 100 and multiplied by the predicted distance.
                    // For example, 15 over 2000 gives an elevation of 300.
                    var minElevationDistance = (localSettings.Console.ConsoleInfo.MinIncline / 100) * chartDataProcessor.PredictedDistance;
                    var maxElevationDistance = (localSettings.Console.ConsoleInfo.MaxIncline / 100) * chartDataProcessor.PredictedDistance;
                    // The top bound is passed minus the extra unit when one was added to
                    // MaxValue above.
                    ElevationScalar = new ElevationAxisScaler(MaxValue.Value - (max - min < 1.5 ? 1 : 0), MinValue.Value, maxElevationDistance, minElevationDistance);
                    
                    // Starts the elevation profile at the origin so the alternate series begins at
                    // zero.
                    chartDataProcessor.PredictedElevationProfile.Insert(0, Tuple.Create(0.0, 0.0)); //add a point at 0
                    AlternateData.AddRange(chartDataProcessor.PredictedElevationProfile.SampleData(SampleToleranceRatioX, SampleToleranceRatioY));
                    Data.AddRange(DataPoints.Value);
                } else {
                    Data.AddRange(DataPoints.Value);
                }

                // Set before the processor is disposed; on an exception this line is skipped and
                // ChartInitialized is left as it was.
                ChartInitialized.Value = true;
                chartDataProcessor?.Dispose();
                chartDataProcessor = null;
            } catch (Exception ex) {
                Log.Error("Charting", "PreWorkoutGraphPageViewModel -> chart not initialized correctly", ex);
                chartDataProcessor?.Dispose();
            }
        }
    }
}
