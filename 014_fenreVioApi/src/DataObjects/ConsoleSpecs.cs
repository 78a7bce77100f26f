/*
 * Describes a fitness console's hardware, its limits and its built-in workout groups, and loads
 * these by software number through the Akavache cache. GetConsole builds a per-console key and
 * calls FetchConsoleSpecs only when the cache has no unexpired entry. FetchConsoleSpecs runs the
 * service call inside DefaultPolicy. Passing force removes the cached entry first, so the next
 * read goes to the service.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using System.Threading.Tasks;

using Akavache;
using Newtonsoft.Json;
using Polly;
using Splat;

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

        public ConsoleLimit Limits { get; set; }

        public class BuiltInWorkoutManifest
        {
            public List<WorkoutGroup> Groups { get; set; }
        }

        public BuiltInWorkoutManifest Workouts { get; set; }

        public class WorkoutGroup
        {
            public string Name { get; set; }

            public List<string> WorkoutIds { get; set; }

            /// <summary>
            /// Excluded from JSON, so a group read from the service or the cache carries only
            /// WorkoutIds, and this list holds nothing unless code sets it.
            /// </summary>
            [JsonIgnore]
            public List<Workout> Workouts { get; set; }
        }

        public static async Task<ConsoleSpecs> GetConsole(IFenrevioApiService api, int softwareNumber, bool force = false)
        {
            // One entry per console, so software number 1234 is stored under "console-1234".
            var key = $"console-{softwareNumber}";

            // The invalidation is awaited before the lookup, so a forced call cannot be served the
            // stale entry.
            if (force)
                await api.Cache.InvalidateObject<ConsoleSpecs>(key);

            // GetOrFetchObject returns the cached object if it has not expired. Otherwise it runs
            // the fetch and stores the result with an expiry 90 days from now. If the fetch fails,
            // the exception reaches the caller.
            return await api.Cache.GetOrFetchObject(key, async () =>
            {
                return await FetchConsoleSpecs(api, softwareNumber).ConfigureAwait(false);
            }, DateTimeOffset.Now.AddDays(90));
        }

        /// <summary>
        /// Skips the cache entirely, so each call reaches the service and nothing is stored.
        /// </summary>
        protected async static Task<ConsoleSpecs> FetchConsoleSpecs(IFenrevioApiService api, int softwareNumber)
        {
            return await DefaultPolicy.ExecuteAsync(async () =>
            {
				return await api.Service.GetConsoleSpecs(softwareNumber).ConfigureAwait(false);
            }).ConfigureAwait(false);
        }
    }
}
