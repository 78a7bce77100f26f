/*
 * Holds one score with its owner and Unix-encoded time; Get reads it from the health-score
 * endpoint, which takes no arguments, with no caching and under the shared retry policy.
 */
using System;
using System.Threading.Tasks;
using fenreVio.Api.Util;

using Newtonsoft.Json;
using Polly;

namespace fenreVio.Api.DataObjects
{
    public class HealthScore : WebDataObject
    {
        public string Id { get; set; }
        public string UserId { get; set; }
        public int Score { get; set; }
        [JsonConverter(typeof(UnixTimeConverter))]
        public DateTime Timestamp { get; set; }

        public static async Task<HealthScore> Get(IFenrevioApiService api)
        {
            return await DefaultPolicy.ExecuteAsync(async() => await api.Service.GetHealthScore());
        }
    }
}
