/*
 * Describes a console model: its identity, capabilities, numeric limits and the manifest of
 * built-in workout groups. GetConsole serves the specs from api.Cache. It calls FetchConsoleSpecs,
 * which wraps the service call in DefaultPolicy, only on a cache miss or after force has
 * invalidated the entry.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using Akavache;
using System.Threading.Tasks;
using fenreVio.Api.Util;
using fenreVio.Extensions;
using fenreVio.Logger;
using Newtonsoft.Json;
using Polly;

namespace fenreVio.Api.DataObjects
{
    public class ConsoleSpecs : WebDataObject
    {
        public int SoftwareNumber { get; set; }
        public string Name { get; set; }
        public string PartNumber { get; set; }
        public bool HasWifi { get; set; }

        public double StrideLength { get; set; }

        public string Brand { get; set; }

        public string EquipmentType { get; set; }

        public BuiltInWorkoutManifest Workouts { get; set; }

        public ConsoleLimit Limits { get; set; }

        public class ConsoleLimit
        {
            public bool NeedSpeed { get; set; }
            public bool NeedIncline { get; set; }
            public bool NeedWatts { get; set; }
            public double MaxSpeedMps { get; set; }
            public double MinIncline { get; set; }
            public double MaxIncline { get; set; }
            public double MaxResistance { get; set; }
            public double MinRamp { get; set; }
            public double MaxRamp { get; set; }
            public double MinVibrationsHertz { get; set; }
            public double MaxVibrationsHertz { get; set; }
            public double MinStrideLength { get; set; }
            public double MaxStrideLength { get; set; }
        }

        #region Public Workouts

        /// <summary>
        /// Groups list workouts by id in the form the service sends them.
        /// </summary>
        public class BuiltInWorkoutManifest
        {
            public List<WorkoutGroup> Groups { get; set; }
        }

        public class WorkoutGroup
        {
            public string Name { get; set; }

            public List<string> WorkoutIds { get; set; }

            /// <summary>
            /// Excluded from JSON, so after deserialization this list is null and only WorkoutIds
            /// carries the group's contents.
            /// </summary>
            [JsonIgnore]
            public List<Workout> Workouts { get; set; }
        }

        public static async Task<ConsoleSpecs> GetConsole(IFenrevioApiService api, int softwareNumber, bool force = false)
        {
            // The key contains only the software number and no user id, so all users of the same
            // cache share one entry per console model, kept for 90 days.
            var key = $"console-{softwareNumber}";
            if(force)
            {
                await api.Cache.InvalidateObject<ConsoleSpecs>(key);
            }

            var result = await api.Cache.GetOrFetchObject(key, async () => await FetchConsoleSpecs(api, softwareNumber), DateTimeOffset.Now.AddDays(90));

            return result;
        }

        protected static async Task<ConsoleSpecs> FetchConsoleSpecs(IFenrevioApiService api, int softwareNumber)
        {
            var result = await DefaultPolicy.ExecuteAsync(async () =>
            {
                var specs = await api.Service.GetConsoleSpecs(softwareNumber);

                return specs;
            });

            return result;
        }
        #endregion Public Workouts
    }
}
