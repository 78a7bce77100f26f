using System.Threading.Tasks;
using Refit;

namespace fenreVio.Api.Google
{
    /// <summary>
    /// The maps web services, relative to GoogleApiService's endpoint; every reply is JSON with a
    /// status field.
    /// </summary>
    public interface IGoogleApi
    {
        [Get("/place/autocomplete/json")]
        Task<PlaceAutoComplete> PlaceAutoComplete(string input, string key, string language = null);

        [Get("/geocode/json")]
        Task<Geocode> ReverseGeocode(string latlng, string key, string language = null);

        [Get("/geocode/json")]
        Task<Geocode> GeocodeByPlaceId([AliasAs("place_id")] string placeId, string key, string language = null);

        /// <summary>Ground heights at the points given as "lat,lng|lat,lng...".</summary>
        [Get("/elevation/json")]
        Task<Elevations.Elevation> Elevation(string locations, string key);

        [Get("/directions/json")]
        Task<Directions> Directions(string origin, string destination, string mode, string key, string language = null);
    }
}
