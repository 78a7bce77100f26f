using Akavache;
using fenreVio.Api.Gateway;
using fenreVio.Api.Util;
using fenreVio.Collections;
using fenreVio.Extensions;
using fenreVio.Logger;
using MathNet.Numerics;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Shire.Core.Api;
using Shire.Core.Extensions;
using Shire.Core.Resources;
using Shire.Core.Util.Extensions;
using Splat;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using Shire.Core;

namespace fenreVio.Api.DataObjects
{
	/// <summary>
	/// Model that represents a workout.
	/// </summary>
	public class Workout
      : WebDataObject, IDeepCloneable<Workout>, IDisposable
	{

        /// <summary>
        /// The default value for a "kmh" control scaled workout in meters/second.
        /// </summary>
        public const double DefaultKphInMps = 0.555556;

        /// <summary>
        /// The default value for a "mph" control scaled workout in meters/second.
        /// </summary>
        public const double DefaultMphInMps = 0.44704;

        /// <summary>
        /// The default incline value for any missing workouts/controls in a workout.
        /// </summary>
        public const double DefaultIncline = 0.0;

        /// <summary>
        /// The default gear value for any missing workouts/controls in a workout.
        /// </summary>
        public const int DefaultGear = 1;

        /// <summary>
        /// The default resistance value for any missing workouts/controls in a workout.
        /// </summary>
        public const double DefaultResistance = 1.0;

        public static readonly string ManualWorkoutTitle = AppStrings.manual_workout_title;

        /// <summary>
        /// Image and workout cache entries both expire this many days after they are written.
        /// </summary>
        public const int WorkoutDataCacheDays = 1;

        /// <summary>
        /// The default value for incline control rounding.
        /// </summary>
        public const double DefaultInclineRounding = 0.5;

        /// <summary>
        /// Length of a manual workout in seconds.
        /// </summary>
        public const double ManualWorkoutLength = 3 * 60 * 60;

        /// <summary>
        /// 10 minutes in time in seconds used to indicate when to cool down.
        /// </summary>
        public const int CooldownTime = 10 * 60; // 10 minutes

        /// <summary>
        /// Creates a manual workout, these are used for apps designed as gyms (custom screens), and do not use vault workouts.
        /// </summary>
        /// <param name="incline">The incline control value to use at 0 seconds.</param>
        /// <param name="runningTime">The total running time so far (in seconds) when setting a new manual workout. Essentially, this lets you update the ending time of the workout, incase you're on a treadmill currently running a workout.</param>
        /// <returns>The dynamically generated manual fenreVio Workout.</returns>
        public static Workout ManualWorkout(bool isMetric, double? incline = null, double? runningTime = null)
        {
            // The end time is measured from the time already run, so the workout can be extended
            // while it is in progress. Example: 600 s already run gives 600 + 10800 = 11400 s.
            var newEndingTime = (runningTime ?? 0) + ManualWorkoutLength;

            var workout = new Workout()
            {
                Target = TargetType.Seconds,
                TargetValue = newEndingTime, // represents time in seconds when we should stop the workout (this is dynamic).
                Title = ManualWorkoutTitle,
                Controls = new List<Control>(),
                WorkoutFilters = new List<string>()
                {
                    WorkoutFilter.IsManual.ToString(),
                },
            };
            // An incline control at 0 s is added only when an incline was passed, so a manual
            // workout can start with no controls.
            if (incline.HasValue)
            {
                workout.Controls.Add(new Control()
                {
                    Type = Control.ControlType.Incline,
                    At = 0,
                    Value = incline ?? DefaultIncline
                });
            }
            return workout;
        }

        public enum DifficultyRating
        {
            [EnumMember(Value = "easy")]
            Easy,
            [EnumMember(Value = "moderate")]
            Moderate,
            [EnumMember(Value = "strenuous")]
            Strenuous,
        };

        public enum TargetType
        {
            [EnumMember(Value = "seconds")]
            Seconds,
            [EnumMember(Value = "meters")]
            Meters,
            [EnumMember(Value = "calories")]
            Calories,
            /// <summary>
            /// The empty string maps to Unknown, so a workout with no target type still
            /// deserializes.
            /// </summary>
            [EnumMember(Value = "")]
            Unknown,
            Unset,
            Wattage,
            Speed,
            Resistance,
            Pulse,
            Incline,
            HeartRate,
            Disabled,
            All
        };

        public enum WorkoutCategory
        {
            /// <summary>
            /// A manual style workout that has no target distance/time/calories.
            /// </summary>
            Manual,

            /// <summary>
            /// A map workout that is distance/elevation-based.
            /// </summary>
            Map,

            /// <summary>
            /// A "video workout" that has no map and is specifically designed for fenreVio (includes the shorter "My Programs" workouts).
            /// </summary>
            Video,
            Workout,
            None,
            Treadmill,
            WholeBody,
            unknown,
            VIDEO = Video
        }

        public enum WorkoutType
        {
            [EnumMember(Value = "cardio")]
            Cardio,
            [EnumMember(Value = "cycle")]
            Cycle,
            [EnumMember(Value = "run")]
            Run,
            [EnumMember(Value = "pulley")]
            Pulley,
            [EnumMember(Value = "fusion")]
            Fusion,
            [EnumMember(Value = "row")]
            Row,
            [EnumMember(Value = "rowing")]
            Rowing,
            [EnumMember(Value = "dailyvideo")]
            DailyVideo,
            [EnumMember(Value = "strength")]
            Strength,
            Video,
            Rower,
            Bike,
            Free,
            CycleVideo,
            RowVideo,
            Swim,
            Custom,
            Interactive,
            Interval,
            Manual,
            Pace,
            TargetSpeed,
            Temporary,
            VirtualRace
        };
            
        /// <summary>
        /// The absolute workout types, this is based on our equipment type of workouts supported by fenreVio.
        /// </summary>
        public static WorkoutType WorkoutTypeFromEquipmentType(string equipmentType)
        {
            // A null equipmentType throws NullReferenceException here. Names are matched without
            // regard to case, and unknown names fall back to Run.
            string equipmentTypeLower = equipmentType.ToLowerInvariant();
            switch (equipmentTypeLower)
            {
                case "treadmill":
                case "elliptical":
                case "incline trainer":
                case "strider":
                case "stepper":
                    return WorkoutType.Run;
                case "bike":
                case "studio bike":
                case "stationary bike":
                case "tdf bike":
                    return WorkoutType.Cycle;
                case "rower":
                    return WorkoutType.Row;
                case "strength":
                case "fusion":
                        return WorkoutType.Strength;
                default:
                    return WorkoutType.Run;
            }
        }

        [OnDeserialized]
        private void OnDeserializedMethod(StreamingContext context)
        {
            // A missing dictionary is replaced with an empty one, so code that runs after
            // deserialization can index it without checking for null.
            if (ScaledControls == null)
            {
                ScaledControls = new Dictionary<int, List<Control>>();
            }

            // This step must run before ValidateAndCorrectScaledControls below, because that
            // method takes the minimum of the keys and the added key 0 can widen the range it
            // fills.
            if (!ScaledControls.ContainsKey(0))
            {
                // Level 0 is filled from the plain Controls list when the payload lacks it, so
                // level 0 and Controls refer to the same list instance. That list may be null if
                // Controls was absent.
                ScaledControls.Add(0, Controls);
            }

            // Ensure the gaps are filled.
            ValidateAndCorrectScaledControls();
        }

        [JsonIgnore]
        private int _MinWorkoutScale = int.MinValue;

        [JsonIgnore]
        private int _MaxWorkoutScale = int.MinValue;

        /// <summary>
        /// Construct a default workout instance.
        /// </summary>
        public Workout()
        {
        }

        /// <summary>
        /// Gets the minimum workout scale (also, known as fenreVio "level").
        /// </summary>
        [JsonIgnore]
        public int MinWorkoutScale
        {
            get
            {
                // The computed value is cached on first read and never recomputed. A later change
                // to ScaledControls, including gap filling, does not update MinWorkoutScale.
                // int.MinValue marks "not yet computed", so a real minimum key of int.MinValue
                // would be computed again on every read.
                if (_MinWorkoutScale != int.MinValue)
                    return _MinWorkoutScale;

                // When scaled controls are missing, both the minimum and the maximum scale are
                // reported as 0, so only scale 0 passes the range check in
                // GetScaledWorkoutControls.
                if (IsMissingScaledControls())
                {
                    _MinWorkoutScale = 0;
                    return _MinWorkoutScale;
                }

                _MinWorkoutScale = ScaledControls.Keys.Min();
                return _MinWorkoutScale;
            }
        }

        /// <summary>
        /// List of filters from the Lycan API that describe the the workout. Ex: For "fenreVio" premade workouts,
        /// there's a new filter called "fenrevio_built".
        /// </summary>
        public List<string> WorkoutFilters { get; set; }

        /// <summary>
        /// Gets the maximum workout scale (also, known as fenreVio "level").
        /// </summary>
        [JsonIgnore]
        public int MaxWorkoutScale
        {
            get
            {
                // This caches the maximum the same way as MinWorkoutScale. It is fixed on first
                // read, and int.MinValue means "not yet computed".
                if (_MaxWorkoutScale != int.MinValue)
                    return _MaxWorkoutScale;

                if (IsMissingScaledControls())
                {
                    _MaxWorkoutScale = 0;
                    return _MaxWorkoutScale;
                }

                _MaxWorkoutScale = ScaledControls.Keys.Max();
                return _MaxWorkoutScale;
            }
        }

        /// <summary>
        /// Gets or sets the workout identifier.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Gets or sets the title of the workout.
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Gets or sets the description.
		/// </summary>
		/// <value>The description.</value>
		public string Description { get; set; }

        /// <summary>
        /// Gets or sets the workout group identifier.
        /// </summary>
        public string WorkoutGroupId { get; set; }

        /// <summary>
        /// Gets or sets the controls.
        /// </summary>
        public List<Control> Controls { get; set; }

        /// <summary>
        /// Gets or sets the media.
        /// </summary>
        public List<MediaItem> Media { get; set; }

        /// <summary>
        /// Gets or sets the geo.
        /// </summary>
        public GeoSet Geo { get; set; }

        /// <summary>
        /// Gets or sets the image uris.
        /// </summary>
        public WorkoutImages ImageUris { get; set; }

        /// <summary>
        /// Gets or sets the owner identifier.
        /// </summary>
        public string OwnerId { get; set; }

        /// <summary>
        /// Image URI representing the workout from the REST API.
        /// </summary>
        public string ImageUri { get; set; }

        /// <summary>
        /// Represents the difficulty rating.
        /// </summary>
        public DifficultyGroup Difficulty { get; set; }

        /// <summary>
        /// Id of the video.
        /// </summary>
        public string VideoId { get; set; }

        /// <summary>
        /// Id of the workout's video at the video host (set on video workouts).
        /// </summary>
        public string BrightcoveVideoId { get; set; }

        /// <summary>
        /// Value associated with TargetType.
        /// </summary>
        public virtual double TargetValue { get; set; }

        /// <summary>
        /// Whether to this workout has been complete.
        /// </summary>
        public bool IsComplete { get; set; }

        /// <summary>
        /// Gets or sets the ratings which are the overall rating and number of ratings for this workout.
        /// </summary>
        public WorkoutRating Ratings { get; set; }

        /// <summary>
        /// Metadata class for this workout (currently only video workouts use this).
        /// </summary>
        public VideoWorkoutMetadata Metadata { get; set; }

        /// <summary>
        /// Represents whether the workout is for live daily workout sessions (where the time is 1:20).
        /// </summary>
        public bool IsLiveWorkout { get; set; }

        /// <summary>
        /// Whether the workout is optimized for a pulse monitor.
        /// </summary>
        public bool IsPulseOptimized { get; set; }

        /// <summary>
        /// Estimated values for the workout.
        /// </summary>
        public WorkoutEstimates Estimates { get; set; }

        /// <summary>
        /// List of filters to identify unique GZ workouts or promotions. Each one will contain an equipment type
        /// that this filter is valid for so that multiple market types can share promotional workouts. See the
        /// LibraryFilters property of Market for the equipment types they support.
        /// </summary>
        public List<LibraryFilter> LibraryFilters { get; set; }

        /// <summary>
        /// Sometimes, (for legacy reasons with the activity log) the Activity Log will save a converted workout and will not
        /// actually convert the activity log to a real workout. This flag tells Shire to delete this workout. Default value is `false`.
        /// </summary>
        public bool? CreatedFromActivityLog { get; set; }

        /// <summary>
        /// Number of times the workout has been completed. A value of null means that the usage count was not pulled down.
        /// </summary>
        public int? UsageCount { get; set; }

        [JsonProperty(PropertyName = "scaled_controls")]
        [JsonConverter(typeof(ScaledWorkoutControlsConverter))]
        public Dictionary<int, List<Control>> ScaledControls { get; set; }

        public List<TimestampedValue> HeartRateZones { get; set; }

        /// <summary>
        /// The starting level of the scaled controls.
        /// </summary>
        [JsonProperty(PropertyName = "starting_level")]
        [JsonConverter(typeof(ScaledLevelValueConverter))]
        public int StartingControlLevel { get; set; }

        [JsonProperty(PropertyName = "primary_label")]
        public string PrimaryLabel { get; set; }

        [JsonConverter(typeof(StringEnumConverter))]
        public WorkoutType Type { get; set; }

        [JsonConverter(typeof(UnixTimeConverter))]
        public DateTime Created { get; set; }

        [JsonProperty(PropertyName = "target_type")]
        [JsonConverter(typeof(StringEnumConverter))]
        public TargetType Target { get; set; }

        public class WorkoutEstimates : IDeepCloneable<WorkoutEstimates>
        {
            public WorkoutEstimates()
            {}

            public double Calories { get; set; }
            public double Time { get; set; }
            public double Distance { get; set; }
            public double GrossElevationGain { get; set; }
            public double GrossElevationLoss { get; set; }
            public double FitScore { get; set; }

            public WorkoutEstimates DeepClone()
            {
                return new WorkoutEstimates()
                {
                    Calories = Calories,
                    Time = Time,
                    Distance = Distance,
                    GrossElevationGain = GrossElevationGain,
                    GrossElevationLoss = GrossElevationLoss,
                    FitScore = FitScore
                };
            }

            object IDeepCloneable.DeepClone()
            {
                return DeepClone();
            }
        }

        public class WorkoutRating : IDeepCloneable<WorkoutRating>
        {
            public WorkoutRating()
            {}

            public double Average { get; set; }
            public int Count { get; set; }
            public int? CurrentUser { get; set; }

            public WorkoutRating DeepClone()
            {
                return new WorkoutRating()
                {
                    Average = Average,
                    Count = Count,
                    CurrentUser = CurrentUser
                };
            }

            object IDeepCloneable.DeepClone()
            {
                return DeepClone();
            }
        }

        public class DifficultyGroup : IDeepCloneable<DifficultyGroup>
        {
            public DifficultyGroup()
            {}

            [JsonConverter(typeof(StringEnumConverter))]
            public DifficultyRating Rating { get; set; }
            public int Level { get; set; }
            public double Score { get; set; }

            public DifficultyGroup DeepClone()
            {
                return new DifficultyGroup()
                {
                    Rating = this.Rating,
                    Level = this.Level,
                    Score = this.Score
                };
            }

            object IDeepCloneable.DeepClone()
            {
                return DeepClone();
            }
        }

        public class GeoSet : IDeepCloneable<GeoSet>, IDisposable
        {
            public GeoSet()
            {}

            public Path Path { get; set; }

            public GeoSet DeepClone()
            {
                return new GeoSet()
                {
                    Path = this.Path?.DeepClone()
                };
            }

            object IDeepCloneable.DeepClone()
            {
                return this.DeepClone();
            }

            public void Dispose()
            {
                this.Path?.Dispose();
                this.Path = null;
            }
        }

        public class WorkoutImages : IDeepCloneable<WorkoutImages>
        {
            public WorkoutImages()
            {}

            /// <summary>
            /// Image URI representing the workout from the REST API.
            /// </summary>
            public string Cover { get; set; }

            public WorkoutImages DeepClone()
            {
                return new WorkoutImages()
                {
                    Cover = Cover
                };
            }

            object IDeepCloneable.DeepClone()
            {
                return DeepClone();
            }
        }

        /// <summary>
        /// Represents the scaled workout controls, total scale range, and starting level.
        /// </summary>
        public class ScaledWorkoutDetails
        {
            /// <summary>
            /// Dictionary of int scale -> List of <see cref="Control"/>.
            /// </summary>
            public Dictionary<int, List<Control>> ScaledControls { get; }

            /// <summary>
            /// This is the starting level for the scaled workout.
            /// </summary>
            public int StartingLevel { get; set; }

            /// <summary>
            /// Minimum range of this instance's <see cref="ScaledControls"/> dictionary.
            /// </summary>
            public int MinScaleLevel { get; }

            /// <summary>
            /// Maximum range of this instance's <see cref="ScaledControls"/> dictionary.
            /// </summary>
            public int MaxScaleLevel { get; }

            /// <summary>
            /// Construct a new scaled workout details.
            /// </summary>
            /// <param name="scaledControls">Scaled controls dictionary.</param>
            /// <param name="startingLevel"><see cref="StartingLevel"/></param>
            public ScaledWorkoutDetails(Dictionary<int, List<Control>> scaledControls, int startingLevel)
            {
                // The dictionary is stored by reference, not copied, so later changes to the
                // workout's ScaledControls show up in this object, and changes made here show up
                // in the workout.
                ScaledControls = scaledControls;
                StartingLevel = startingLevel;

                // The constructor calls Min and Max on the keys, so an empty dictionary throws
                // InvalidOperationException here. GetScaledWorkoutDetails avoids that by checking
                // IsMissingScaledControls first.
                MinScaleLevel = ScaledControls.Keys.Min();
                MaxScaleLevel = ScaledControls.Keys.Max();
            }
        }

        /// <summary>
        /// Class for the geo path JSON node in a workout.
        /// </summary>
        public class Path : IDeepCloneable<Path>, IDisposable
        {
            public Path()
            {}

            /// <summary>
            /// The smallest distance between LatLng points for the course.
            /// </summary>
            public const double MinimumDistance = 3d;

            protected List<LatLngAtDistance> _latLngsAtDistances { get; set; }

            [JsonIgnore]
            public List<LatLngAtDistance> LatLngsAtDistances
            {
                get
                {
                    if (_latLngsAtDistances == null)
                    {
                        // The distance table is built lazily on first access and then kept.
                        // Changing Coordinates afterwards does not rebuild it unless
                        // UpdateDistanceLatLng is called again.
                        UpdateDistanceLatLng();
                    }

                    return _latLngsAtDistances;
                }
            }

            public string Type { get; set; }
            public List<List<double>> Coordinates { get; set; }

            /// <summary>
            /// Entries with fewer than two numbers are dropped. Each entry is read as longitude
            /// first and latitude second, which is the coordinate order in GeoJSON.
            /// </summary>
            public List<LatLng> LatLngs => Coordinates.Where(x => x != null && x.Count >= 2).Select(x => new LatLng(x[1], x[0], false)).ToList();

            /// <summary>
			/// Gets the latitude and longitude coordinate a specific amount of meters into the workout (along the path, not in a straight line).
			/// </summary>
			/// <param name="meters">Meters along the path.</param>
			/// <returns>A LatLng coordinate along the path.</returns>
            public LatLng LatLngAtMeter(double meters)
            {
                // Clamping to zero keeps a negative distance from falling before the first point
                // at 0 metres.
                meters = Math.Max(meters, 0);

                if (_latLngsAtDistances == null)
                {
                    UpdateDistanceLatLng();
                }

                // precondition: Distances are increasing
                return _latLngsAtDistances.Last(x => x.Meters <= meters).LatLng;
            }

            public void UpdateDistanceLatLng()
            {
                var latlngs = LatLngs;
                _latLngsAtDistances = new List<LatLngAtDistance>();

                // With no usable coordinates the list stays empty rather than null. Because of
                // that, LatLngsAtDistances does not rebuild it on every access.
                if (latlngs.Count < 1)
                    return;

                _latLngsAtDistances.Add(new LatLngAtDistance(0.0, latlngs[0]));

                // Create a list of LatLngs at exact distances in meters from the starting spot.
                for (var i = 1; i < latlngs.Count; i++)
                {
                    var prev = _latLngsAtDistances.Last();
                    // Each point's distance adds the straight-line distance from the previous
                    // point to the running total, so the values only grow. Example: legs of 5 m
                    // and 7 m put the third point at 12 m.
                    var date = prev.Meters + prev.LatLng.GetDistanceTo(latlngs[i]);
                    var next = new LatLngAtDistance(date, latlngs[i]);

                    // The range between the previous point and the next one is added with
                    // intermediate points at the MinimumDistance spacing of 3 m. The next
                    // iteration takes its previous point from the end of this list, so each step
                    // builds on what was just added.
                    _latLngsAtDistances.AddRange(prev.GetPointsBetween(next, MinimumDistance));
                }
            }

            public void Dispose()
            {
                _latLngsAtDistances?.Clear();
                _latLngsAtDistances = null;
                Coordinates?.Clear();
                Coordinates = null;
            }

            public Path DeepClone()
            {
                return new Path()
                {
                    Coordinates = Coordinates?.Select(x => x.ToList()).ToList(),
                    Type = Type
                };
            }

            object IDeepCloneable.DeepClone()
            {
                return this.DeepClone();
            }
        }

        /// <summary>
        /// This is a specialized media item with metadata information for a video workout. (See: "The Core API" to know when
        /// to use metadata).
        /// </summary>
        public class MediaItem : IDeepCloneable<MediaItem>
        {
            public enum MediaItemType { Image, Video, AudioClip, AudioPhrase };

            public MediaItem()
            {}

            /// <summary>
            /// When in the workout this media item is.
            /// </summary>
            public double At { get; set; }

            /// <summary>
            /// Media identifier.
            /// </summary>
            public string MediaId { get; set; }

            /// <summary>
            /// The type of this media item.
            /// </summary>
            [JsonConverter(typeof(StringEnumConverter))]
            public MediaItemType MediaType { get; set; }

            public MediaItem DeepClone()
            {
                return new MediaItem()
                {
                    At = this.At,
                    MediaId = this.MediaId,
                    MediaType = this.MediaType
                };
            }

            object IDeepCloneable.DeepClone()
            {
                return this.DeepClone();
            }
        }

        /// <summary>
		/// Generic  class for controls that are parsed from workout "timelines".
		/// </summary>
		public class TimestampedValue : IDeepCloneable<TimestampedValue>
        {
            public TimestampedValue()
            {
            }

            /// <summary>
            /// Gets or sets when the control instance's value should be set.
            /// </summary>
            /// <value>At seconds into the workout.</value>
            public double At { get; set; }

            /// <summary>
            /// Gets or sets the value.
            /// </summary>
            public double Value { get; set; }

            public override string ToString()
            {
                return $"[At={At}, Value={Value}]";
            }

            public TimestampedValue DeepClone()
            {
                return new TimestampedValue()
                {
                    At = this.At,
                    Value = this.Value
                };
            }

            object IDeepCloneable.DeepClone()
            {
                return this.DeepClone();
            }
        }

        /// <summary>
        /// Class for controls that are pulled from a workout.
        /// </summary>
        public class Control : TimestampedValue, IDeepCloneable<Control>
        {
            private const double DefaultStandardMps = 0.44704;
            private const double DefaultMetricMps = 0.555556;

            public Control()
            {
            }

            /// <summary>
            /// Whether the value has been overridden by the user.
            /// </summary>
            public bool OverriddenByUser { get; set; }

            /// <summary>
            /// Whether to the value has been sent to the console.
            /// </summary>
            public bool HasBeenSent { get; set; }

            /// <summary>
            /// Whether to reset the "overridden by user" status so that the user can now override the control.
            ///
            /// This is set to true when a user releases a control.
            /// </summary>
            public bool SentToResetOverrideByUser { get; set; }

            /// <summary>
            /// Control type (speed, gear, incline, resistance).
            /// </summary>
            [JsonConverter(typeof(StringEnumConverter))]
            public ControlType Type { get; set; }

            /// <summary>
			/// Is the value the default speed for start-speed controls (0.555556 m/s or 0.44704 m/s)?
            /// </summary>
            /// <returns>True if this is the default speed value.</returns>
            public bool IsDefaultStartSpeed()
            {
                // The match uses AlmostEqual's default tolerance. Both the metric and the imperial
                // start speeds count as the default.
                return Value.AlmostEqual(DefaultMetricMps) || Value.AlmostEqual(DefaultStandardMps);
            }

            /// <summary>
            /// See if this control value is "almost equal" to its default value.
            /// </summary>
            /// <returns>True if it is.</returns>
            public bool IsAlmostDefaultValue(int decimalPlaces)
            {
                switch (Type)
                {
                    case ControlType.Mps:
                        return Value.AlmostEqual(DefaultMetricMps, decimalPlaces) || Value.AlmostEqual(DefaultStandardMps, decimalPlaces);
                    case ControlType.Gear:
                        return Value.AlmostEqual((double)DefaultGear, decimalPlaces);
                    case ControlType.Incline:
                        return Value.AlmostEqual(DefaultIncline, decimalPlaces);
                    case ControlType.RelativeResistance:
                    case ControlType.Resistance:
                        return Value.AlmostEqual(DefaultResistance, decimalPlaces);
                    default:
                        // Control types without a listed default are compared against 0.
                        return Value.AlmostEqual(0, decimalPlaces);
                }
            }

            public enum ControlType
            {
                [EnumMember(Value = "incline")]
                Incline,
                [EnumMember(Value = "mps")]
                Mps,
                [EnumMember(Value = "resistance")]
                Resistance,
                [EnumMember(Value = "gear")]
                Gear,
                [EnumMember(Value = "rpm")]
                Rpm,
                [EnumMember(Value = "watts")]
                Watts,
                [EnumMember(Value = "calories")]
                Calories,
                [EnumMember(Value = "zone")]
                Zone,
                [EnumMember(Value = "relativeResistance")]
                RelativeResistance,
                [EnumMember(Value = "spm")]
                SPM,
                [EnumMember(Value = "estimated_bpm")]
                EstimatedBPM,
                AscentResistance,
                IntervalMessage,
                Crank
            };

            public override string ToString()
            {
                return $"[Control: At={At}, Value={Value}, Type={Type}, Overridden={OverriddenByUser}, HasBeenSet={HasBeenSent}]";
            }

            public new Control DeepClone()
            {
                return new Control()
                {
                    At = At,
                    Value = Value,
                    OverriddenByUser = OverriddenByUser,
                    HasBeenSent = HasBeenSent,
                    SentToResetOverrideByUser = SentToResetOverrideByUser,
                    Type = Type
                };
            }

            object IDeepCloneable.DeepClone()
            {
                return this.DeepClone();
            }
        }

        /// <summary>
        /// Class for a library filter object.
        /// </summary>
        public class LibraryFilter : IDeepCloneable<LibraryFilter>, IDisposable
        {
            public LibraryFilter()
            {}

            /// <summary>
            /// Equipment type for library filter.
            /// </summary>
            public string EquipmentType { get; set; }

            /// <summary>
            /// List of <see cref="LibraryFilterCategory"/> categories with subcategories.
            /// </summary>
            public List<LibraryFilterCategory> Categories { get; set; }

            public LibraryFilter DeepClone()
            {
                return new LibraryFilter()
                {
                    EquipmentType = EquipmentType,
                    Categories = Categories?.Select(x => x?.DeepClone())?.ToList()
                };
            }

            object IDeepCloneable.DeepClone()
            {
                return this.DeepClone();
            }

            public void Dispose()
            {
                EquipmentType = null;
                Categories?.ClearWithDisposal(x => x?.Dispose());
                Categories = null;
            }
        }

        /// <summary>
        /// Class that represents a workout library filter category with subcategories.
        /// </summary>
        public class LibraryFilterCategory : IDeepCloneable<LibraryFilterCategory>, IDisposable
        {
            public LibraryFilterCategory()
            {}

            /// <summary>
            /// Category name.
            /// </summary>
            public string Name { get; set; }

            /// <summary>
            /// List of <see cref="LibraryFilterCategory"/> subcategories.
            /// </summary>
            public List<string> Subcategories { get; set; }

            public LibraryFilterCategory DeepClone()
            {
                return new LibraryFilterCategory()
                {
                    Name = Name,
                    Subcategories = Subcategories?.ToList()
                };
            }

            object IDeepCloneable.DeepClone()
            {
                return this.DeepClone();
            }

            public void Dispose()
            {
                Name = null;
                Subcategories?.Clear();
                Subcategories = null;
            }
        }

        /// <summary>
        /// A metadata class for all metadata in a video workout.
        /// </summary>
        public class VideoWorkoutMetadata : IDeepCloneable<VideoWorkoutMetadata>
        {
            public VideoWorkoutMetadata()
            {}

            /// <summary>
			/// Gets or sets the audio URI.
			/// </summary>
			/// <value>The audio URI.</value>
			[JsonConverter(typeof(AacToM4aConverter))]
            public string Audio { get; set; }

            /// <summary>
            /// Trainer identifier.
            /// </summary>
            [JsonProperty("trainer")]
            public string TrainerId { get; set; }

            /// <summary>
            /// Inform trainer with alternative attributes asking for extra equipment.
            /// </summary>
            public List<VideoEquipment> Equipment { get; set; }

            /// <summary>
            /// Gets or sets the titles.
            /// </summary>
            public List<TitleEvent> Titles { get; set; }

            /// <summary>
            /// Gets or sets the calorie multipliers.
            /// </summary>
            public List<CalorieMultiplierEvent> CalorieMultipliers { get; set; }

            /// <summary>
            /// Gets or sets the supersets.
            /// </summary>
            public List<Superset> Supersets { get; set; }

            /// <summary>
            /// Gets or sets the average heart rate throughout the course of the workout.
            /// </summary>
            [JsonProperty("average_heart_rate")]
            public double? AverageHeartRate { get; set; }

            /// <summary>
            /// Trainer for this workout.
            /// </summary>
            [JsonIgnore]
            public Trainer Trainer { get; set; }

            public VideoWorkoutMetadata DeepClone()
            {
                return new VideoWorkoutMetadata()
                {
                    Audio = Audio,
                    TrainerId = TrainerId,
                    Equipment = Equipment.DeepClone(),
                    Titles = Titles.DeepClone(),
                    CalorieMultipliers = CalorieMultipliers.DeepClone(),
                    Supersets = Supersets.DeepClone(),
                    Trainer = Trainer?.DeepClone(),
                    AverageHeartRate = this.AverageHeartRate
                };
            }

            object IDeepCloneable.DeepClone()
            {
                return this.DeepClone();
            }

            public interface IVideoEvent
            {
                int Start { get; set; }
                int End { get; set; }
            }

            public class VideoEquipment : IDeepCloneable<VideoEquipment>
            {
                public string Title { get; set; }
                public string Subtitle { get; set; }
                public string ImageUrl { get; set; }

                public VideoEquipment DeepClone()
                {
                    return new VideoEquipment()
                    {
                        Title = Title,
                        Subtitle = Subtitle,
                        ImageUrl = ImageUrl
                    };
                }

                object IDeepCloneable.DeepClone()
                {
                    return this.DeepClone();
                }
            }

            public abstract class VideoEvent : IVideoEvent
            {
                public int Start { get; set; }
                public int End { get; set; }
                [JsonIgnore]
                public int StartSeconds => Start;
                [JsonIgnore]
                public int EndSeconds => End;

                protected VideoEvent()
                {
                }
            }

            public class TitleEvent : VideoEvent, IDeepCloneable<TitleEvent>
            {
                public string Title { get; set; }
                public string Subtitle { get; set; }

                public TitleEvent DeepClone()
                {
                    return new TitleEvent()
                    {
                        Start = this.Start,
                        End = this.End,
                        Title = this.Title,
                        Subtitle = this.Subtitle
                    };
                }

                object IDeepCloneable.DeepClone()
                {
                    return this.DeepClone();
                }
            }

            public class CalorieMultiplierEvent : VideoEvent, IDeepCloneable<CalorieMultiplierEvent>
            {
                public double Multiplier { get; set; }
                [JsonIgnore]
                public double CalorieMultiplier => Multiplier;

                public CalorieMultiplierEvent DeepClone()
                {
                    return new CalorieMultiplierEvent()
                    {
                        Start = this.Start,
                        End = this.End,
                        Multiplier = this.Multiplier
                    };
                }

                object IDeepCloneable.DeepClone()
                {
                    return this.DeepClone();
                }
            }

            public class Superset : IDeepCloneable<Superset>
            {
                public class Set : IDeepCloneable<Set>
                {
                    public double Start { get; set; }
                    public double End { get; set; }
                    public string Title { get; set; }
                    public int Reps { get; set; }

                    public Set DeepClone()
                    {
                        return new Set()
                        {
                            Start = this.Start,
                            End = this.End,
                            Title = this.Title,
                            Reps = this.Reps
                        };
                    }

                    object IDeepCloneable.DeepClone()
                    {
                        return this.DeepClone();
                    }
                }

                public double Start { get; set; }
                public double End { get; set; }
                public string Title { get; set; }
                public List<Set> Sets { get; set; }

                public Superset DeepClone()
                {
                    return new Superset()
                    {
                        Start = Start,
                        End = End,
                        Title = Title,
                        Sets = Sets.DeepClone()
                    };
                }

                object IDeepCloneable.DeepClone()
                {
                    return DeepClone();
                }
            }
        }

        /// <summary>
        /// Represents a filter for workout requests (see <see cref="Search"/>).
        /// </summary>
        public class Query
        {
            public Query()
            {}

            /// <summary>
            /// Filter by workout identifiers.
            /// </summary>
            public string[] Ids { get; set; }

            /// <summary>
            /// Filter by workout types the resulting workouts can be.
            /// </summary>
            public string[] Types { get; set; }

            /// <summary>
            /// Used to filter by owner.
            /// </summary>
            public string OwnerId { get; set; }

            /// <summary>
            /// Filter by the workout's target type.
            /// </summary>
            public TargetType Target { get; set; }

            /// <summary>
            /// Controls whether any geo-related workouts should be included in the results.
            /// </summary>
            public bool? hasGeo { get; set; }

            /// <summary>
            /// The workout's target value.
            /// </summary>
            public double? TargetValue { get; set; }
        }

        /// <summary>
        /// Generates a cache key string for the specified values that will be similar to the url query string
        /// Lycan uses for filtering workouts, (made for fetching specific workouts).
        /// </summary>
        /// <param name="id">Specific workout id.</param>
        /// <param name="userId">Specific user id. This will most of the time be the current logged in user id.</param>
        /// <param name="softwareNumber">Optional software number used to specify which URL Lycan will use to make its requests.</param>
        /// <param name="trim">Whether we're trimming the fetched workout during the request.</param>
        /// <param name="doEnableScaling">Whether we need to retrieve scaled controls.</param>
        /// <returns>The cache key string.</returns>
        private static string CacheKey(string id, string userId, int? softwareNumber = null, bool trim = false, bool doEnableScaling = false)
		{
            // The key combines the workout id and user id with optional flags, so each user and
            // each request shape gets its own cache entry. Example: "42-userid-7-sn-3-scaled".
            var cacheKey = $"{id}-userid-{userId}";
            if (softwareNumber != null)
                cacheKey += "-sn-" + softwareNumber;
            if (trim)
                cacheKey += "-trimmed";
            if (doEnableScaling)
                cacheKey += "-scaled";
            return cacheKey;
        }

        public async Task<IBitmap> GetImage(IBlobCache cache, bool force = false)
		{
			try
			{
				// Cached images expire after WorkoutDataCacheDays. Any failure is logged and
				// returns null instead of throwing.
				return await cache.LoadImageFromUrl(ImageUri, force, null, null, DateTimeOffset.Now.AddDays(WorkoutDataCacheDays));
			}
			catch (Exception e)
			{
                Log.Error("Api", e.Message);
                Log.Error("Api", e.StackTrace);
			}
			return null;
		}

        /// <summary>
        /// Gets a specific workout by its id.
        /// </summary>
        /// <returns>The workout.</returns>
        /// <param name="api">The API service.</param>
        /// <param name="id">Specific workout identifier.</param>
        /// <param name="softwareNumber">Specific software number for Lycan to use when fetching the workout.</param>
        /// <param name="force">Whether to invalidate any currently saved workout.</param>
        /// <param name="doEnableScaling">Whether we need to retrieve scaled controls.</param>
        public static async Task<Workout> Get(IFenrevioApiService api, string id, int softwareNumber, bool force = false, bool doEnableScaling = false)
		{
            // Anonymous callers use an empty user id, so all logged-out requests share one cache
            // entry per workout.
            var userId = api.HasLoggedInUser ? api.CurrentlyAuthenticatedUserId : "";
            var cacheKey = CacheKey(id, userId, softwareNumber, doEnableScaling: doEnableScaling);
            if (force)
            {
                // Forcing a refresh removes the cached entry first, so GetThenFetchIfNecessary has
                // to hit the network.
                await api.Cache.InvalidateObject<Workout>(cacheKey);
            }
            // Entries expire after WorkoutDataCacheDays, which is one day.
            return await api.Cache.GetThenFetchIfNecessary(cacheKey, () => FetchWorkout(api, id, softwareNumber, doEnableScaling), DateTimeOffset.Now.AddDays(WorkoutDataCacheDays));
		}

        /// <summary>
        /// The workout from the API's own workout endpoint (the other version's form: no software
        /// number, no scaled controls), cached under its id.
        /// </summary>
        public static async Task<Workout> Get(IFenrevioApiService api, string id, bool force = false)
        {
            if (force)
                await api.Cache.InvalidateObject<Workout>(id);

            return await api.Cache.GetOrFetchObject(id, () => DefaultPolicy.ExecuteAsync(() => api.Service.GetWorkout(id)), DateTimeOffset.Now.AddDays(WorkoutDataCacheDays));
        }

        /// <summary>
        /// Fetches the workout from Lycan using Polly.
        /// </summary>
        /// <param name="api">The API service.</param>
        /// <param name="id">Specific workout identifier.</param>
        /// <param name="softwareNumber">Specific software number for Lycan to use when fetching the workout.</param>
        /// <param name="doEnableScaling">Whether we need to retrieve scaled controls.</param>
        protected static Task<Workout> FetchWorkout(IFenrevioApiService api, string id, int softwareNumber, bool doEnableScaling = false)
        {
            Log.Trace("Api", $"Fetching workout id: {id}, softwareNumber: {softwareNumber} from Lycan API");
            // Single fetches go through DefaultPolicy, so transient failures are retried there.
            return DefaultPolicy.ExecuteAsync(async () => await api.GetGatewayService<IIFitLycanApi>().GetWorkout(id, softwareNumber, doEnableScaling));
        }

        /// <summary>
        /// Gets the authenticated user's list of custom workouts.
        /// </summary>
        /// <returns>The my workouts.</returns>
        /// <param name="api">The API service.</param>
        /// <param name="user">The user whose workouts are fetched.</param>
        public static async Task<List<Workout>> GetMyWorkouts(IFenrevioApiService api, User user)
		{
			var query = new Query() { OwnerId = user.Id, Target = TargetType.Unknown };
			return await Search(api, query);
		}

		public static async Task SetWorkoutRating(IFenrevioApiService api, string id, int rating)
		{
			var model = new Rating() {Value = rating};
			await api.Service.SetWorkoutRating(id, model);
		}

		public static async Task<List<Workout>> GetWorkouts(IFenrevioApiService api, List<string> workoutIds, int? softwareNumber = null, bool trim = false, bool doEnableScaling = false)
		{
			var authenticatedUserId = api.HasLoggedInUser ? api.CurrentlyAuthenticatedUserId : "";

            // The key function must produce exactly the key used in the lookup loop, otherwise
            // inserted workouts would never be found again.
            Func<Workout, string> keyFunc = x => CacheKey(x.Id, authenticatedUserId, softwareNumber, trim, doEnableScaling);

            string trimFields = null;
            if (trim)
            {
                // With trimming on, the heavy timeline fields are named in the request so they can
                // be left out of the response.
                trimFields = "controls,scaledControls,heartRateZones";
			}

			// The capacity is set to about 1.5 times the requested count to limit resizing. The
			// dictionary is keyed by id, so duplicate ids in the input are looked up only once.
			var workouts = new Dictionary<string, Workout>((int)(workoutIds.Count * 1.5));
            foreach (var id in workoutIds.Distinct())
            {
                try
                {
                    // A cache miss shows up as KeyNotFoundException. The entry is recorded as null
                    // so the id is fetched below.
                    workouts[id] = await api.Cache.GetObject<Workout>(CacheKey(id, authenticatedUserId, softwareNumber, trim, doEnableScaling));
                }
                catch (KeyNotFoundException)
                {
	                workouts[id] = null;
                }
            }

            // Every id whose cached value is null is fetched again. That includes ids that were
            // cached as null, not only ids that were missing from the cache.
            var notFound = workouts.Where(x => x.Value == null).Select(x => x.Key).ToList();
			if (notFound.Count > 0)
			{
				var loaded = await FetchWorkouts(api, notFound, trimFields, softwareNumber, doEnableScaling);
				foreach (var workout in loaded)
				{
  					// Results are keyed by the Id returned from the server. A returned id that was
  					// not requested is still added here, but it is never returned, because the
  					// output list below follows workoutIds.
  					workouts[workout.Id] = workout;
				}
				if (loaded.Count > 0)
					await api.Cache.InsertObjects(loaded.ToDictionary(keyFunc), DateTimeOffset.Now.AddDays(WorkoutDataCacheDays));
			}

			var ret = new List<Workout>(workoutIds.Count);

			// The output follows the order of the input and repeats an id as often as the input
			// does. Ids that the server did not return are left out.
			foreach (string id in workoutIds)
			{
				if (workouts[id] != null)
					ret.Add(workouts[id]);
			}

			return ret;
		}

        private static async Task<List<Workout>> FetchWorkouts(IFenrevioApiService api, List<string> notFound, string trimFields, int? softwareNumber = null, bool doEnableScaling = false)
        {
            // This returns null rather than an empty list. GetWorkouts never passes null here.
            if (notFound == null)
                return null;

            var tasks = new List<Task<List<Workout>>>();
            var index = 0;
            while (index < notFound.Count)
            {
                // Ids are requested in batches of 14, and all batches are sent at once. Example:
                // 30 ids are sent as requests of 14, 14 and 2.
                var workoutBatch = notFound.Skip(index).Take(14).ToList();
                if (workoutBatch != null)
                {
                    index += workoutBatch.Count;
                    tasks.Add(FetchWorkoutsWithTrainer(api, workoutBatch, softwareNumber, trimFields, doEnableScaling));
                }
            }

            // If any batch fails, WhenAll rethrows the error and none of the results are returned.
            // Unlike a single fetch, batches are not wrapped in the retry policy.
            return (await Task.WhenAll(tasks)).SelectMany(x => x).ToList();
		}

        private static async Task<List<Workout>> FetchWorkoutsWithTrainer(IFenrevioApiService api, IEnumerable<string> workoutIds, int? softwareNumber = null, string trimFields = null, bool doEnableScaling = false)
        {
            if (workoutIds == null)
            {
                return null;
            }

            var ids = string.Join(",", workoutIds);
            // The workout request is outside the try block, so a failure here reaches the caller.
            var workouts = await api.GetGatewayService<IIFitLycanApi>().LoadWorkouts(ids, softwareNumber, trimFields, doEnableScaling);
            // Attaching trainers is best effort. Any failure, including a duplicate trainer Id in
            // ToDictionary or a null result, leaves the workouts without trainers but still
            // returns them.
            try
            {
                var trainerIds = workouts.Select(x => x.Metadata?.TrainerId).Where(x => !string.IsNullOrWhiteSpace(x)).Distinct().ToList();
                var trainerTasks = trainerIds.Select(x => Trainer.Get(api, x)).ToList();

                var trainersResults = await Task.WhenAll(trainerTasks);
                var trainers = trainersResults.Select(x => x).ToDictionary(x => x.Id);

                foreach (var workoutWithTrainerId in workouts.Where(x => !string.IsNullOrWhiteSpace(x.Metadata?.TrainerId) && trainers.ContainsKey(x.Metadata.TrainerId)))
                {
                    workoutWithTrainerId.Metadata.Trainer = trainers[workoutWithTrainerId.Metadata.TrainerId];
                }
            }
            catch (Exception)
            {
                // Doesn't matter if we can't load the trainers...
            }

            return workouts;
        }

        /// <summary>
        /// Search for workouts contained in a user's vault, or paged search consisting of public workouts...
        /// </summary>
        /// <param name="api">The API service.</param>
        /// <param name="query">Search parameters</param>
        /// <returns>Search results.</returns>
        public static async Task<List<Workout>> Search(IFenrevioApiService api, Query query = null, bool doEnableScaling = false)
		{
			var ids = query?.Ids == null ? null : string.Join(",", query.Ids);
			var types = query?.Types == null ? null : string.Join(",", query.Types);
			// For a null query, Target is skipped by the null-conditional chain. For a non-null
			// query, Target defaults to Seconds, so the "seconds" filter is sent unless the caller
			// changes it. The Unknown target maps to an empty string.
			return await DefaultPolicy.ExecuteAsync(async () => await api.GetGatewayService<IIFitLycanApi>().SearchWorkouts(ids, types, query?.OwnerId, query?.Target.GetAttribute<EnumMemberAttribute>().Value, query?.hasGeo, query?.TargetValue, doEnableScaling));
		}

		public static async Task<CompletedCount> GetCompletedCount(IFenrevioApiService api, string workoutId)
		{
			return await DefaultPolicy.ExecuteAsync(async () => await api.Service.GetWorkoutCompletedCount(workoutId));
		}

        public void Dispose()
        {
            Title = null;
            Description = null;
            // Clearing Controls also empties level 0 of ScaledControls when both refer to the same
            // list.
            Controls?.Clear();
            Media?.Clear();
            Geo?.Dispose();
            Geo = null;
            ImageUri = null;
            this.LibraryFilters?.ClearWithDisposal(x => x?.Dispose());
            LibraryFilters = null;
        }

        public Workout DeepClone()
        {
            return new Workout()
            {
                Id = Id,
                Title = Title,
                Description = Description,
                WorkoutGroupId = WorkoutGroupId,
                Controls = Controls.DeepClone(),
                Media = Media.DeepClone(),
                Geo = Geo?.DeepClone(),
                ImageUris = ImageUris?.DeepClone(),
                OwnerId = OwnerId,
                ImageUri = ImageUri,
                Difficulty = Difficulty?.DeepClone(),
                VideoId = VideoId,
                TargetValue = TargetValue,
                Ratings = Ratings?.DeepClone(),
                Metadata = Metadata?.DeepClone(),
                PrimaryLabel = PrimaryLabel,
                Type = Type,
                Created = Created,
                Target = Target,
                ScaledControls = ScaledControls?.ToDictionary(entry => entry.Key, entry => entry.Value.DeepClone()),
                HeartRateZones = HeartRateZones?.DeepClone(),
                StartingControlLevel = StartingControlLevel,
                LibraryFilters = LibraryFilters?.Select(x => x?.DeepClone())?.ToList(),
                WorkoutFilters = WorkoutFilters?.ToList(),
                WorkoutNotificationFilters = WorkoutNotificationFilters?.ToList(),
                Estimates = Estimates?.DeepClone(),
                IsComplete = IsComplete,
                IsLiveWorkout = IsLiveWorkout,
                IsPulseOptimized = IsPulseOptimized,
                UsageCount = UsageCount,
                CreatedFromActivityLog = CreatedFromActivityLog
            };
        }

        object IDeepCloneable.DeepClone()
        {
            return DeepClone();
        }

		public async Task<String> Create(IFenrevioApiService api, bool anonymous = false)
		{
			// The response is disposed once Create returns, so only its Id is read here. The
			// anonymous flag is evaluated again on each retry.
			using var response = await DefaultPolicy.ExecuteAsync(async () =>
			{
				if (anonymous)
				{
					return await api.GetGatewayService<IIFitLycanApi>().CreateWorkoutAnonymously(this);
				}
				return await api.GetGatewayService<IIFitLycanApi>().CreateWorkout(this);
			});

			return response.Id;
		}

		/// <summary>
		/// Get the scaled controls for a specific workout scale.
		/// </summary>
		/// <param name="scale">The workout scale (removed 0-5 static workout scale limit).</param>
		/// <returns>List of controls if it exists, otherwise a null list.</returns>
		public List<Control> GetScaledWorkoutControls(int scale)
        {
			// The range check is made against the cached minimum and maximum only. A scale inside
			// that range whose key is absent still throws KeyNotFoundException, unless gap filling
			// has already added it. When scaled controls are missing and scale is 0, a null
			// ScaledControls returns null, while a dictionary lacking key 0 still throws.
			if (scale < MinWorkoutScale || scale > MaxWorkoutScale)
				return null;

            return ScaledControls?[scale];
        }

        /// <summary>
        /// Gets the scaled controls with their range and starting level.
        /// </summary>
        /// <returns>The scaled workout details, or null if the workout is missing scaled controls.</returns>
        public ScaledWorkoutDetails GetScaledWorkoutDetails()
        {
            if (IsMissingScaledControls())
                return null;

            // Only a workout with at least one non-zero level and no empty non-zero level reaches
            // this point, so the Min and Max calls in the constructor have keys to work on.
            return new ScaledWorkoutDetails(ScaledControls, StartingControlLevel);
        }

        /// <summary>
        /// Rounds all incline values to the nearest 0.5 to be supported by the console firmware.
        /// </summary>
        /// <param name="roundTo"></param>
        public void RoundInclineControls(double roundTo = DefaultInclineRounding)
        {
            RoundWorkoutControlsTo(roundTo, Control.ControlType.Incline);
        }

        /// <summary>
		/// Round all control values of a given type to the nearest value based on the passed "roundTo" parameter.
		/// </summary>
		public void RoundWorkoutControlsTo(double roundTo, Control.ControlType type)
        {
			// Don't round any values from a workout that has 0 defined controls
			if ((Controls?.Count ?? 0) < 1)
				return;

            // Zero and negative step sizes are rejected because the multiplier below is 1 /
            // roundTo.
            if (roundTo <= 0.0 +  double.Epsilon)
                throw new ArgumentOutOfRangeException(nameof(roundTo), "RoundTo value cannot be zero or negative.");

            var multiplier = 1.0 / roundTo;

            if (Controls != null)
            {
                foreach (var control in Controls)
                {
                    if (control != null && control.Type == type)
                    {
                        // Math.Round uses banker's rounding by default, so exact halves go to the
                        // even multiple. With roundTo 0.5 the multiplier is 2: 1.3 becomes
                        // round(2.6) / 2 = 1.5, and 1.25 becomes round(2.5) / 2 = 1.0.
                        control.Value = (Math.Round(multiplier * control.Value) / multiplier);
                    }
                }
            }
        }

        /// <summary>
        /// Log the data of this workout model into logcat (android) or the log file.
        /// </summary>
        /// <param name="message">This message can be used to notify the beginning or end of the controls log.</param>
        public void LogWorkoutControls(string message)
        {
            Logger.Log.Debug("Workout", $"#{message} Start logging controls for workout: Title: {Title} | Id: {Id}");
            // A null Controls list is passed to DoForEach, and how that is handled depends on the
            // extension.
            Controls.DoForEach(x => Log.Debug("Workout", $"* Type: {x.Type} | At: {x.At} | Value: {x.Value} | BeenSent{x.HasBeenSent} | Overridden: {x.OverriddenByUser} | ResetOverride: {x.SentToResetOverrideByUser}"));
            Logger.Log.Debug("Workout", $"#{message} End logging controls for workout: Title: {Title} | Id: {Id}");
        }
        
        public List<string> WorkoutNotificationFilters { get; set; }

        public bool HasFilter(WorkoutFilter filter)
        {
	        // Filter names are compared after trimming and without regard to case. A null
	        // WorkoutFilters list returns false.
	        return WorkoutFilters?.Any(x => x.Trim().Equals(filter.ToString(), StringComparison.OrdinalIgnoreCase)) == true;
        }

		/// <summary>
		/// Creates the specified workout model as a defaulted mocked video workout (for debug/internal purposes only).
		/// </summary>
		public void CreateAsMockVideo()
        {
			WorkoutFilters = new List<string>()
			{
				WorkoutFilter.IsVideo.ToString()
			};

			Metadata = new VideoWorkoutMetadata()
			{
				TrainerId = "1",
				Audio = "https://media.example/audio/sample.mp3",
				Equipment = new List<VideoWorkoutMetadata.VideoEquipment>()
				{
					new VideoWorkoutMetadata.VideoEquipment()
					{
						Title = "Light Dumbells",
						Subtitle = "2 X 10-15lbs",
						ImageUrl = "https://www.iconexperience.com/_img/g_collection_png/standard/512x512/dumbbell.png"
					}
				},
				CalorieMultipliers = new List<VideoWorkoutMetadata.CalorieMultiplierEvent>()
				{
					new VideoWorkoutMetadata.CalorieMultiplierEvent()
					{
						Start = 10,
						End = 20,
						Multiplier = 2.0
					},
					new VideoWorkoutMetadata.CalorieMultiplierEvent()
					{
						Start = 20,
						End = 30,
						Multiplier = 0.5
					},
					new VideoWorkoutMetadata.CalorieMultiplierEvent()
					{
						Start = 30,
						End = 40,
						Multiplier = 4
					}
				}
			};
        }

        /// <summary>
        /// Validates that the <see cref="ScaledControls"/> dictionary is properly set up.
        /// </summary>
        /// <returns>True if the workout is missing scaled controls.</returns>
        public bool IsMissingScaledControls()
        {
            // A dictionary that is null or empty counts as missing.
            if (ScaledControls == null || ScaledControls.Count == 0)
                return true;

            // A dictionary whose only key is 0 also counts as missing, because level 0 alone is
            // just the unscaled Controls list added during deserialization.
            if (ScaledControls.Count == 1)
            {
                if (ScaledControls.First().Key == 0)
                {
                    // Missing scaled controls.
                    return true;
                }
            }

            // Level 0 is exempt from the emptiness check, because it may hold an empty or null
            // Controls list. Any other level that is null or empty marks the whole set as missing.
            foreach (var scaledControl in ScaledControls)
            {
                if (scaledControl.Key == 0)
                    continue;

                if (scaledControl.Value == null || scaledControl.Value.Count == 0)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Ensure the scaled controls do not have any key gaps for the given list of controls.
        /// </summary>
        public void ValidateAndCorrectScaledControls()
        {
            // Gap filling is skipped entirely when scaled controls count as missing, so a workout
            // that only has level 0 keeps that single key.
            if (IsMissingScaledControls())
            {
                return;
            }

            var min = ScaledControls.Keys.Min();
            var max = ScaledControls.Keys.Max();

            // The loop runs only strictly between the smallest and largest keys, so the ends are
            // never added. Keys {0, 1, 4} gain keys 2 and 3, and no level above 4 is created.
            for (var i = min + 1; i < max; i++)
            {
                // Check if we have anything set for this level.
                if (!ScaledControls.ContainsKey(i))
                {
                    Logger.Log.Warn("Api", $"Workout Id: {Id} missing ALL controls for level: {i}. Using previous level to fill the gap.");
                    // Each missing level reuses the list already stored for the level below it, so
                    // a run of missing levels all share the same list instance as the nearest
                    // lower level that exists. Editing one level's list therefore changes the
                    // others; clone it first if the levels must differ. Example: keys 1 and 4 give
                    // levels 2 and 3 that are both the list stored for level 1.
                    ScaledControls.Add(i, ScaledControls[i - 1]); // Fill the gap.
                }
            }
        }

        /// <summary>
        /// Whether this workout instance is a custom map workout.
        /// </summary>
        [JsonIgnore]
        public bool IsGoogleMap => Geo?.Path?.Coordinates?.Count > 0;

        /// <summary>
        /// Cover image for this workout instance.
        /// </summary>
        [JsonIgnore]
        public string CoverImageUri => ImageUris?.Cover;

        /// <summary>
        /// Filter names from the payload that are not recognised are read as Unidentified instead
        /// of failing to deserialize.
        /// </summary>
        [JsonConverter(typeof(TolerantStringEnumConverter), WorkoutFilter.Unidentified)]
        public enum WorkoutFilter
        {
            Unidentified,
            IsManual,
            IsMap,
            IsVault,
            IsVideo,
            PortraitOrientation,
            FenreVioBuilt,
            IsVue
        }

        public enum WorkoutContext
        {
            [EnumMember(Value = "onDemand")]
            OnDemand,
            [EnumMember(Value = "scheduledPre")]
            ScheduledPre,
            [EnumMember(Value = "scheduledLive")]
            ScheduledLive,
            Streaming,
            Interval,
            FreeRide,
            NONE,
            Live,
            General,
            Free,
            Countdown,
            // Video on demand: another version's name for OnDemand.
            Vod = OnDemand
         };
    }
}
