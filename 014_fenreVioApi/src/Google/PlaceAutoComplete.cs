/*
 * Holds place predictions for text the user has typed, each with a description and a place id. Get
 * runs the request through DefaultPolicies.DefaultPolicy.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using fenreVio.Api.Support;

namespace fenreVio.Api.Google
{
    /// <summary>Places matching what the user has typed so far.</summary>
    public class PlaceAutoComplete : BaseGoogleDataObject
    {
        public class Prediction
        {
            public string Description { get; set; }

            /// <summary>
            /// This id can be passed to Geocode.ReverseGetByPlaceId to get the place's location.
            /// </summary>
            public string PlaceId { get; set; }
        }

        public List<Prediction> Predictions { get; set; } = new List<Prediction>();

        public static async Task<PlaceAutoComplete> Get(IGoogleApiService api, string input)
        {
            // The input is sent as typed, and a null Language leaves the reply language to the
            // service.
            return await DefaultPolicies.DefaultPolicy.ExecuteAsync(() => api.Service.PlaceAutoComplete(input, api.Key, api.Language));
        }
    }
}
