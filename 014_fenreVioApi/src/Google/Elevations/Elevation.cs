using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using fenreVio.Api.Support;

namespace fenreVio.Api.Google.Elevations
{
    /// <summary>The ground heights at a list of points.</summary>
    public class Elevation : BaseGoogleDataObject
    {
        /// <summary>The service takes at most this many points a request.</summary>
        const int MaxLocationsPerRequest = 256;

        public List<ElevationResults> Results { get; set; } = new List<ElevationResults>();

        /// <summary>
        /// The heights at the points, in their order (one request for each 256 points); null when a reply is
        /// not OK.
        /// </summary>
        public static async Task<List<ElevationResults>> Get(IGoogleApiService api, IList<LatLng> points)
        {
            var results = new List<ElevationResults>();
            for (int i = 0; i < points.Count; i += MaxLocationsPerRequest)
            {
                var locations = string.Join("|", points.Skip(i).Take(MaxLocationsPerRequest).Select(p => FormattableString.Invariant($"{p.Lat},{p.Lng}")));
                var reply = await DefaultPolicies.DefaultPolicy.ExecuteAsync(() => api.Service.Elevation(locations, api.Key));
                if (reply?.Status != ResponseStatusType.OK)
                {
                    return null;
                }
                results.AddRange(reply.Results);
            }
            return results;
        }
    }
}
