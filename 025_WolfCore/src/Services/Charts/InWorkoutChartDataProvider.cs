/*
 * Builds the chart state shown during a workout. It reads the console's capabilities into flags,
 * then on a background task predicts the workout's controls and fills fixed slots with metric and
 * current-value models from the configured chart groups. When the workout carries heart-rate
 * zones, it also adds planned heart-rate lines. Each configured line gets a data provider chosen
 * by its metric type. Lines that show a current value also get a subscription that copies their
 * newest point into one of six current slots. DataInitialized turns true only after all of this,
 * and Dispose releases subscriptions, groups, providers and the processor.
 */
using Pelrenia.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Shire.Core.Charts;
using Shire.Core.Extensions;
using Shire.Core.FitPro.Console;
using Shire.Core.FitPro.Equipment.Bits;
using Shire.Core.Services;
using Shire.Core.Services.Charts;
using Shire.Core.Util;
using Shire.Core.Util.Extensions;
using fenreVio.Api.DataObjects;
using static fenreVio.Api.DataObjects.Workout;
using fenreVio.Collections;
using MvvmCross.FieldBinding;
using Wolf.Core.Models;
using Wolf.Core.Services.WorkoutContainer.Configurations;
using Wolf.Core.Util;
using GeoCoordinatePortable;
using MathNet.Numerics;
using Pelrenia.FitPro1.Bits;

namespace Wolf.Core.Services.Charts
{
    public class InWorkoutChartDataProvider : IDisposable
    {
        /// <summary>
        /// Used as PredictedDistance for manual workouts, which have no controls to predict a
        /// distance from.
        /// </summary>
        private const double PredictedManualDistance = 16000; // 16 km
        private readonly ChartDataProcessor chartDataProcessor;
        private readonly TargetType targetType;
        private readonly double targetValue;
        public readonly IChartLabelUtil XAxisFormatter;

        public double LastLabel { get; protected set; }
        public TargetType WorkoutType => targetType;
        public double TargetValue => targetValue;
        public bool IsManualWorkout { get; set; }
        public bool IsVideoWorkout { get; set; }
        public double PredictedDistance { get; protected set; }

        /// <summary>
        /// Slots 0–8 of MetricModels, in the order lines appear across all configured groups; a
        /// slot with no configured line is null, so these return null.
        /// </summary>
        public ChartDataCollection Metric1 => MetricModels[0]?.ChartData;
        public ChartDataCollection Metric2 => MetricModels[1]?.ChartData;
        public ChartDataCollection Metric3 => MetricModels[2]?.ChartData;
        public ChartDataCollection Metric4 => MetricModels[3]?.ChartData;
        public ChartDataCollection Metric5 => MetricModels[4]?.ChartData;
        public ChartDataCollection Metric6 => MetricModels[5]?.ChartData;
        public ChartDataCollection Metric7 => MetricModels[6]?.ChartData;
        public ChartDataCollection Metric8 => MetricModels[7]?.ChartData;
        public ChartDataCollection Metric9 => MetricModels[8]?.ChartData;

        /// <summary>
        /// Slots filled in order by lines with ShowCurrentValue; unfilled slots are null.
        /// </summary>
        public ChartMetricModel CurrentModel1 => CurrentMetrics[0];
        public ChartMetricModel CurrentModel2 => CurrentMetrics[1];
        public ChartMetricModel CurrentModel3 => CurrentMetrics[2];
        public ChartMetricModel CurrentModel4 => CurrentMetrics[3];
        public ChartMetricModel CurrentModel5 => CurrentMetrics[4];
        public ChartMetricModel CurrentModel6 => CurrentMetrics[5];

        #region Groups Available

        /// <summary>
        /// Set once in the constructor from the console's info and read by IsInitiallyDisabled.
        /// </summary>
        public readonly INC<bool> SupportsIncline = new NC<bool>();
        public readonly INC<bool> SupportsResistance = new NC<bool>();
        public readonly INC<bool> SupportsGear = new NC<bool>();
        public readonly INC<bool> SupportsFiveHundredSplit = new NC<bool>();
        public readonly INC<bool> SupportsSpeed = new NC<bool>();
        public readonly INC<bool> HasFixedIncline = new NC<bool>();
        public readonly INC<bool> DataInitialized = new NC<bool>();
        public readonly INC<bool> PredictedElevationAvailabe = new NC<bool>();
        public readonly INC<bool> EnableAddLabels = new NC<bool>();


        /// <summary>
        /// Keyed in LegendVisibility by group type name; SetLegendVisibility turns a flag on when a
        /// group of that type is configured.
        /// </summary>
        public readonly INC<bool> SpeedEnabled = new NC<bool>();
        public readonly INC<bool> RpmEnabled = new NC<bool>();
        public readonly INC<bool> GearEnabled = new NC<bool>();
        public readonly INC<bool> ResistanceEnabled = new NC<bool>();
        public readonly INC<bool> InclineEnabled = new NC<bool>();
        public readonly INC<bool> HeartRateEnabled = new NC<bool>();
        public readonly INC<bool> FiveHundredSplitEnabled = new NC<bool>();

        /// <summary>
        /// The heart rate the workout's zones plan (the user's zone midpoints): on once a workout
        /// with heart-rate zones has its predicted lines.
        /// </summary>
        public readonly INC<bool> HRPredictedModelEnabled = new NC<bool>();

        /// <summary>
        /// Filled by RegisterCurrentValueHandlers and disposed in Dispose.
        /// </summary>
        private readonly List<IDisposable> CurrentSubscriptions = new List<IDisposable>();

        #endregion

        /// <summary>
        /// Configured groups in configuration order, null entries skipped.
        /// </summary>
        public readonly List<ChartGroupModel> Groups = new List<ChartGroupModel>();

        public IChartAxisScaler[] Scalers = new IChartAxisScaler[8];

        public Dictionary<string, INC<bool>> LegendVisibility = new Dictionary<string, INC<bool>>();

        /// <summary>
        /// After InitializeCurrentModels, index j holds Current(j+1); each holds the newest (x, y)
        /// point of the metric in that current slot, starting at (0, 0).
        /// </summary>
        private readonly List<INC<Tuple<double, double>>> CurrentList = new List<INC<Tuple<double, double>>>();
        public readonly INC<Tuple<double, double>> Current1 = new NC<Tuple<double, double>>();
        public readonly INC<Tuple<double, double>> Current2 = new NC<Tuple<double, double>>();
        public readonly INC<Tuple<double, double>> Current3 = new NC<Tuple<double, double>>();
        public readonly INC<Tuple<double, double>> Current4 = new NC<Tuple<double, double>>();
        public readonly INC<Tuple<double, double>> Current5 = new NC<Tuple<double, double>>();
        public readonly INC<Tuple<double, double>> Current6 = new NC<Tuple<double, double>>();


        /// <summary>
        /// Indexed by a running count of lines across all groups, so a line's index depends on
        /// every line in the groups before it.
        /// </summary>
        public ChartMetricModel[] MetricModels = new ChartMetricModel[10];

        /// <summary>
        /// The planned heart rate over the whole workout (HUD chart).
        /// </summary>
        public ChartMetricModel HRPredictedModel { get; private set; }

        /// <summary>
        /// The planned heart rate joined to the live pulse at its start (heart-rate zone widget).
        /// </summary>
        public ChartMetricModel HRWidgetPredictedModel { get; private set; }

        /// <summary>
        /// The planned heart rate's own switch on the HUD chart (its line is HRPredictedModel's).
        /// </summary>
        public ChartGroupModel PredictedHRGroup { get; private set; }
        /// <summary>
        /// Holds the same model objects as MetricModels, for the lines that show a current value.
        /// </summary>
        public ChartMetricModel[] CurrentMetrics = new ChartMetricModel[6];

        #region Metrics

        /// <summary>
        /// Line N's flag is switched on when a configured line takes slot N-1 and is registered as
        /// dependent visibility of that line's group.
        /// </summary>
        public readonly INC<bool> Metric1Enabled = new NC<bool>(false);
        public readonly INC<bool> Metric2Enabled = new NC<bool>(false);
        public readonly INC<bool> Metric3Enabled = new NC<bool>(false);
        public readonly INC<bool> Metric4Enabled = new NC<bool>(false);
        public readonly INC<bool> Metric5Enabled = new NC<bool>(false);
        public readonly INC<bool> Metric6Enabled = new NC<bool>(false);
        public readonly INC<bool> Metric7Enabled = new NC<bool>(false);
        public readonly INC<bool> Metric8Enabled = new NC<bool>(false);
        public readonly INC<bool> Metric9Enabled = new NC<bool>(false);
        protected List<INC<bool>> MetricEnabledList = new List<INC<bool>>();

        /// <summary>
        /// Switched on by RegisterCurrentValueHandlers when a current slot is claimed.
        /// </summary>
        public readonly INC<bool> Current1Enabled = new NC<bool>(false);
        public readonly INC<bool> Current2Enabled = new NC<bool>(false);
        public readonly INC<bool> Current3Enabled = new NC<bool>(false);
        public readonly INC<bool> Current4Enabled = new NC<bool>(false);
        public readonly INC<bool> Current5Enabled = new NC<bool>(false);
        public readonly INC<bool> Current6Enabled = new NC<bool>(false);
        protected List<INC<bool>> CurrentEnabledList = new List<INC<bool>>();

        #endregion
       
        /// <summary>
        /// Only the capability flags and target are set before returning; the rest runs on a
        /// background task, so callers must wait for DataInitialized before reading models or
        /// slots.
        /// </summary>
        public InWorkoutChartDataProvider(FenreVioProConsole console, Workout workout, IConsoleConfiguration configuration,
                                      ConsoleStateStats stats, double userWeightKgs, double userHeightMeters, bool isMetric)
        {
            SupportsIncline.Value = console.ConsoleInfo.CanSetIncline;
            // Fixed incline means a non-zero maximum within 0.1 of the minimum: min 2.0 and max
            // 2.0 counts, while min 0 and max 0 fails the first test.
            HasFixedIncline.Value = console.ConsoleInfo.MaxIncline > 0 
                && MathNet.Numerics.Precision.AlmostEqual(console.ConsoleInfo.MinIncline, console.ConsoleInfo.MaxIncline, 0.1);

            SupportsResistance.Value = console.ConsoleInfo.CanSetResistance;
            SupportsGear.Value = console.ConsoleInfo.CanSetGear;
            // Comparing with true makes this false when there is no equipment console or primary
            // device.
            SupportsFiveHundredSplit.Value = console.EquipmentConsole?.PrimaryDevice?.SupportedBitFields.Contains(BitField.FiveHundredSplit) == true;
            // Every machine type except eBike reports speed.
            SupportsSpeed.Value = console.ConsoleInfo.MachineType != Pelrenia.Core.ConsoleType.eBike;
            XAxisFormatter = new WorkoutChartLabelUtil(workout.Target);

            targetType = workout.Target;
            targetValue = workout.TargetValue;

            // Manual workouts get a 40-minute target (2400 seconds) for the axis and may add
            // labels.
            if (workout.IsManual())
            {
                IsManualWorkout = true;
                targetValue = TimeSpan.FromMinutes(40).TotalSeconds;
                EnableAddLabels.Value = true;
            }
            IsVideoWorkout = workout.IsVideoWorkout();

            chartDataProcessor = new ChartDataProcessor(workout, isMetric, console, userWeightKgs, userHeightMeters);

            // Order matters: prediction must finish before PredictedDistance is read and before
            // providers use the predicted elevation profile. The enabled and current lists must be
            // filled before ProcessMetricConfiguration indexes them. An exception here ends the
            // task with DataInitialized still false.
            Task.Run(async () =>
            {
                if (!IsManualWorkout)
                {
                    // Manual workouts have no controls to predict, so the processor's predictions
                    // stay unset for them.
                    await chartDataProcessor.ProcessControlsForTarget(workout.TargetValue);
                }
                PredictedDistance = IsManualWorkout ? PredictedManualDistance : chartDataProcessor.PredictedDistance;

                InitializeCurrentModels();

                InitializeMetricModels();

                InitializeLegendVisibility();

                ProcessMetricConfiguration(
                    configuration.ChartGroups.Where(x => x != null),
                    console, workout, stats
                );
                await InitializePredictedHeartRate(console, workout);
                DataInitialized.Value = true;
            });
            
        }

        /// <summary>
        /// i counts lines across all groups and j counts lines that show a current value. Example:
        /// group A with Speed (current) and PredictedSpeed, then group B with HeartRate (current),
        /// gives MetricModels[0..2] = Speed, PredictedSpeed, HeartRate and CurrentMetrics[0..1] =
        /// Speed, HeartRate, with Metric1–3Enabled and Current1–2Enabled on.
        /// </summary>
        private void ProcessMetricConfiguration(
            IEnumerable<ChartGroupModel> groups, FenreVioProConsole console, Workout workout, ConsoleStateStats stats)
        {
            var i = 0;
            var j = 0;
            foreach (var groupModel in groups)
            {
                Groups.Add(groupModel);
                SetLegendVisibility(groupModel);
                foreach (var metricConfig in groupModel.Lines)
                {
                    var metricEnabled = MetricEnabledList.GetSafe(i);
                    // With no flag for index i, the line is skipped without moving i, so every
                    // later line finds none either.
                    if (metricEnabled == null) continue;
                    metricEnabled.Value = true;

                    groupModel.RegisterDependentVisibility(metricEnabled);

                    var provider = GetProviderFromConfig(console, workout, stats, metricConfig);

                    MetricModels[i] = new ChartMetricModel
                    {
                        DataProvider = provider,
                        ChartData = provider.ProviderData,
                        DataConfig = metricConfig
                    };

                    // CurrentList holds six entries, so this assumes at most six configured lines
                    // ask for a current value.
                    if (metricConfig.ShowCurrentValue)
                    {
                        CurrentMetrics[j] = MetricModels[i];
                        var currentValueReference = CurrentList[j];
                        var showCurrent = CurrentEnabledList[j];
                        RegisterCurrentValueHandlers(MetricModels[i], groupModel, currentValueReference, showCurrent);
                        j++;
                    }
                    i++; //increment the main index
                }
            }
        }

        /// <summary>
        /// Only workouts that carry heart-rate zones have a planned heart rate.
        /// </summary>
        private async Task InitializePredictedHeartRate(FenreVioProConsole console, Workout workout)
        {
            // With no zones, both planned models stay null and HRPredictedModelEnabled stays
            // false.
            if (workout.HeartRateZones == null || workout.HeartRateZones.Count == 0)
            {
                return;
            }

            // The HUD line uses the plain provider and the widget uses the smooth one; each is
            // initialised before its model is built.
            HRPredictedModel = await CreatePredictedHeartRateModel(
                new PredictedHeartRateChartDataProvider(console, workout, ChartMetricConfiguration.MetricType.HeartRate, workout.ToMetricChangeType()));
            HRWidgetPredictedModel = await CreatePredictedHeartRateModel(
                new PredictedSmoothHeartRateChartDataProvider(console, workout, ChartMetricConfiguration.MetricType.HeartRate, workout.ToMetricChangeType()));
            HRPredictedModelEnabled.Value = true;
            // The group takes the configured HeartRate group's colour, or gray when no such group
            // is configured.
            PredictedHRGroup = new ChartGroupModel(ChartGroupType.PredictedHR,
                Groups.FirstOrDefault(x => x.GroupType == ChartGroupType.HeartRate)?.GroupColor ?? System.Drawing.Color.Gray, false, false);
            PredictedHRGroup.RegisterDependentVisibility(HRPredictedModelEnabled);
            // PredictedHR has no key in LegendVisibility, so only the group's own registration
            // takes effect here.
            SetLegendVisibility(PredictedHRGroup);
        }

        /// <summary>
        /// A group whose values the console cannot set (incline, resistance, gear, 500 m split) starts switched off.
        /// </summary>
        public bool IsInitiallyDisabled(ChartGroupModel group)
            => (group.RequiresIncline && !SupportsIncline.Value && !HasFixedIncline.Value)
               || (group.RequiresResistance && !SupportsResistance.Value)
               || (group.RequiresGear && !SupportsGear.Value)
               || (group.RequiresFiveHundredSplit && !SupportsFiveHundredSplit.Value);

        /// <summary>
        /// Takes the base provider type, so the smooth variant is passed in as one. The model plots
        /// current pulse on the right axis.
        /// </summary>
        private static async Task<ChartMetricModel> CreatePredictedHeartRateModel(PredictedHeartRateChartDataProvider provider)
        {
            await provider.InitAsync();
            return new ChartMetricModel
            {
                DataProvider = provider,
                ChartData = provider.ProviderData,
                DataConfig = new ChartMetricConfiguration
                {
                    Metric = ChartMetricConfiguration.MetricType.HeartRate,
                    DataType = MetricChange.MetricType.CurrentPulse,
                    IsLeftAxis = false
                }
            };
        }

        /// <summary>
        /// Only group types already keyed in the dictionary get their flag turned on; the group
        /// then registers against the whole dictionary.
        /// </summary>
        private void SetLegendVisibility(ChartGroupModel groupModel)
        {
            if (LegendVisibility.ContainsKey(groupModel.GroupType.ToString()))
            {
                LegendVisibility[groupModel.GroupType.ToString()].Value = true;
            }
            groupModel.RegisterLegendVisibility(LegendVisibility);
        }

        /// <summary>
        /// Each change to the line's data copies the provider's newest point into the current slot.
        /// ProviderData is the collection the model's ChartData was set from. The slot's visibility
        /// follows the group and starts on.
        /// </summary>
        private void RegisterCurrentValueHandlers(ChartMetricModel metricModel, ChartGroupModel group, 
            INC<Tuple<double, double>> currentVal, INC<bool> showCurrent)
        {
            CurrentSubscriptions.Add(
                metricModel.ChartData.ObservableEvent().Subscribe(e =>
                {
                    currentVal.Value = metricModel.DataProvider.ProviderData.Last();
                })
            );

            group.RegisterDependentVisibility(showCurrent);
            showCurrent.Value = true;
        }

        /// <summary>
        /// Order fixes the slot mapping: index 0 is Current1 through index 5 is Current6, matching
        /// CurrentEnabledList.
        /// </summary>
        private void InitializeCurrentModels()
        {
            CurrentList.Add(Current1);
            CurrentList.Add(Current2);
            CurrentList.Add(Current3);
            CurrentList.Add(Current4);
            CurrentList.Add(Current5);
            CurrentList.Add(Current6);
            foreach (var current in CurrentList)
            {
                current.Value = new Tuple<double, double>(0, 0);
            }

            CurrentEnabledList.Add(Current1Enabled);
            CurrentEnabledList.Add(Current2Enabled);
            CurrentEnabledList.Add(Current3Enabled);
            CurrentEnabledList.Add(Current4Enabled);
            CurrentEnabledList.Add(Current5Enabled);
            CurrentEnabledList.Add(Current6Enabled);
        }

        /// <summary>
        /// Index 0 is Metric1Enabled through index 8 is Metric9Enabled, so at most nine configured
        /// lines get a model.
        /// </summary>
        private void InitializeMetricModels()
        {
            MetricEnabledList.Add(Metric1Enabled);
            MetricEnabledList.Add(Metric2Enabled);
            MetricEnabledList.Add(Metric3Enabled);
            MetricEnabledList.Add(Metric4Enabled);
            MetricEnabledList.Add(Metric5Enabled);
            MetricEnabledList.Add(Metric6Enabled);
            MetricEnabledList.Add(Metric7Enabled);
            MetricEnabledList.Add(Metric8Enabled);
            MetricEnabledList.Add(Metric9Enabled);
        }

        /// <summary>
        /// Dictionary.Add throws on a repeated key, so this runs once per instance, before any
        /// SetLegendVisibility call.
        /// </summary>
        private void InitializeLegendVisibility()
        {
            LegendVisibility.Add(ChartGroupType.Speed.ToString(), SpeedEnabled);
            LegendVisibility.Add(ChartGroupType.Rpm.ToString(), RpmEnabled);
            LegendVisibility.Add(ChartGroupType.Gear.ToString(), GearEnabled);
            LegendVisibility.Add(ChartGroupType.Resistance.ToString(), ResistanceEnabled);
            LegendVisibility.Add(ChartGroupType.Incline.ToString(), InclineEnabled);
            LegendVisibility.Add(ChartGroupType.HeartRate.ToString(), HeartRateEnabled);
            LegendVisibility.Add(ChartGroupType.FiveHundredSplit.ToString(), FiveHundredSplitEnabled);
        }

        /// <summary>
        /// Predicted metric types get dedicated providers. Vertical meters net uses the elevation
        /// profile the processor predicted, which is not computed for manual workouts. Every other
        /// metric plots the recorded changes from the running stats.
        /// </summary>
        private ChartDataProvider GetProviderFromConfig(FenreVioProConsole console, Workout workout, ConsoleStateStats stats,
            ChartMetricConfiguration config)
        {
            switch (config.Metric)
            {
                case ChartMetricConfiguration.MetricType.PredictedSpeed:
                    return new PredictedSpeedChartDataProvider(console, workout, config.Metric, workout.ToMetricChangeType());
                case ChartMetricConfiguration.MetricType.PredictedIncline:
                    return new PredictedInclineChartDataProvider(console, workout, config.Metric, workout.ToMetricChangeType());
                case ChartMetricConfiguration.MetricType.PredictedVerticalMetersNet:
                    return new PredictedVerticalNetChartDataProvider(console, chartDataProcessor.PredictedElevationProfile, workout, config.Metric, workout.ToMetricChangeType());
                case ChartMetricConfiguration.MetricType.PredictedResistance:
                    return new PredictedResistanceChartDataProvider(console, workout, config.Metric, workout.ToMetricChangeType());
                case ChartMetricConfiguration.MetricType.PredictedGear:
                    return new PredictedGearChartDataProvider(console, workout, config.Metric, workout.ToMetricChangeType());
                default:
                    return new HistoricalStatChartDataProvider(console, workout, config.DataType,
                        GetStatsFromMetricType(console, stats, config.Metric),
                        HistoricalStatChartDataProvider.DataType.Standard, config.Metric, HistoricalStatChartDataProvider.MaxTailingRangeType.None,
                        null, workout.ToMetricChangeType());
            }
        }

        /// <summary>
        /// Belt-based machines use commanded speed and others use actual speed. Rpm and Cadence
        /// share one list, as do both split types. Any other type throws, which ends the background
        /// setup before DataInitialized is set.
        /// </summary>
        private List<Tuple<double, double>> GetStatsFromMetricType(FenreVioProConsole console, ConsoleStateStats stats, ChartMetricConfiguration.MetricType type)
        {
            switch (type)
            {
                case ChartMetricConfiguration.MetricType.Speed:
                    return console.ConsoleInfo.MachineType.IsBeltBasedMachine() 
                        ? stats.RunningStats.KphChanges : stats.RunningStats.ActualKphChanges;
                case ChartMetricConfiguration.MetricType.Incline:
                    return stats.RunningStats.GradeChanges;
                case ChartMetricConfiguration.MetricType.VerticalMetersNet:
                    return stats.RunningStats.VerticalMetersNetChanges;
                case ChartMetricConfiguration.MetricType.HeartRate:
                    return stats.RunningStats.PulseChanges;
                case ChartMetricConfiguration.MetricType.Rpm:
                case ChartMetricConfiguration.MetricType.Cadence:
                    return stats.RunningStats.RpmChanges;
                case ChartMetricConfiguration.MetricType.Resistance:
                    return stats.RunningStats.ResistanceChanges;
                case ChartMetricConfiguration.MetricType.Gear:
                    return stats.RunningStats.GearChanges;
                case ChartMetricConfiguration.MetricType.FiveHundredSplit:
                case ChartMetricConfiguration.MetricType.FiveHundredMeterSplit:
                    return stats.RunningStats.FiveHundredSplitDecimalChanges;
                default:
                    throw new ArgumentException($"InWorkoutChartProvider stats not found for metric type {type}");
            }
        }
        
        /// <summary>
        /// Subscriptions go first so no more updates reach current slots. Then groups are cleared,
        /// and providers and the processor are released.
        /// </summary>
        public void Dispose()
        {
            foreach (var sub in CurrentSubscriptions)
            {
                sub?.Dispose();
            }

            foreach (var g in Groups)
            {
                g.Clear();
            }
            Groups.Clear();

            // Null checks cover slots no line filled and providers never created.
            foreach (var m in MetricModels)
            {
                m?.DataProvider?.Dispose();
            }
            HRPredictedModel?.DataProvider?.Dispose();
            HRWidgetPredictedModel?.DataProvider?.Dispose();
            chartDataProcessor?.Dispose();
        }

    }

    /// <summary>
    /// Picks the x-axis label kind from the workout's target type and wraps numeric labels in
    /// localized unit strings.
    /// </summary>
    public class WorkoutChartLabelUtil : ChartLabelUtil
    {
        private TargetType targetType { get; set; }

        public WorkoutChartLabelUtil(TargetType targetType)
        {
            this.targetType = targetType;
        }

        /// <summary>
        /// Wraps the base label in a localized format string; the kilometre and calorie overrides
        /// below follow the same pattern.
        /// </summary>
        public override string GetMileLabelForIndex(long i)
        {
            return string.Format(Resources.AppStrings.chart_miles, base.GetMileLabelForIndex(i));
        }

        public override string GetCalorieLabelForIndex(long i)
        {
            return string.Format(Resources.AppStrings.chart_calories, base.GetCalorieLabelForIndex(i));
        }

        public override string GetKmLabelForIndex(long i)
        {
            return string.Format(Resources.AppStrings.chart_km, base.GetKmLabelForIndex(i));
        }

        /// <summary>
        /// Seconds targets get time labels and Calories targets get calorie labels. Every other
        /// target gets distance labels, in kilometres unless isMetric is false, in which case
        /// miles.
        /// </summary>
        public override string ResolveLabel(long i, bool isMetric = true)
        {
            switch (targetType)
            {
                case TargetType.Seconds:
                    return GetTimeLabelForIndex(i);
                case TargetType.Calories:
                    return GetCalorieLabelForIndex(i);
                default:
                    if (!isMetric)
                    {
                        return GetMileLabelForIndex(i);
                    }
                    else
                    {
                        return GetKmLabelForIndex(i);
                    }
            }
        }
    }
}
