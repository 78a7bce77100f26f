/*
 * Fetches a console's workout manifest by software number: a version, a URL and named groups of
 * workout ids.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using fenreVio.Api.Util;
using Polly;
using Refit;

namespace fenreVio.Api.DataObjects
{
    public class ConsoleWorkouts : WebDataObject
    {
        public int Version { get; set; }

        public string Url { get; set; }

        public List<Group> Groups { get; set; }

        public class Group
        {
            public string Name { get; set; }

            public List<string> WorkoutIds { get; set; }
        }

        #region Public Workouts

        public static async Task<ConsoleWorkouts> Get(IFenrevioApiService api, int softwareNumber)
        {
            try
            {
                // Only a Refit ApiException is caught; it is logged at trace level and turned into
                // null. Any other exception left after DefaultPolicy reaches the caller.
                var result = await DefaultPolicy.ExecuteAsync(async () =>
                {
                    var workouts = await api.Service.GetConsoleWorkouts(softwareNumber);

                    return workouts;
                });
                return result;
            }
            catch (ApiException e)
            {
                fenreVio.Logger.Log.Trace("Api", "Error when getting console workouts: " + e.Message);
                return null;
            }
        }
        #endregion Public Workouts
    }
}
