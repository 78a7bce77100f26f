/*
 * Holds one track entry of a mix, with its At value and the Track read from the JSON field
 * "trackId", and reports a played track to the gateway service through DefaultPolicy; Dispose only
 * clears both fields.
 */
using System;
using fenreVio.Api.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Threading.Tasks;
using Polly;

namespace fenreVio.Api.DataObjects
{
    public class MixTrack : WebDataObject, IDisposable
    {
        public int At { get; set; }

        [JsonProperty(PropertyName = "trackId")]
        public Track Track { get; set; }

        public void Dispose()
        {
            At = 0;
            Track = null;
        }

        public static async Task NotifyMixTrackPlayed(IFenrevioApiService api, string trackId)
        {
            await DefaultPolicy.ExecuteAsync(async () =>
            {
                await api.GatewayService.NotifyTrackPlayed(trackId);
            });
        }
    }
}
