/*
 * Holds a user's health score with a Unix-time timestamp, and Get fetches the current one from the
 * server through DefaultPolicy with no caching.
 */
using Newtonsoft.Json;
using Refit;
using System.Threading.Tasks;
using System;
using fenreVio.Api.Util;

namespace fenreVio.Api.DataObjects
{
    public class HealthScore : WebDataObject
    {
        public string Id { get; set; }
        public string UserId { get; set; }
        public int Score { get; set; }

        [JsonConverter( typeof(UnixTimeConverter) )]
        public DateTime Timestamp { get; set; }

        public static async Task<HealthScore> Get( IFenrevioApiService api )
        {
            return await DefaultPolicy.ExecuteAsync(async () => await api.Service.GetHealthScore());
        }
    }
}
