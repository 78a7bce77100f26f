/*
 * Sets up the chart panel the first time its view is shown. It reads the unit preference, splits
 * the chart groups into left and right legend lists, sets the left axis bounds from the console's
 * limits, and builds an elevation scaler when incline is supported or fixed. OnViewShown runs this
 * setup one call at a time on a thread-pool task, and ViewModelInitialized makes every later call
 * return early. The scaler lookups turn a metric's configured scaler type into the matching speed
 * or elevation scaler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Wolf.Core.Controls;
using Wolf.Core.Models;
using Wolf.Core.Services;
using Wolf.Core.Services.Charts;
using Wolf.Core.ViewModels.InWorkout.Header.Pages;
using Wolf.Core.Util;
using Shire.Core.Charts;
using static Shire.Core.FitPro.Console.MetricChange;
using Shire.Core.Services.Charts;
using MvvmCross.FieldBinding;
using UnitConversion;
using fenreVio.Logger;
using Shire.Core.FitPro.Console;

namespace Wolf.Core.ViewModels.InWorkout.HUD {
    public class InWorkoutChartsHudViewModel : BaseHudViewModel {

        public override InWorkoutHeaderHudType PageType {
            get {
                return InWorkoutHeaderHudType.Charts;
            }
        }

        #region OBSERVABLE PROPERTIES

        public readonly INC<bool> IsMetric = new NC<bool>();

        public readonly INC<float> HeartRateMax = new NC<float>(200);
        public readonly INC<float> HeartRateMin = new NC<float>(0);

        /// <summary>
        /// LeftMax and LeftMin keep their default range of 0 to 40 until AsyncOnShow replaces them.
        /// </summary>
        public readonly INC<float> LeftMax = new NC<float>(LeftMaxDefault);
        public readonly INC<float> LeftMin = new NC<float>(LeftMinDefault);

        /// <summary>
        /// Set to true at the end of AsyncOnShow, even when the elevation step failed, so the
        /// legends and bounds are built only once.
        /// </summary>
        public readonly INC<bool> ViewModelInitialized = new NC<bool>();

        /// <summary>
        /// AsyncOnShow appends to these lists and does not clear them first; only Dispose empties
        /// them.
        /// </summary>
        public List<ChartLegendItem> LeftLegendItems = new List<ChartLegendItem>();
        public List<ChartLegendItem> RightLegendItems = new List<ChartLegendItem>();
        
        #endregion

        #region BOILERPLATE
        private readonly IPreferenceResolver preferences;
        /// <summary>
        /// With a single permit, overlapping OnViewShown calls run in sequence instead of building
        /// the legends twice.
        /// </summary>
        private readonly SemaphoreSlim initLock = new SemaphoreSlim(1, 1);
        #endregion

        #region CONSTRUCTOR

        public InWorkoutChartsHudViewModel(ILocalSettings settings, IPreferenceResolver preferences) : base(settings) {
            this.preferences = preferences;
        }

        #endregion

        #region PROPERTIES

        private const float LeftMaxDefault = 40;
        private const float LeftMinDefault = 0;

        public List<HeartRateZoneModel> HRZones { get { return localSettings.WorkoutContainer.HeartRateZones; } }

        public InWorkoutChartDataProvider ChartData { get { return localSettings?.WorkoutContainer?.ChartData; } }
        /// <summary>
        /// This needs ChartData to be non-null, unlike ChartData itself, which tolerates a missing
        /// container.
        /// </summary>
        public IChartLabelUtil XAxisFormatter { get { return ChartData.XAxisFormatter; } }

        public IChartAxisScaler ElevationScaler { get; protected set; }
        public SpeedScaler SpeedScaler { get; protected set; }

        #endregion
        
        #region METHODS

        /// <summary>
        /// Configures this view model on a background thread before a view first loads
        /// </summary>
        public override async Task OnViewShown() {
            // A second caller waits here. When it gets in, ViewModelInitialized is already true
            // and AsyncOnShow returns at once. The finally block releases the lock even if setup
            // throws.
            await initLock.WaitAsync();
            try {
                await Task.Run(AsyncOnShow);
            } finally {
                initLock.Release();
            }
        }

        private async Task AsyncOnShow() {
            //if already initialized, stop
            if (ViewModelInitialized.Value) {
                return;
            }
            IsMetric.Value = await preferences?.IsMetric();
            SpeedScaler = new SpeedScaler(IsMetric.Value);

            //add each metric to the legend
            if (ChartData?.Groups != null) {
                // Groups that are null, or that have DisplayLegend set to false, are skipped.
                foreach (ChartGroupModel group in ChartData.Groups.Where(x => x?.DisplayLegend ?? false)) {
                    // Groups with a blank display name get no legend entry.
                    if (!string.IsNullOrWhiteSpace(group.DisplayName())) {
                        ChartLegendItem legendItem = new ChartLegendItem(group.GroupType, group.DisplayName(), group.GroupColor);
                        if (group.LeftAxis) {
                            LeftLegendItems.Add(legendItem);
                        } else {
                            RightLegendItems.Add(legendItem);
                        }
                    }
                }
            }


            // LEFT AXIS
            IConsoleInfo info = localSettings?.Console?.ConsoleInfo;
            if (info != null) {
                // The console reports its top speed in kph. It is converted to mph for imperial
                // users so the axis bound matches the units shown.
                double maxSpeed = IsMetric.Value ? info.MaxKph : UnitUtil.EnsureMph(SpeedUnit.KilometerPerHour, info.MaxKph);
                double maxRes = info.MaxResistanceLevel;
                int maxGear = info.MaxGear;
                double maxIncline = info.MaxIncline;

                double minIncline = info.MinIncline;
                int minGear = info.MinGear;

                // add a small buffer on the min/max vertical bounds
                LeftMax.Value = (float)Math.Max(Math.Max(Math.Max(maxSpeed, maxGear), maxRes), maxIncline) + 1f;
                // Zero is part of the minimum, so the bottom is never above -1. For example, min
                // gear 1 and min incline -3 give -3 - 1 = -4.
                LeftMin.Value = (float)Math.Min(Math.Min(0.0, minGear), minIncline) - 1f;

            } else {
                // With no console info, the axis falls back to -1 to 1.
                LeftMax.Value = 1f;
                LeftMin.Value = -1.0f;
            }

            //ELEVATION
            if (ChartData?.SupportsIncline?.Value == true || ChartData?.HasFixedIncline?.Value == true) {
                try {
                    double totalDistance = ChartData.PredictedDistance;
                    double minIncline = 0;
                    double maxIncline = 0;
                    // A fixed incline workout is scaled from 0 up to 15% of the predicted
                    // distance. For example, 2000 gives a range of 0 to 300.
                    if (ChartData?.HasFixedIncline?.Value == true) {
                       minIncline = 0;
                        maxIncline = 0.15 * totalDistance;
                    } else {
                        // The console's incline percent limits are scaled by the distance,
                        // defaulting to -5% and 20% when no console info is available. For
                        // example, 1000 gives a range of -50 to 200.
                        minIncline = (localSettings?.Console?.ConsoleInfo?.MinIncline ?? -5.0) / 100.0 * totalDistance;
                        maxIncline = (localSettings?.Console?.ConsoleInfo?.MaxIncline ?? 20.0) / 100.0 * totalDistance;
                    }
                    // Subtracting 1 removes the buffer that was added to LeftMax, but LeftMin is
                    // passed with its buffer still in place.
                    ElevationScaler = new ElevationAxisScaler(LeftMax.Value - 1, LeftMin.Value, maxIncline, minIncline);
                } catch (NullReferenceException e) {
                    Log.Error("Charting", "InWorkoutChartsHudViewModel.AsyncOnShow Null Reff Exception", e);
                }
            }
            

            //ViewModel Ready!
            ViewModelInitialized.Value = true;
        }

        public IChartAxisScaler ScalerForMetric(int metric) {
            // A null model makes the switch value null, and the default branch then returns null.
            // ElevationScaler is also null if it was never built.
            switch (ChartData.MetricModels[metric]?.DataConfig.Scaler) {
                case ChartScalerType.Speed:
                    return SpeedScaler;
                case ChartScalerType.Elevation:
                    return ElevationScaler;
                default:
                    return null;
            }
        }

        public IChartAxisScaler ScaleForCurrent(int current) {
            // This works the same as ScalerForMetric, but indexes CurrentMetrics instead of
            // MetricModels.
            switch (ChartData.CurrentMetrics[current]?.DataConfig.Scaler) {
                case ChartScalerType.Speed:
                    return SpeedScaler;
                case ChartScalerType.Elevation:
                    return ElevationScaler;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Returns true only for metrics whose data type is FixedDiscrete. A missing chart model
        /// returns false.
        /// </summary>
        public bool ShouldReconstructMetric(int metric) {
            ChartMetricModel model = ChartData.MetricModels[metric];
            if (model == null) {
                return false; //if the chart doesn't exist, don't worry about adding the metric to its axis
            }
            return model.DataConfig.DataType == MetricType.FixedDiscrete;
        }

        public override void Dispose() {
            // The base class disposes first; then the legends are emptied and both scalers are
            // dropped.
            base.Dispose();
            LeftLegendItems.Clear();
            RightLegendItems.Clear();

            SpeedScaler = null;
            ElevationScaler = null;
        }
        #endregion
    }
}
