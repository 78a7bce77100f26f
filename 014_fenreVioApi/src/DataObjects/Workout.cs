/*
 * Models a workout as received from and sent to the service, with nested types for its controls,
 * media, route, difficulty and video metadata, plus static helpers that load, search, create and
 * rate workouts. Reads go through the api's blob cache with a one-day expiry; misses are fetched
 * through DefaultPolicy.ExecuteAsync or, for lists, in batches that also attach each workout's
 * trainer. A route's coordinates are turned lazily into a list of points tagged with cumulative
 * distance, so a position can be looked up by meters travelled. Instance helpers round control
 * values, log controls and release held data on Dispose.
 */
using GeoCoordinatePortable;
using fenreVio.Api.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Splat;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net.Http.Headers;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using ModernHttpClient;
using Akavache;
using Polly;
using System.Net.Http;
using fenreVio.Extensions;
using MathNet.Numerics;
using fenreVio.Collections;
using MoreLinq;

namespace fenreVio.Api.DataObjects
{
    /// <summary>
    /// Enums here carry EnumMember values, which Newtonsoft's StringEnumConverter uses as the JSON
    /// strings wherever a property is marked with that converter.
    /// </summary>
    public class Workout : WebDataObject, IDisposable
    {
        public class WorkoutRating
        {
            public double Average { get; set; }
            public int Count { get; set; }
            /// <summary>
            /// Nullable, so a missing value stays distinguishable from a rating of zero.
            /// </summary>
            public int? CurrentUser { get; set; }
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
            /// <summary>
            /// Serialized as "rowing", so the JSON text differs from the member name.
            /// </summary>
            [EnumMember(Value = "rowing")]
            Row,
        };

        public enum WorkoutCategory
        {
            Manual,
            Map,
            Video,
        }

        /// <summary>
        /// Unknown maps to an empty string; GetMyWorkouts sends it when no target filter is wanted.
        /// </summary>
        public enum TargetType { [EnumMember(Value = "seconds")]Seconds, [EnumMember(Value = "meters")]Meters, [EnumMember(Value = "calories")]Calories, [EnumMember(Value="")]Unknown }

        public enum DifficultyRating
        {
            [EnumMember(Value = "easy")]Easy,
            [EnumMember(Value = "moderate")]Moderate,
            [EnumMember(Value = "strenuous")]Strenuous
        }

        public class DifficultyGroup
        {
            [JsonConverter(typeof(StringEnumConverter))]
            public DifficultyRating Rating { get; set; }
            public int Level { get; set; }
            public double Score { get; set; }
        }

        public class GeoSet
        {
            public Path Path { get; set; }
        }

        public class WorkoutImages
        {
            public string Cover { get; set; }
        }

        /// <summary>
        /// Holds coordinates as lists of numbers, longitude first and latitude second, matching the
        /// order LatLngs reads them in.
        /// </summary>
        public class Path : IDisposable
        {
            /// <summary>
            /// Spacing passed to GetPointsBetween for each segment, in the same unit GetDistanceTo
            /// returns, meters.
            /// </summary>
            public const double MinimumDistance = 3;

            protected List<LatLngAtDistance> _latLngsAtDistances { get; set; }
            /// <summary>
            /// Built on first read and kept; after Dispose the list is empty but not null, so it is
            /// not rebuilt.
            /// </summary>
            [JsonIgnore]
            public List<LatLngAtDistance> LatLngsAtDistances
            {
                get
                {
                    if (_latLngsAtDistances == null)
                        UpdateDistanceLatLng();
                    return _latLngsAtDistances;
                }
            }

            public string Type { get; set; }
            public List<List<double>> Coordinates { get; set; }
            public List<LatLng> LatLngs
            {
                get
                {
                    // Entries that are null or hold fewer than two numbers are skipped; x[1] is
                    // passed first because each entry stores longitude at index 0. A new list is
                    // built on every read.
                    return Coordinates.Where(x => x != null && x.Count >= 2).Select(x => new LatLng(x[1], x[0], false)).ToList();
                }
            }

            /// <summary>
            /// Returns the last stored point whose cumulative distance does not exceed meters.
            /// Negative input is clamped to 0, and the first entry is always at 0, so any path with
            /// at least one valid coordinate has a match. Distances past the end give the final
            /// point.
            /// </summary>
            public LatLng LatLngAtMeter(double meters)
            {
                meters = Math.Max(meters, 0);

                if (_latLngsAtDistances == null)
                    UpdateDistanceLatLng();

                return _latLngsAtDistances.Last(x => x.Meters <= meters).LatLng;
            }

            /// <summary>
            /// Walks the points in order, adding each segment's length to the running total of the
            /// last stored entry, then appends what GetPointsBetween yields for that segment. An
            /// empty path leaves an empty, non-null list.
            /// </summary>
            public void UpdateDistanceLatLng()
            {
                var lls = LatLngs;
                _latLngsAtDistances = new List<LatLngAtDistance>();

                if (lls.Count < 1)
                    return;

                _latLngsAtDistances.Add(new LatLngAtDistance(0, lls[0]));

                for (int i = 1; i < lls.Count; i++)
                {
                    // Distance is measured from whatever entry ends the list after the previous
                    // segment, not from the raw previous coordinate.
                    var last = _latLngsAtDistances.Last();
                    var next = new LatLngAtDistance(last.Meters + last.LatLng.GetDistanceTo(lls[i]), lls[i]);

                    _latLngsAtDistances.AddRange(last.GetPointsBetween(next, MinimumDistance));
                }
            }

            /// <summary>
            /// Clears the lists in place, so any other holder of the same Coordinates list sees it
            /// emptied too.
            /// </summary>
            public void Dispose()
            {
                _latLngsAtDistances?.Clear();
                Coordinates?.Clear();
            }
        }

        public class MediaItem
        {
            public string MediaId { get; set; }
            public double At { get; set; }
            [JsonConverter(typeof(StringEnumConverter))]
            public MediaItemType MediaType { get; set; }

            public enum MediaItemType
            {
                Image, Video, AudioClip, AudioPhrase
            }
        }

        public class Control
        {
            /// <summary>
            /// Equal in value to DefaultMphInMps and DefaultKphInMps below, so a speed control set
            /// to either workout default counts as the default start speed.
            /// </summary>
            private const double DefaultStandardMps = 0.44704;// std. mi/h
            private const double DefaultMetricMps = 0.555556;

            public enum ControlType
            {
                [EnumMember(Value="incline")]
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
            }

            /// <summary>
            /// Flags below are carried with the control and printed by LogWorkoutControls and
            /// ToString.
            /// </summary>
            public double At { get; set; }
            public double Value { get; set; }
            public bool OverriddenByUser { get; set; }
            public bool HasBeenSent { get; set; }
            public bool SentToResetOverrideByUser { get; set; }
            [JsonConverter(typeof(StringEnumConverter))]
            public ControlType Type { get; set; }

            /// <summary>
            /// Uses MathNet's AlmostEqual with its default tolerance and ignores Type, unlike
            /// IsAlmostDefaultValue.
            /// </summary>
            public bool IsDefaultStartSpeed() => Value.AlmostEqual(DefaultMetricMps) || Value.AlmostEqual(DefaultStandardMps);

            /// <summary>
            /// Compares Value to the workout default for its Type to the given number of decimal
            /// places; for example a Gear control of 1.004 with 2 places matches DefaultGear 1.
            /// Types with no default listed, such as Rpm or Watts, are compared to 0.
            /// </summary>
            public bool IsAlmostDefaultValue(int decimalPlaces)
            {
                switch (Type)
                {
                    case ControlType.Mps: return Value.AlmostEqual(DefaultMetricMps, decimalPlaces) || Value.AlmostEqual(DefaultStandardMps, decimalPlaces);
                    case ControlType.Gear: return Value.AlmostEqual(DefaultGear, decimalPlaces);
                    case ControlType.Incline: return Value.AlmostEqual(DefaultIncline, decimalPlaces);
                    case ControlType.Resistance:
                    case ControlType.RelativeResistance:
                        return Value.AlmostEqual(DefaultResistance, decimalPlaces);
                    default:
                        return Value.AlmostEqual(0, decimalPlaces);
                }
            }

            public override string ToString() => $"[Control: At={At}, Value={Value}, Type={Type}, Overridden={OverriddenByUser}, HasBeenSet={HasBeenSent}]";
        }

        public class VideoWorkoutMetadata
        {
            public class VideoEquipment
            {
                public string Title { get; set; }
                public string Subtitle { get; set; }
                public string ImageUrl { get; set; }
            }

            public interface IVideoEvent
            {
                int StartSeconds { get; set; }
                int EndSeconds { get; set; }
            }

            public abstract class VideoEvent : IVideoEvent
            {
                public int StartSeconds { get; set; }
                public int EndSeconds { get; set; }
            }

            public class TitleEvent : VideoEvent
            {
                public string Title { get; set; }
                public string Subtitle { get; set; }
            }

            public class CalorieMultiplierEvent : VideoEvent
            {
                public double CalorieMultiplier { get; set; }
            }

            public class Superset : VideoEvent
            {
                public string Title { get; set; }
                public List<Set> Sets { get; set; }

                public class Set : VideoEvent
                {
                    public string Title { get; set; }
                    public int Reps { get; set; }
                }
            }

            [JsonConverter(typeof(AacToM4aConverter))]
            public string Audio { get; set; }
            /// <summary>
            /// JSON field "trainer" holds only the id; the Trainer object below is filled in by
            /// FetchWorkoutsWithTrainer.
            /// </summary>
            [JsonProperty("trainer")]
            public string TrainerId { get; set; }
            public List<VideoEquipment> Equipment { get; set; }
            public List<TitleEvent> Titles { get; set; }
            public List<CalorieMultiplierEvent> CalorieMultipliers { get; set; }
            public List<Superset> Supersets { get; set; }

            /// <summary>
            /// Not serialized, so cached workouts hold only TrainerId and Trainer stays null after
            /// deserialization.
            /// </summary>
            [JsonIgnore]
            public Trainer Trainer { get; set; }
        }

        public class Query
        {
            public string[] Ids { get; set; }
            public string[] Types { get; set; }
            public string OwnerId { get; set; }
            public TargetType Target { get; set; }
            /// <summary>
            /// Nullable filters are passed through to SearchWorkouts unchanged, null when not set.
            /// </summary>
            public bool? hasGeo { get; set; }
            public double? TargetValue { get; set; }
        }

        public const double DefaultKphInMps = 0.555556;
        public const double DefaultMphInMps = 0.44704; //1609.34 m/60 mins
        public const double DefaultIncline = 0;
        public const int DefaultGear = 1;
        public const double DefaultResistance = 1;

        public const int WorkoutDataCacheDays = 1;
        public const double DefaultInclineRounding = 0.5;
        public const double ManualWorkoutLength = 10800;//3 hours
        /// <summary>
        /// 300 * 60 = 18000.
        /// </summary>
        public const int CooldownTime = 300 * 60;
        
        public const string ManualWorkoutTitle = "Manual Workout";
        /// <summary>
        /// Builds an unsaved workout with a seconds target and two controls at time 0: default
        /// speed for the unit system and the given or default incline. The target adds runningTime
        /// to the fixed length, so runningTime 600 gives 600 + 10800 = 11400 seconds.
        /// </summary>
        public static Workout ManualWorkout(bool isMetric, double? incline = null, double? runningTime = null)
        {
            var target = runningTime.GetValueOrDefault() + ManualWorkoutLength;
            return new Workout()
            {
                Target = TargetType.Seconds,
                TargetValue = target,
                Title = ManualWorkoutTitle,
                Controls = new List<Control>() {
                    new Control()
                    {
                        Type = Control.ControlType.Mps,
                        At = 0,
                        Value = isMetric ? DefaultKphInMps : DefaultMphInMps,
                    },
                    new Control()
                    {
                        Type = Control.ControlType.Incline,
                        At = 0,
                        Value = incline.GetValueOrDefault(DefaultIncline),
                    }
                }
        }
            ;
        }

        public string Id { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string WorkoutGroupId { get; set; }
        public List<Control> Controls { get; set; }
        public List<MediaItem> Media { get; set; }
        public GeoSet Geo { get; set; }
        public WorkoutImages ImageUris { get; set; }
        public string OwnerId { get; set; }
        public string ImageUri { get; set; }
        public DifficultyGroup Difficulty { get; set; }
        public string VideoId { get; set; }
        public string BrightcoveVideoId { get; set; }
        [JsonProperty(PropertyName = "primary_label")]
        public string PrimaryLabel { get; set; }
        [JsonConverter(typeof(StringEnumConverter))]
        public WorkoutType Type { get; set; }
        [JsonConverter(typeof(UnixTimeConverter))]
        public DateTime Created { get; set; }
        [JsonConverter(typeof(StringEnumConverter))]
        [JsonProperty(PropertyName = "target_type")]
        public TargetType Target { get; set; }
        public virtual double TargetValue { get; set; }
        public WorkoutRating Ratings { get; set; }
        public VideoWorkoutMetadata Metadata { get; set; }
        /// <summary>
        /// True only when Geo, its Path and Coordinates are all non-null and Coordinates has at
        /// least one entry.
        /// </summary>
        [JsonIgnore]
        public bool IsGoogleMap
        {
            get
            {
                if (Geo == null)
                    return false;

                var c = Geo.Path?.Coordinates?.Count;
                // A null count compares false here in C#, falls through, and HasValue then returns
                // false.
                if (c <= 0)
                    return false;

                return c.HasValue;
            }
        }

        [JsonIgnore]
        public string CoverImageUri
        {
            get { return ImageUris?.Cover; }
        }

        /// <summary>
        /// Clears Controls and Media in place rather than dropping the references, so other holders
        /// of those lists see them empty; the route's point lists are cleared through Path.Dispose.
        /// </summary>
        public void Dispose()
        {
            Title = null;
            Description = null;
            Controls?.Clear();
            Media?.Clear();
            Geo?.Path?.Dispose();
            ImageUri = null;
        }

        /// <summary>
        /// Replaces the video id and Metadata with fixed values: one equipment item and three
        /// back-to-back calorie multiplier windows from 10 to 40 seconds.
        /// </summary>
        public void CreateAsMockVideo()
        {
            BrightcoveVideoId = "5265356589001";
            Metadata = new VideoWorkoutMetadata()
            {
                TrainerId = "1",
                Audio = "https://audio.example/pj.mp3",
                Equipment = new List<VideoWorkoutMetadata.VideoEquipment>()
                {
                    new VideoWorkoutMetadata.VideoEquipment()
                    {
                        Title = "Light Dumbells",
                        Subtitle = "2 X 10-15lbs",
                        ImageUrl = "https://www.iconexperience.com/_img/g_collection_png/standard/512x512/dumbbell.png",
                    }
                },
                CalorieMultipliers = new List<VideoWorkoutMetadata.CalorieMultiplierEvent>()
                {
                    new VideoWorkoutMetadata.CalorieMultiplierEvent()
                    {
                        StartSeconds = 10,
                        EndSeconds = 20,
                        CalorieMultiplier = 2,
                    },
                    new VideoWorkoutMetadata.CalorieMultiplierEvent()
                    {
                        StartSeconds = 20,
                        EndSeconds = 30,
                        CalorieMultiplier = .5,
                    },
                    new VideoWorkoutMetadata.CalorieMultiplierEvent()
                    {
                        StartSeconds = 30,
                        EndSeconds = 40,
                        CalorieMultiplier = 4,
                    },
                },
            };
        }

        /// <summary>
        /// Loads ImageUri through the cache with a one-day expiry; any failure is logged as message
        /// and stack trace and null is returned, so callers must handle a null image.
        /// </summary>
        public async Task<IBitmap> GetImage(IBlobCache cache, bool force = false)
        {
            try
            {
                return await cache.LoadImageFromUrl(ImageUri, force, expiration: DateTimeOffset.Now.AddDays(WorkoutDataCacheDays));
            }
            catch (Exception e)
            {
                fenreVio.Logger.Log.Error(GetType().Name, e.Message, e);
                fenreVio.Logger.Log.Error(GetType().Name, e.StackTrace, e);
                return null;
            }
        }

        /// <summary>
        /// Cache key is the bare id, the same key Create writes to. With force the entry is
        /// invalidated first, so GetOrFetchObject always calls the service.
        /// </summary>
        public static async Task<Workout> Get(IFenrevioApiService api, string id, bool force = false)
        {
            async Task<Workout> fetchWorkoutHelper() => await FetchWorkout(api, id);

            if (force)
                await api.Cache.InvalidateObject<Workout>(id);

            return await api.Cache.GetOrFetchObject(id, fetchWorkoutHelper, expiration: DateTimeOffset.Now.AddDays(WorkoutDataCacheDays));
        }

        /// <summary>
        /// Wraps the single-workout call in DefaultPolicy; its result is stored by Get's
        /// GetOrFetchObject, not here.
        /// </summary>
        protected static async Task<Workout> FetchWorkout(IFenrevioApiService api, string id)
        {
            return await DefaultPolicy.ExecuteAsync(async () =>
            {
                return await api.Service.GetWorkout(id);
            });
        }

        /// <summary>
        /// Filters by owner only; Target Unknown is sent as that enum's EnumMember value.
        /// </summary>
        public static async Task<List<Workout>> GetMyWorkouts(IFenrevioApiService api, User user)
        {
            Query q = new Query() { OwnerId = user.Id, Target = TargetType.Unknown };
            return await Search(api, q);
        }

        public static async Task SetWorkoutRating(IFenrevioApiService api, string id, int rating)
        {
            Rating r = new Rating() { Value = rating };
            await api.Service.SetWorkoutRating(id, r);
        }

        /// <summary>
        /// Returns workouts in the order of workoutIds. Cache hits are collected first and the
        /// indexes of misses remembered; misses are fetched once each, cached, and inserted back at
        /// their index. Trimmed requests use an "-trimmed" key suffix, so trimmed and full copies
        /// never share a cache entry.
        /// </summary>
        public static async Task<List<Workout>> GetWorkouts(IFenrevioApiService api, List<string> workoutIds, bool trim = false)
        {
            var trimId = new Func<string, string>((id) => trim ? $"{id}-trimmed" : id);
            string trimFields = null;

            if (trim)
                trimFields = "controls";

            var outList = new List<Workout>();
            var notFoundDict = new Dictionary<int, string>();
            for (int i = 0; i < workoutIds.Count; ++i)
            {
                string id = workoutIds[i];
                try
                {
                    // Akavache throws KeyNotFoundException for a missing key, which marks the id
                    // for fetching.
                    var result = await api.Cache.GetObject<Workout>(trimId(id));
                    outList.Add(result);
                }
                catch (KeyNotFoundException)
                {
                    notFoundDict.Add(i, id);
                }
            }


            if (notFoundDict.Count > 0)
            {
                // Duplicate ids are fetched once, though each index that asked for one still gets
                // it.
                var notFound = notFoundDict.Values.Distinct().ToList();
                if (notFound != null && notFound.Count > 0)
                {
                    var foundWorkouts = await FetchWorkouts(api, notFound, trimFields);
                    if (foundWorkouts.CountSafe() > 0)
                    {
                        // ToDictionary throws on duplicate keys, so repeated ids in the response
                        // are collapsed first.
                        var distinctWorkouts = foundWorkouts.DistinctBy(x => x.Id);
                        var workouts = distinctWorkouts.ToDictionary(x => trimId(x.Id));
                        await api.Cache.InsertObjects(workouts, DateTimeOffset.Now.AddDays(WorkoutDataCacheDays));

                        // Indexes are inserted in ascending order so each earlier gap is filled
                        // before a later one. For ids [a, b, c] with only b missing, outList is
                        // [a, c], and inserting b at 1 gives [a, b, c].
                        var idxs = notFoundDict.Keys.ToList();
                        idxs.Sort();
                        foreach (var idx in idxs)
                        {
                            if (idx < 0 || idx > outList.Count)
                                continue;

                            var id = notFoundDict[idx];
                            id = trimId(id);

                            // Ids the service did not return are skipped, leaving no entry for
                            // them.
                            if (!workouts.ContainsKey(id))
                                continue;

                            outList.Insert(idx, workouts[id]);
                        }
                    }
                }
            }

            return outList;
        }

        /// <summary>
        /// Splits ids into groups of at most 14 and requests all groups at once; 30 ids become
        /// requests of 14, 14 and 2. Results are flattened in group order.
        /// </summary>
        private static async Task<List<Workout>> FetchWorkouts(IFenrevioApiService api, List<string> notFound, string trimFields)
        {
            if (notFound == null)
                return null;

            var workoutsTasks = new List<Task<List<Workout>>>();
            for (var i = 0; i < notFound.Count;)
            {
                var ids = notFound.Skip(i).Take(14).ToList();
                if (ids != null)
                {
                    // The index advances by the group size, which is what ends the loop.
                    i += ids.Count;
                    workoutsTasks.Add(FetchWorkoutsWithTrainer(api, ids, trimFields));
                }
            }

            var workoutsMatrix = await Task.WhenAll(workoutsTasks);
            return workoutsMatrix.SelectMany(x => x).ToList();
        }

        /// <summary>
        /// Loads the workouts for a comma-joined id list, then fetches each distinct non-blank
        /// trainer id once, concurrently, and attaches the trainer to every workout that names it.
        /// Workouts with no trainer id or whose trainer is missing from the result are returned
        /// unchanged.
        /// </summary>
        private static async Task<List<Workout>> FetchWorkoutsWithTrainer(IFenrevioApiService api, IEnumerable<string> workoutIds, string trimFields = null)
        {
            if (workoutIds == null)
                return null;

            var idString = string.Join(",", workoutIds);

            var workouts = await api.Service.LoadWorkouts(idString, trimFields);

            var trainerIds = (from workout in workouts select workout.Metadata?.TrainerId).Where(x => !String.IsNullOrWhiteSpace(x)).Distinct().ToList();
            var v = await Task.WhenAll((from id in trainerIds select Trainer.Get(api, id)).ToList());
            // Keyed by the returned trainer's Id; a workout's trainer is attached only when that
            // Id matches its TrainerId.
            var trainers = (from trainer in v select trainer).ToDictionary(x => x.Id);

            foreach (var workout in workouts.Where(x => !String.IsNullOrWhiteSpace(x.Metadata?.TrainerId) && trainers.ContainsKey(x.Metadata.TrainerId)))
            {
                workout.Metadata.Trainer = trainers[workout.Metadata.TrainerId];
            }

            return workouts;
        }

        /// <summary>
        /// A null query sends every filter as null. Ids and Types are joined with commas, and
        /// Target is sent as its EnumMember string.
        /// </summary>
        public static async Task<List<Workout>> Search(IFenrevioApiService api, Query query = null)
        {
            var _ids = query?.Ids == null ? null : String.Join(",", query.Ids);
            var _types = query?.Types == null ? null : String.Join(",", query.Types);
            return await DefaultPolicy.ExecuteAsync(async () =>
            {
                // The null-conditional chain on Target yields null for the whole expression when
                // query is null, before the attribute lookup runs.
                return await api.Service.SearchWorkouts(_ids, _types, query?.OwnerId, query?.Target.GetAttribute<EnumMemberAttribute>().Value, query?.hasGeo, query?.TargetValue);
            });
        }

        public static async Task<CompletedCount> GetCompletedCount(IFenrevioApiService api, string workoutId)
        {
            return await DefaultPolicy.ExecuteAsync(async () =>
            {
                return await api.Service.GetWorkoutCompletedCount(workoutId);
            });
        }

        /// <summary>
        /// Sends this workout and caches the returned copy under its server-assigned Id, so a later
        /// Get reads it without a request. This instance itself is not updated.
        /// </summary>
        public async Task<Workout> Create(IFenrevioApiService api)
        {
            async Task<Workout> createWorkoutHelper() => await api.Service.CreateWorkout(this);

            var result = await DefaultPolicy.ExecuteAsync(createWorkoutHelper);

            await api.Cache.InsertObject(result.Id, result, DateTimeOffset.Now.AddDays(WorkoutDataCacheDays));

            return result;
        }

        public void RoundInclineControls(double roundTo = DefaultInclineRounding)
        {
            RoundWorkoutControlsTo(roundTo, Control.ControlType.Incline);
        }

        /// <summary>
        /// Rounds every control of the given type to the nearest multiple of roundTo. With roundTo
        /// 0.5, by is 2 and 3.3 becomes Round(6.6) / 2 = 3.5; Math.Round rounds halves to even, so
        /// 1.25 becomes Round(2.5) / 2 = 1.0.
        /// </summary>
        public void RoundWorkoutControlsTo(double roundTo, Control.ControlType type)
        {
            int count = Controls?.Count ?? 0;

            // Checked before roundTo, so a bad roundTo does not throw when there are no controls.
            if (count < 1)
                return;

            if (roundTo <= double.Epsilon)
                throw new ArgumentOutOfRangeException(nameof(roundTo), "RoundTo value cannot be zero or negative.");

            var by = 1 / roundTo;
            if (Controls != null)
            {
                foreach (var control in Controls)
                {
                    if (control == null)
                        continue;
                    if (control.Type == type)
                        control.Value = Math.Round(by * control.Value) / by;
                }
            }
        }

        /// <summary>
        /// Writes one debug line per control between start and end lines, each tagged with message,
        /// so output from separate calls can be told apart.
        /// </summary>
        public void LogWorkoutControls(string message)
        {
            fenreVio.Logger.Log.Debug("Workout", $"#{message} Start logging controls for workout: Title: {Title} | Id: {Id}");
            Controls.DoForEach(x => {
                fenreVio.Logger.Log.Debug("Workout", $"* Type: {x.Type} | At: {x.At} | Value: {x.Value} | BeenSent{x.HasBeenSent} | Overridden: {x.OverriddenByUser} | ResetOverride: {x.SentToResetOverrideByUser}");
            }
                );
            fenreVio.Logger.Log.Debug("Workout", $"#{message} End logging controls for workout: Title: {Title} | Id: {Id}");
        }
    }


}
