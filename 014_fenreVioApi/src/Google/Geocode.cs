/*
 * Holds geocoding replies and fetches them for a point or a place id, each call running through
 * DefaultPolicies.DefaultPolicy. Each result carries its formatted address, place id, location and
 * typed address components. ToWorkoutTitle turns those components into a short name.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using fenreVio.Api.Support;

namespace fenreVio.Api.Google
{
    /// <summary>Addresses for a point or a place id.</summary>
    public class Geocode : BaseGoogleDataObject
    {
        public class AddressComponent
        {
            public string LongName { get; set; }

            /// <summary>
            /// A component can have several types, which is why Part checks membership rather than
            /// equality.
            /// </summary>
            public List<string> Types { get; set; } = new List<string>();
        }

        public class GeometryInfo
        {
            public LatLng Location { get; set; }
        }

        public class GeocodeResults
        {
            public string FormattedAddress { get; set; }

            public string PlaceId { get; set; }

            public List<AddressComponent> AddressComponents { get; set; } = new List<AddressComponent>();

            public GeometryInfo Geometry { get; set; }

            /// <summary>
            /// A workout name for the place: its street and town ("Canyon Rd, Logan"), whichever of
            /// them it has, else the whole address.
            /// </summary>
            public string ToWorkoutTitle()
            {
                // Returns the long name of the first component whose types include the given type,
                // or null; a component with null Types never matches.
                string Part(string type) => AddressComponents?.FirstOrDefault(c => c.Types?.Contains(type) == true)?.LongName;
                // Town falls back to the second-level area. For example, route "Canyon Rd", no
                // locality and area "Cache County" gives "Canyon Rd, Cache County"; blank or
                // missing parts are dropped.
                var parts = new[] { Part("route"), Part("locality") ?? Part("administrative_area_level_2") }.Where(p => !string.IsNullOrWhiteSpace(p)).ToList();
                // With no usable part the formatted address is returned, which may itself be null.
                return parts.Count > 0 ? string.Join(", ", parts) : FormattedAddress;
            }
        }

        public List<GeocodeResults> Results { get; set; } = new List<GeocodeResults>();

        /// <summary>Addresses at a point given as "lat,lng".</summary>
        public static async Task<Geocode> ReverseGet(IGoogleApiService api, string latLng)
        {
            // LatLng.ToString yields the "lat,lng" form this call takes.
            return await DefaultPolicies.DefaultPolicy.ExecuteAsync(() => api.Service.ReverseGeocode(latLng, api.Key, api.Language));
        }

        public static async Task<Geocode> ReverseGetByPlaceId(IGoogleApiService api, string placeId)
        {
            // Uses the same geocode endpoint, but the id goes out as "place_id" through the
            // interface's alias.
            return await DefaultPolicies.DefaultPolicy.ExecuteAsync(() => api.Service.GeocodeByPlaceId(placeId, api.Key, api.Language));
        }
    }
}
