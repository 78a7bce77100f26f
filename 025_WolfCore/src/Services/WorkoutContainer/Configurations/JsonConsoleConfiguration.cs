/*
 * Builds a workout screen layout from an embedded JSON resource. The constructor loads the
 * configuration entry matching the device's tablet flag and caches every IMetric type in the
 * metric assembly. It then fills the metric slots, the workout-specific wheel metrics, the sliders
 * and the chart groups. Metrics are created by matching JSON names against simple class names.
 * Candidates the workout container does not support are disposed and then skipped, replaced by
 * later fallbacks, or left as blanks. The model classes at the end mirror the JSON shape.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using fenreVio.Api;
using fenreVio.Api.DataObjects;
using fenreVio.Collections;
using fenreVio.Logger;
using MvvmCross.Platform;
using MvvmCross.Platform.Core;
using Newtonsoft.Json;
using Plugin.Connectivity.Abstractions;
using Shire.Core;
using Shire.Core.Extensions;
using Shire.Core.FitPro;
using Shire.Core.ShireMvx;
using Shire.Core.Util;
using Wolf.Core.Models;
using Wolf.Core.Services.WorkoutContainer.MetricGroups;
using Wolf.Core.Services.WorkoutContainer.Metrics;
using Wolf.Core.Services.WorkoutContainer.Metrics.Distance;
using Wolf.Core.Services.WorkoutContainer.Metrics.Elevation;
using Wolf.Core.Services.WorkoutContainer.Metrics.Interval;
using Wolf.Core.Services.WorkoutContainer.Metrics.Time;
using Wolf.Core.Services.WorkoutContainer.Metrics.TotalProgress;
using Wolf.Core.Services.WorkoutContainer.Pages.Sliders;
using Wolf.Core.Services.WorkoutContainer.Pages.UserUpdate;

#endregion

namespace Wolf.Core.Services.WorkoutContainer.Configurations
{
    public class JsonConsoleConfiguration : ConfigurationBase
    {
        /// <summary>
        /// Resource names are this dotted prefix, a dot, and the file name. For "x.json" the
        /// resource read is this folder name followed by ".x.json".
        /// </summary>
        public static string JsonFolderName =
            "Wolf.Core.Source.Services.WorkoutContainer.Configurations.Json";

        /// <summary>
        /// A lap is a quarter mile, given as 400 meters (0.25 × 1600) in metric mode and 0.25
        /// otherwise.
        /// </summary>
        private const double MetersPerLap = 0.25 * 1600;
        private const double MilesPerLap = 0.25;
        private readonly JsonConsoleConfigurationModel configModel;
        private readonly Assembly metricAssembly;
        private readonly List<Type> metricTypes;

        /// <summary>
        /// Evaluated on each access, so each interval metric gets the lap length for the units
        /// setting current when it is created.
        /// </summary>
        private double interval => localSettings.IsMetric ? MetersPerLap : MilesPerLap;

        #region Inits

        public JsonConsoleConfiguration(string jsonFileName, IWorkoutContainer workoutContainer,
            IConnectivity connectivity, ILocalSettings localSettings) : base(workoutContainer, connectivity, localSettings)
        {
            configModel = LoadConfigModel(jsonFileName);
            metricAssembly = typeof (IMetric).GetTypeInfo().Assembly;
            // Searched by simple class name in GetMetricTypeFromName. If two metric classes share
            // a name in different namespaces, the first one GetTypes returns wins.
            metricTypes =
                metricAssembly.GetTypes()
                    .Where(t => typeof (IMetric).IsAssignableFrom(t))
                    .ToList();

            // Runs after configModel and metricTypes are set, because every step reads the model
            // and resolves metric names against the cached types.
            SetRelevancies();
        }

        private void SetRelevancies()
        {
            SetMetrics();
            SetWorkout();
            SetSliders();
            SetChartGroups();
            CanResumeWithButton = configModel.CanResumeWithButton;
        }

        #region Metrics

        public virtual void SetMetrics()
        {
            SetFlipperMetrics();
            SetMainHudMetrics();
            SetHudSideMetrics();
            SetChartHeaderMetrics();
        }

        private void SetFlipperMetrics()
        {
            var flipperGroups = new[]
            {
                FlipperGroup1,
                FlipperGroup2,
                FlipperGroup3,
                FlipperGroup4,
                FlipperGroup5
            };

            int i;
            // Fills FlipperGroup1 to FlipperGroup5 from the JSON lists in order, and ignores lists
            // past the fifth. When Flippers is null, the lifted comparison with null is false, so
            // no group is filled.
            for (i = 0;
                i < configModel?.Flippers?.CountSafe() &&
                i < flipperGroups.Length;
                i++)
            {
                var flipperGroup = flipperGroups[i];
                foreach (var typename in configModel.Flippers[i])
                {
                    // A name with no matching metric class passes null as the type.
                    CreateAndAddToFlipperGroup(GetMetricTypeFromName(typename), flipperGroup);
                }
            }
        }

        private void SetMainHudMetrics()
        {
            // Only slots with at least one supported metric are added, so later slots shift up.
            // For example, if TopLeft has none, MiddleLeft's group becomes HudMetricGroup1 and
            // HudMetricGroup7 stays null.
            var hudMetricGroups = new List<IMetricGroup>();

            SetHudStatGroup(configModel.Hud.MainStats.TopLeft, hudMetricGroups);
            SetHudStatGroup(configModel.Hud.MainStats.MiddleLeft, hudMetricGroups);
            SetHudStatGroup(configModel.Hud.MainStats.BottomLeft, hudMetricGroups);
            SetHudStatGroup(configModel.Hud.MainStats.TopRight, hudMetricGroups);
            SetHudStatGroup(configModel.Hud.MainStats.MiddleRight, hudMetricGroups);
            SetHudStatGroup(configModel.Hud.MainStats.BottomRight, hudMetricGroups);
            SetHudStatGroup(configModel.Hud.MainStats.BottomCenter, hudMetricGroups);

            HudMetricGroup1 = hudMetricGroups.Count > 0 ? hudMetricGroups[0] : null;
            HudMetricGroup2 = hudMetricGroups.Count > 1 ? hudMetricGroups[1] : null;
            HudMetricGroup3 = hudMetricGroups.Count > 2 ? hudMetricGroups[2] : null;
            HudMetricGroup4 = hudMetricGroups.Count > 3 ? hudMetricGroups[3] : null;
            HudMetricGroup5 = hudMetricGroups.Count > 4 ? hudMetricGroups[4] : null;
            HudMetricGroup6 = hudMetricGroups.Count > 5 ? hudMetricGroups[5] : null;
            HudMetricGroup7 = hudMetricGroups.Count > 6 ? hudMetricGroups[6] : null;
        }

        /// <summary>
        ///     Sets a stat for the main hud, setting to blank if the metric is not supported
        /// </summary>
        /// <param name="metricTypeNames">The typenames to attempt to create</param>
        /// <param name="metricGroupCollection">The collection to place the new metric group in</param>
        private void SetHudStatGroup(IList<string> metricTypeNames, IList<IMetricGroup> metricGroupCollection)
        {
            // This first group only tests which metrics are supported; blanks are not counted. It
            // is disposed, and a new group is built from the supported names alone, so blanks move
            // to the end. For example, names [A, B, C] with B unsupported end up as A, C and a
            // blank.
            var primaryMetricGroup = CreateHudStatsGroupFromTypeNames(metricTypeNames);
            var supportedTypenames =
                primaryMetricGroup.MetricGroupMetrics.Where(x => workoutContainer.Supports(x) && !(x is BlankMetric))
                    .Select(x => x.GetType().Name)
                    .ToList();

            if (primaryMetricGroup != null) primaryMetricGroup.Dispose();

            // A slot with nothing supported is dropped rather than kept as an all-blank group.
            if (!supportedTypenames.Any()) return;

            var metricGroup = CreateHudStatsGroupFromTypeNames(supportedTypenames);
            metricGroupCollection.Add(metricGroup);
        }

        private void SetHudSideMetrics()
        {
            // Takes the first supported metric named in WheelMetric1, otherwise a
            // DistanceTwoDigitsMetric. That default is not checked for support.
            HudWheelLargeMetric1 = GetFallbackMetricFromTypeNameList(configModel.Hud.WheelMetric1) ??
                                   this.CreateMetric<DistanceTwoDigitsMetric>();

            HudWheelLargeMetric2 = this.CreateMetric<TimeMetric>();
            // Progress is measured in distance laps of the interval length above.
            HudWheelLapProgress = this.CreateIntervalMetric<IntervalProgressMetric>(interval,
                IntervalMetricBase.IntervalType.Distance);

            var elevationGainMetric = this.CreateMetric<ElevationGainMetric>();
            // The elevation metrics are shown only when supported. Otherwise the instance is
            // disposed and the side slot keeps its previous value.
            if (workoutContainer.Supports(elevationGainMetric))
                HudSideMetric1 = elevationGainMetric;
            else
                elevationGainMetric?.Dispose();

            var elevationLossMetric = this.CreateMetric<ElevationLossMetric>();
            if (workoutContainer.Supports(elevationLossMetric))
                HudSideMetric2 = elevationLossMetric;
            else
                elevationLossMetric?.Dispose();

            // Stays null when no name in Corner is supported.
            HudCornerMetric = GetFallbackMetricFromTypeNameList(configModel.Hud.Corner);
        }

        private void SetChartHeaderMetrics()
        {
            // Every header slot starts as a blank and is replaced by the first supported metric
            // from its list, so the header always holds four entries.
            var defaultRight1 = this.CreateMetric<BlankMetric>();
            var defaultRight2 = this.CreateMetric<BlankMetric>();
            var defaultRight3 = this.CreateMetric<BlankMetric>();
            var defaultRight4 = this.CreateMetric<BlankMetric>();

            if (configModel.ChartMetrics.Large.CountSafe() > 0)
            {
                defaultRight1 = GetFallbackMetricFromTypeNameList(configModel.ChartMetrics.Large) ?? defaultRight1;
            }
            if (configModel.ChartMetrics.AdditionalLarge.CountSafe() > 0)
            {
                defaultRight2 = GetFallbackMetricFromTypeNameList(configModel.ChartMetrics.AdditionalLarge) ?? defaultRight2;
            }
            if (configModel.ChartMetrics.TopSmall.CountSafe() > 0)
            {
                defaultRight3 = GetFallbackMetricFromTypeNameList(configModel.ChartMetrics.TopSmall) ?? defaultRight3;
            }
            if (configModel.ChartMetrics.BottomSmall.CountSafe() > 0)
            {
                defaultRight4 = GetFallbackMetricFromTypeNameList(configModel.ChartMetrics.BottomSmall) ?? defaultRight4;
            }

            // Header order is Large, AdditionalLarge, TopSmall, BottomSmall.
            ChartHeaderMetrics = new List<IMetric> { defaultRight1, defaultRight2, defaultRight3, defaultRight4 };
        }

        /// <summary>
        /// A group holds exactly three metrics, padded with blanks. Names past the third are
        /// ignored.
        /// </summary>
        private IMetricGroup CreateHudStatsGroupFromTypeNames(IList<string> metricTypeNames)
        {
            // Starts with three blanks. An unknown name becomes a BlankMetric, and a failed
            // creation keeps that slot's blank.
            var defaultMetrics = new[]
            {
                this.CreateMetric<BlankMetric>(),
                this.CreateMetric<BlankMetric>(),
                this.CreateMetric<BlankMetric>()
            };

            int i;
            for (i = 0; i < metricTypeNames.CountSafe() && i < defaultMetrics.Length; i++)
            {
                defaultMetrics[i] = (CreateMetric(
                                         GetMetricTypeFromName(metricTypeNames[i])
                                         ?? typeof (BlankMetric)) ??
                                     defaultMetrics[i]);
            }

            // The group takes its icon and label from the first metric, falling back to
            // IconType.None when that metric is null.
            return new MetricGroup(defaultMetrics[0]?.Icon ?? IconType.None,
                defaultMetrics[0]?.Label,
                defaultMetrics[0],
                defaultMetrics[1],
                defaultMetrics[2]);
        }

        #endregion

        #region Chart Groups

        private void SetChartGroups()
        {
            AddSupportedChartGroups(configModel.ChartGroups, ChartGroups, workoutContainer);
        }

        /// <summary>
        /// Copies each group that is supported or marked AlwaysDisplay, then removes its
        /// unsupported lines in place. The group's scaler and axis side are pushed onto each
        /// remaining line. The source models are changed, not copied, so lines removed here are
        /// gone for any later caller.
        /// </summary>
        public static void AddSupportedChartGroups(IEnumerable<ChartGroupModel> sourceChartGroups,
            List<ChartGroupModel> targetChartGroups, IWorkoutContainer workoutContainer)
        {
            foreach (var chartGroup in sourceChartGroups)
            {
                if (workoutContainer.Supports(chartGroup) || chartGroup.AlwaysDisplay)
                {
                    targetChartGroups.Add(chartGroup);
                    // An AlwaysDisplay group can be left with no lines when none are supported.
                    chartGroup.Lines.RemoveAll(x => !workoutContainer.Supports(x));

                    foreach (var line in chartGroup.Lines)
                    {
                        line.Scaler = chartGroup.Scaler;
                        line.IsLeftAxis = chartGroup.LeftAxis;
                    }
                }
            }
        }

        #endregion

        #region Workouts

        public virtual void SetWorkout()
        {
            // Manual workouts get blank small wheel metrics and only the current lap. Other
            // workouts get remaining distance and time, lap metrics and total progress.
            if (workoutContainer.Workout.IsManual())
                SetManualWorkoutMetrics();
            else
                SetNonManualWorkoutMetrics();

            // Map workouts also track the signed-in user's position, keyed by the user id from the
            // API service.
            if (workoutContainer.Workout.IsGoogleMap)
                UserUpdates = new List<IUserPositionUpdate>
                {
                    new CurrentUserPositionUpdate(workoutContainer,
                        Mvx.Resolve<IFenrevioApiService>().CurrentlyAuthenticatedUserId)
                };
        }

        protected virtual void SetManualWorkoutMetrics()
        {
            // No target exists for manual workouts, so the small wheel slots are blanks.
            HudWheelSmallMetric1 = this.CreateMetric<BlankMetric>();
            HudWheelSmallMetric2 = this.CreateMetric<BlankMetric>();
            HudWheelBottomMetric = this.CreateIntervalMetric<LapCurrentMetric>(interval,
                IntervalMetricBase.IntervalType.Distance);
        }

        protected virtual void SetNonManualWorkoutMetrics()
        {
            HudWheelSmallMetric1 = GetFallbackMetricFromTypeNameList(configModel.Hud.WheelSmallMetric1) ??
                                   this.CreateMetric<DistanceRemainingTwoDigitsMetric>();
            // Used without a support check, unlike the slot above.
            HudWheelSmallMetric2 = this.CreateMetric<TimeRemainingMetric>();
            // Only a distance target gives a lap total (the total counts the target as meters), so
            // other targets show the current lap alone.
            if (workoutContainer.Workout.Target != Workout.TargetType.Meters)
            {
                HudWheelBottomMetric = this.CreateIntervalMetric<LapCurrentMetric>(interval,
                    IntervalMetricBase.IntervalType.Distance);
            }
            else
            {
                HudWheelBottomMetric = this.CreateIntervalMetric<LapCurrentAndTotalMetric>(interval,
                    IntervalMetricBase.IntervalType.Distance);
            }

            // Set only for non-manual workouts, so manual workouts leave HudWheelTotalProgress as
            // it was.
            HudWheelTotalProgress = this.CreateMetric<WorkoutProgressMetric>();
        }

        #endregion

        #endregion

        #region Private Methods

        /// <summary>
        /// Returns the first metric, in list order, whose type exists, whose instance is created
        /// and which is supported. Each rejected instance is disposed. Returns null for a list with
        /// no entries or when nothing qualifies. For example, [A, B] with A unsupported disposes A
        /// and returns B.
        /// </summary>
        private IMetric GetFallbackMetricFromTypeNameList(IList<string> typeNames)
        {
            if (typeNames.CountSafe() < 1) return null;

            IMetric selectedMetric = null;
            // Names without a matching class are dropped before the search starts.
            var queue = new Queue<Type>(typeNames.Select(n => GetMetricTypeFromName(n)).Where(t => t != null));

            // find first supported metric
            while (selectedMetric == null &&
                   queue.Count > 0)
            {
                var metricType = queue.Dequeue();
                var validatingMetric = CreateMetric(metricType);
                if (validatingMetric != null &&
                    workoutContainer.Supports(validatingMetric))
                {
                    selectedMetric = validatingMetric;
                }
                else
                {
                    validatingMetric?.Dispose();
                    validatingMetric = null;
                }
            }

            return selectedMetric;
        }

        protected virtual void SetSliders()
        {
            // Each side is set only when the JSON names a class implementing IWorkoutSlider in the
            // metric assembly. That class is created with the workout container as its single
            // constructor argument, kept if supported, and disposed otherwise.
            var sliderTypes =
                metricAssembly.GetTypes()
                    .Where(t => typeof (IWorkoutSlider).IsAssignableFrom(t))
                    .ToList();

            if (!string.IsNullOrWhiteSpace(configModel.Sliders.Left)
                && sliderTypes.Any(t => t.Name.Equals(configModel.Sliders.Left)))
            {
                var leftSlider =
                    Activator.CreateInstance(sliderTypes.First(t => t.Name.Equals(configModel.Sliders.Left)),
                        workoutContainer) as IWorkoutSlider;

                if (workoutContainer.Supports(leftSlider))
                {
                    LeftSlider = leftSlider;
                }
                else
                {
                    leftSlider?.Dispose();
                    leftSlider = null;
                }
            }

            if (!string.IsNullOrWhiteSpace(configModel.Sliders.Right)
                && sliderTypes.Any(t => t.Name.Equals(configModel.Sliders.Right)))
            {
                // Same steps as the left slider, applied to the right side.
                var rightSlider =
                    Activator.CreateInstance(sliderTypes.First(t => t.Name.Equals(configModel.Sliders.Right)),
                        workoutContainer) as IWorkoutSlider;

                if (workoutContainer.Supports(rightSlider))
                {
                    RightSlider = rightSlider;
                }
                else
                {
                    rightSlider?.Dispose();
                    rightSlider = null;
                }
            }
        }

        private Type GetMetricTypeFromName(string metricName)
        {
            // The match is exact and case-sensitive on the simple class name. It returns null when
            // nothing matches.
            return metricTypes?.FirstOrDefault(t => t.Name == metricName);
        }

        private static string JsonFilePath(string jsonFileName)
        {
            var path = $"{JsonFolderName}.{jsonFileName}";
            return path;
        }

        private JsonConsoleConfigurationModel LoadConfigModel(string jsonFileName)
        {
            // Throws for a blank name, a missing or empty resource, or JSON that does not parse
            // into a list. Read and parse errors are logged before the throw.
            if (string.IsNullOrWhiteSpace(jsonFileName)) throw new ArgumentNullException("jsonFileName");

            var jsonFilePath = JsonFilePath(jsonFileName);
            var jsonString = string.Empty;
            try
            {
                jsonString = EmbeddedResourceUtil.ReadEmbeddedResourceText(typeof (JsonConsoleConfiguration),
                    jsonFilePath);
            }
            catch (Exception ex)
            {
                Log.Error("Workout", "Error loading json configuration file", ex);
            }
            if (string.IsNullOrWhiteSpace(jsonString))
                throw new Exception(
                    $"Could not load console configuration json file. Please ensure the config file {jsonFileName} exists, is not empty, and is included as an Embedded Resource at the path: {jsonFilePath}");

            List<JsonConsoleConfigurationModel> configModels = null;
            try
            {
                // The resource holds a JSON array of configurations, and one entry is picked per
                // device class.
                configModels = JsonConvert.DeserializeObject<List<JsonConsoleConfigurationModel>>(jsonString);
            }
            catch (Exception ex)
            {
                Log.Error("Workout", "Error parsing json configuration file", ex);
            }
            if (configModels == null)
                throw new Exception(
                    $"Could not parse console configuration file {jsonFileName}. Ensure the formatting is valid, and check logs for possible specifics.");

            var platformInfo = Mvx.Resolve<IPlatformInformation>();
            // Picks the first entry whose IsTablet equals the platform's. Returns null when none
            // matches.
            return configModels?.FirstOrDefault(m => m.IsTablet == platformInfo.IsTablet);
        }

        #endregion
    }

    /// <summary>
    /// String lists hold metric class names. Flippers has one inner list per flipper group. Each
    /// MainStats list fills up to three slots of one HUD stat group. The other lists are fallbacks
    /// where the first supported name wins.
    /// </summary>
    public class JsonConsoleConfigurationModel
    {
        public bool IsTablet { get; set; }
        public bool CanResumeWithButton { get; set; }
        public JsonChartMetrics ChartMetrics { get; set; }
        public List<ChartGroupModel> ChartGroups { get; set; }
        public List<List<string>> Flippers { get; set; }
        public JsonHud Hud { get; set; }
        public JsonSliders Sliders { get; set; }

        public class JsonChartMetrics
        {
            public List<string> Large { get; set; }
            public List<string> AdditionalLarge { get; set; }
            public List<string> TopSmall { get; set; }
            public List<string> BottomSmall { get; set; }
        }

        public class JsonHud
        {
            public JsonMainStats MainStats { get; set; }
            public List<string> Corner { get; set; }
            public List<string> WheelMetric1 { get; set; }
            public List<string> WheelSmallMetric1 { get; set; }

            public class JsonMainStats
            {
                public List<string> TopLeft { get; set; }
                public List<string> MiddleLeft { get; set; }
                public List<string> BottomLeft { get; set; }
                public List<string> TopRight { get; set; }
                public List<string> MiddleRight { get; set; }
                public List<string> BottomRight { get; set; }
                public List<string> BottomCenter { get; set; }
            }
        }

        public class JsonSliders
        {
            /// <summary>
            /// Names an IWorkoutSlider class. A blank or unknown name leaves that side unset.
            /// </summary>
            public string Left { get; set; }
            public string Right { get; set; }
        }
    }
}
