/*
 * Loads the street-view points for a workout, using the API cache first and the service second.
 * Get builds a per-workout cache key, drops that entry when force is set, and returns a cached
 * copy if one exists. On a cache miss it calls Fetch, which queries the service under
 * DefaultPolicy. Only a result marked Complete is written back, for 90 days, so an incomplete set
 * is fetched again on every call. Each Point can request its own image from the gateway.
 */
using Akavache;
using fenreVio.Api.Gateway;
using fenreVio.Api.Gateway.DataObjects;
using fenreVio.Api.Util;
using fenreVio.Logger;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace fenreVio.Api.DataObjects
{
    public class StreetViewPoints : WebDataObject
    {
        public string Id { get; set; }
        public bool Complete { get; set; }

        public List<Point> Points { get; set; }

        public class Point
        {
            /// <summary>
            /// Each numeric field is serialized through DecimalRounder rather than the default
            /// double handling.
            /// </summary>
            [JsonConverter(typeof(DecimalRounder))]
            public double Meters { get; set; }
            [JsonConverter(typeof(DecimalRounder))]
            public double Elevation { get; set; }
            [JsonConverter(typeof(DecimalRounder))]
            public double Heading { get; set; }
            [JsonConverter(typeof(DecimalRounder))]
            public double Pitch { get; set; }
            [JsonConverter(typeof(DecimalRounder))]
            public double Fov { get; set; }
            [JsonConverter(typeof(DecimalRounder))]
            public double Lat { get; set; }
            [JsonConverter(typeof(DecimalRounder))]
            public double Lng { get; set; }

            /// <summary>
            /// Only Lat, Lng and Heading go to StreetView.Get; Pitch, Fov, Meters and Elevation are
            /// not used for the image request.
            /// </summary>
            public async Task<byte[]> GetImage(IIFitGatewayApiService api, int width, int height, CancellationToken token = default(CancellationToken))
            {
                Log.Trace("Images", $"Getting streetview point -  w: {width} h: {height} lat: {Lat} lng: {Lng} hd: {Heading}");

                return await StreetView.Get(api, width, height, Lat, Lng, Heading, token);
            }
        }

        public static async Task<StreetViewPoints> Get(IFenrevioApiService api, string workoutId, bool force = false)
        {
            // For workoutId "w1" the key is "w1-street-view-points".
            var key = workoutId + "-street-view-points";

            if (force) 
                await api.Cache.InvalidateObject<StreetViewPoints>(key);
            
            // A missing key surfaces as KeyNotFoundException, which is swallowed so control falls
            // through to the network fetch.
            try {

                return await api.Cache.GetObject<StreetViewPoints>(key);

            } catch (KeyNotFoundException) { }

            var points = await Fetch(api, workoutId);

            // Caching only complete sets avoids keeping a partial result for the full 90 days.
            if (points.Complete)
                await api.Cache.InsertObject(key, points, DateTimeOffset.Now.AddDays(90));

            return points;
        }

        protected static async Task<StreetViewPoints> Fetch(IFenrevioApiService api, string workoutId)
        {
            return await DefaultPolicy.ExecuteAsync(async () =>
            {
                return await api.Service.GetStreetViewPoints(workoutId);
            });
        }
    }
}
