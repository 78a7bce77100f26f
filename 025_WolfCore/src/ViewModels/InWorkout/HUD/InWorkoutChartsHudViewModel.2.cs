/*
 * Prepares the in-workout charts HUD: it splits legend groups between the left and right axes,
 * derives the left-axis range from the console's limits, builds speed and elevation scalers, and
 * sets heart-rate zones and axis bounds. Chart data comes from the workout container through
 * ChartData. Init does this work once, guarded by ViewModelInitialized, and subscribes to max
 * heart-rate changes at its end. hrMax is shared by SetUpHRZones, which sets it, and
 * OnMaxHeartRateChanged, which can only raise it. The scaler lookups return whatever Init built,
 * so they give null for scalers it never created, and Dispose clears the legends, scalers,
 * subscription and handlers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using fenreVio.Api;
using fenreVio.Api.DataObjects;
using fenreVio.Collections;
using fenreVio.Logger;
using MvvmCross.FieldBinding;
using Pelrenia.Core;
using Pelrenia.Core.Console;
using Shire.Core.Charts;
using Shire.Core.Services;
using Shire.Core.Services.Charts;
using Pelrenia.Core.HeartRate;
using Wolf.Core.Controls;
using Wolf.Core.Services.Charts;
using Wolf.Core.Models;
using Wolf.Core.Services;
using Wolf.Core.Services.Theming;
using Wolf.Core.Services.WorkoutContainer.Configurations;
using Wolf.Core.ViewModels.InWorkout.Header.Pages;
using System.Reactive.Linq;
using Wolf.Core.ViewModels.InWorkout.HUD;
using Shire.Core.Ble.HeartRate;
using Shire.Core.PropertyDependency.Attributes;

namespace Wolf.Core.ViewModels.InWorkout.Hud
{
    public class InWorkoutChartsHudViewModel : BaseHudViewModel
    {
        /// <summary>
        /// Starting left-axis range; Init always replaces LeftMax and LeftMin, either from console
        /// limits or with -1..1.
        /// </summary>
        private const float LeftMaxDefault = 40.0F;
        private const float LeftMinDefault = 0.0F;

        /// <summary>
        /// Used as hrMax when no user heart-rate settings are available.
        /// </summary>
        private const int HRMaxDefault = 185;

        /// <summary>
        /// Headroom added above hrMax for the heart-rate axis, e.g. 185 + 15 gives an upper bound
        /// of 200.
        /// </summary>
        private const int HRYAxisBufferZone = 15;

        /// <summary>
        /// Highest max heart rate known so far: first set by SetUpHRZones, afterwards only raised
        /// by OnMaxHeartRateChanged.
        /// </summary>
        private int hrMax;

        private int hrMin;
        /// <summary>
        /// Created at the end of Init and disposed in Dispose.
        /// </summary>
        private IDisposable maxHeartRateChangedSub;

        private readonly ISettingsRouter settingsRouter;
        private readonly IFenrevioApiService api;
        private readonly IHRTrainingService hrTrainingService;
        private readonly IWorkoutFeatureService workoutFeatureService;
        private readonly IHeartRateHelper heartRateHelper;

        public List<ChartLegendItem> LeftLegendItems { get; } = new List<ChartLegendItem>();

        public List<ChartLegendItem> RightLegendItems { get; } = new List<ChartLegendItem>();

        #region UI Bound Properties

        public readonly INC<bool> IsMetric = new NC<bool>();

        public readonly INC<IReadOnlyList<UserHeartRateZone>> HRZones =
            new NC<IReadOnlyList<UserHeartRateZone>>();

        /// <summary>
        /// Heart-rate axis range as (min, max); starts at (0, 200) and is later recomputed as (0,
        /// hrMax + HRYAxisBufferZone).
        /// </summary>
        public readonly INC<(int, int)> HRBounds = new NC<(int, int)>((0, 200));

        public readonly INC<float> LeftMax = new NC<float>(LeftMaxDefault);

        public readonly INC<float> LeftMin = new NC<float>(LeftMinDefault);

        public readonly INC<bool> ViewModelInitialized = new NC<bool>();

        [DependsOn(nameof(ViewModelInitialized))]
        public override InWorkoutHeaderHudType PageType => InWorkoutHeaderHudType.Charts;

        #endregion

        #region Bindings

        public int HrMax => hrMax;

        [DependsOn(nameof(InWorkoutChartDataProvider.HRPredictedModelEnabled))]
        public bool ShowHRZoneLabels => (ChartData?.HRPredictedModelEnabled?.Value == true && IsHeartRateZoneFeatureEnabled) || ChartData?.HeartRateEnabled?.Value == true;

        public bool IsHeartRateZoneFeatureEnabled { get; private set; }

        public InWorkoutChartDataProvider ChartData => workoutSettings?.WorkoutContainer?.ChartData;

        /// <summary>
        /// Falls back to the light theme when no theme service resolves.
        /// </summary>
        public Theme CurrentTheme => MvvmCross.Platform.Mvx.TryResolve(out IThemeService themeService) ? themeService.AppTheme : Theme.Light;

        public IChartLabelUtil XAxisFormatter
        {
            get
            {
                var x = ChartData?.XAxisFormatter;

                // Substitutes a formatter for an unknown target type, so the binding gets a
                // formatter even without chart data.
                if (x == null)
                {
                    x = new WorkoutChartLabelUtil(Workout.TargetType.Unknown);
                }

                return x;
            }
        }

        public ChartMetricModel HRPredictedModel
        {
            get
            {
                return ChartData?.HRPredictedModel;
            }
        }

        public IChartAxisScaler ElevationScaler { get; protected set; }

        public SpeedScaler SpeedScaler { get; protected set; }

        public Shire.Core.FitPro.Console.FenreVioProConsole Console => currentConsoleService?.ActiveConsole;
        #endregion

        public InWorkoutChartsHudViewModel(ILocalSettings settings, ISettingsRouter settingsRouter, IFenrevioApiService api, IHRTrainingService hrTrainingService, IWorkoutFeatureService workoutFeatureService, IHeartRateService heartRateService)
            : base(settings)
        {
            // The try/finally makes sure RegisterChangeHandlers runs even if reading
            // heartRateService.HeartRate throws; the exception still propagates.
            try
            {
                this.settingsRouter = settingsRouter;
                this.api = api;
                this.hrTrainingService = hrTrainingService;
                this.workoutFeatureService = workoutFeatureService;
                this.heartRateHelper = heartRateService.HeartRate;
            }
            finally
            {
                RegisterChangeHandlers();
            }
        }

        public override async Task Init()
        {
            Log.Info("Charting", $"{nameof(ViewModelInitialized)} is null: {ViewModelInitialized == null}");
            // Runs the setup only once; the flag is set only after every step below has finished.
            if (!ViewModelInitialized.Value)
            {
                await base.Init();

                Log.Info("Charting", $"{nameof(IsMetric)} is null: {IsMetric == null}");
                IsMetric.Value = await settingsRouter.GetIsMetric().ConfigureAwait(false);
                // Built only after the unit setting is loaded, because the scaler takes the metric
                // flag.
                SpeedScaler = new SpeedScaler(IsMetric.Value);

                //Init line charts
                if (ChartData?.Groups != null)
                {
                    // A group gets a legend item only if it asks for a legend and has a non-blank
                    // display name; LeftAxis decides which list it joins.
                    foreach (var group in ChartData.Groups.Where(x => x?.DisplayLegend ?? false))
                    {
                        if (!string.IsNullOrWhiteSpace(group.DisplayName()))
                        {
                            var group1 = new ChartLegendItem(group.GroupType, group.DisplayName(), group.GroupColor);
                            if (group.LeftAxis)
                            {
                                LeftLegendItems.Add(group1);
                            }
                            else
                            {
                                RightLegendItems.Add(group1);
                            }
                        }
                    }
                }

                IConsoleInfo consoleInfo = currentConsoleService?.ActiveConsole?.ConsoleInfo;
                Log.Info("Charting", $"{nameof(LeftMax)} is null: {LeftMax == null}");
                Log.Info("Charting", $"{nameof(LeftMin)} is null: {LeftMin == null}");
                if (consoleInfo != null)
                {
                    //maximum is the highest possible value + 1
                    float num = (float)Math.Max(Math.Max(Math.Max(IsMetric.Value ? consoleInfo.MaxKph : UnitConversion.UnitUtil.EnsureMph(UnitConversion.SpeedUnit.KilometersPerHour, consoleInfo.MaxKph), (double)consoleInfo.MaxGear), (double)consoleInfo.MaxResistanceLevel), consoleInfo.MaxIncline) + 1f;
                    // Clamps min gear to at most 0, takes the lower of that and min incline, then
                    // subtracts one. For example, MinGear 1 and MinIncline -3 give -4.
                    float num2 = (float)Math.Min((double)Math.Min(0, consoleInfo.MinGear), consoleInfo.MinIncline) - 1f;

                    LeftMax.Value = num;
                    LeftMin.Value = num2;
                }
                else
                {
                    // Without console info the left axis gets a narrow -1..1 range.
                    LeftMax.Value = 1f;
                    LeftMin.Value = -1f;
                }

                Log.Info("Charting", $"{nameof(ChartData.SupportsIncline)} is null: {ChartData?.SupportsIncline == null}");
                Log.Info("Charting", $"{nameof(ChartData.HasFixedIncline)} is null: {ChartData?.HasFixedIncline == null}");
                if (ChartData?.SupportsIncline?.Value == true || ChartData?.HasFixedIncline?.Value == true)
                {
                    try
                    {
                        //Init elevation axis scaler

                        double predictedDistance = ChartData.PredictedDistance;
                        double min; //in m (can be negative)
                        double max; //in m

                        // With a fixed incline, or no predicted distance, elevation spans from 0
                        // up to 15% of the distance.
                        if (ChartData?.HasFixedIncline?.Value == true || predictedDistance.Equals(0.0))
                        {
                            if (predictedDistance.Equals(0.0))
                            {
                                // The estimate is in miles and is converted to meters; if it is
                                // null, casting it to double throws InvalidOperationException,
                                // which the catch below logs, and ElevationScaler stays unset.
                                predictedDistance = UnitConversion.UnitUtil.EnsureMeters(UnitConversion.DistanceUnit.Miles,
                                    (double)(workoutSettings?.WorkoutContainer?.Workout?.Estimates?.Distance));
                            }

                            min = 0;
                            max = 0.15 * predictedDistance;
                        }
                        else
                        {
                            // Otherwise the console's incline percentages (default -5 and 20) are
                            // applied to the distance. For example, 10000 m with incline -6..15
                            // gives -600..1500 m.
                            min = (currentConsoleService?.ActiveConsole?.ConsoleInfo?.MinIncline ?? -5) / 100.0
                                * predictedDistance;
                            max = (currentConsoleService?.ActiveConsole?.ConsoleInfo?.MaxIncline ?? 20) / 100.0
                                * predictedDistance;
                        }


                        // LeftMax - 1 removes the one unit of headroom added above, while LeftMin
                        // is passed unchanged.
                        ElevationScaler = new ElevationAxisScaler(LeftMax.Value - 1, LeftMin.Value,
                            max, min, false);
                    }
                    catch (Exception e) when (e is NullReferenceException || e is InvalidOperationException)
                    {
                        Log.Error("Charting",
                            "InWorkoutChartsHudViewModel.AsyncOnShow Null Reff Exception", e);
                    }
                }

                Log.Info("Charting", $"{nameof(ChartData.HRPredictedModelEnabled)} is null: {ChartData?.HRPredictedModelEnabled == null}");
                // Turns false when the feature service is missing.
                IsHeartRateZoneFeatureEnabled = workoutFeatureService?.IsActivePulseAvailableInWorkout() ?? false;

                // When the feature is unavailable, the predicted model is forced off and both
                // toggles refresh ShowHRZoneLabels; Dispose detaches these handlers whenever
                // ChartData is non-null.
                if (ChartData != null && !IsHeartRateZoneFeatureEnabled)
                {
                    ChartData.HRPredictedModelEnabled.Value = false;
                    ChartData.HRPredictedModelEnabled.Changed += RaiseShowZoneLabelsChanged;
                    ChartData.HeartRateEnabled.Changed += RaiseShowZoneLabelsChanged;
                }

                await SetUpHRZones();
                // Applies the current max before subscribing, so a value above the settings'
                // maximum widens the bounds immediately.
                OnMaxHeartRateChanged(heartRateHelper.MaxHeartRate);
                maxHeartRateChangedSub = heartRateHelper.MaxHeartRateChanged?.Subscribe(OnMaxHeartRateChanged);

                ViewModelInitialized.Value = true;
            }
        }

        private void RaiseShowZoneLabelsChanged(object sender, EventArgs e)
        {
            RaisePropertyChanged(() => ShowHRZoneLabels);
        }

        /// <summary>
        /// Loads the user's heart-rate settings from the API; any failure in either call is logged
        /// and replaced with calculated defaults.
        /// </summary>
        private async Task SetUpHRZones()
        {
            UserHeartRateSettings userHrSettings = null;

            try
            {
                var user = await User.GetMe(api);

                userHrSettings = await user.GetHeartRateSettings(api);
            }
            catch (Exception ex)
            {
                Log.Error(nameof(InWorkoutChartsHudViewModel), "Failed to set up HR zones for charting", ex);
                userHrSettings = await hrTrainingService.CalculateDefaultHRSettings();
            }

            // Sorts the zones in place by MinBpm, ascending, so they bind lowest first; null
            // settings or zones are skipped.
            userHrSettings?.Zones?.Sort((x, y) => x.MinBpm.CompareTo(y.MinBpm));

            // For example, a max of 190 gives bounds (0, 205), and missing settings give 185 and
            // (0, 200).
            hrMax = userHrSettings?.MaxHeartRate ?? HRMaxDefault;

            HRBounds.Value = (0, hrMax + HRYAxisBufferZone);
            HRZones.Value = userHrSettings?.Zones;
        }

        public IChartAxisScaler ScalerForMetric(int metric)
        {
            // Maybe we will need to add more metrics here over time
            switch (ChartData.MetricModels[metric]?.DataConfig.Scaler)
            {
                case ChartScalerType.None:
                    return null;

                case ChartScalerType.Speed:
                    return SpeedScaler;

                case ChartScalerType.Elevation:
                    return ElevationScaler;

                default:
                    return null;
            }
        }

        public IChartAxisScaler ScaleForCurrent(int current)
        {
            // Maybe we will need to add more metrics here over time
            switch (ChartData.CurrentMetrics[current]?.DataConfig.Scaler)
            {
                case ChartScalerType.None:
                    return null;

                case ChartScalerType.Speed:
                    return SpeedScaler;

                case ChartScalerType.Elevation:
                    return ElevationScaler;

                default:
                    return null;
            }
        }

        public bool ShouldReconstructMetric(int metric)
        {
            var metricModel = ChartData.MetricModels[metric];

            if (metricModel == null)
                return false; //if its not present don't reconstruct it

            // Only distance metrics report that they need reconstructing.
            return metricModel.DataConfig.DataType == Shire.Core.FitPro.Console.MetricChange.MetricType.Distance;
        }
        public override void Dispose()
        {
            base.Dispose();

            // The legends are filled by Init, so clearing them keeps a later Init from holding
            // stale items.
            LeftLegendItems.Clear();
            RightLegendItems.Clear();

            SpeedScaler = null;
            ElevationScaler = null;
            // Stops max heart-rate updates from changing hrMax and HRBounds after disposal.
            maxHeartRateChangedSub?.Dispose();
            maxHeartRateChangedSub = null;

            if (ChartData != null)
            {
                ChartData.HeartRateEnabled.Changed -= RaiseShowZoneLabelsChanged;
                ChartData.HRPredictedModelEnabled.Changed -= RaiseShowZoneLabelsChanged;

                UnregisterChangeHandlers();
            }
        }

        void OnMaxHeartRateChanged(int nextHrMax)
        {
            // Ignores lower values, so the heart-rate axis only ever grows.
            if(nextHrMax > hrMax)
            {
                hrMax = nextHrMax;
                HRBounds.Value = (0, hrMax + HRYAxisBufferZone);
            }
        }
    }
}
