using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace fenreVio.Api.Google
{
    /// <summary>
    /// Every maps reply carries a status; OK and ZERO_RESULTS are answers, the rest are failures.
    /// </summary>
    public class BaseGoogleDataObject
    {
        public enum ResponseStatusType
        {
            OK,
            ZERO_RESULTS,
            NOT_FOUND,
            OVER_QUERY_LIMIT,
            REQUEST_DENIED,
            INVALID_REQUEST,
            MAX_WAYPOINTS_EXCEEDED,
            MAX_ROUTE_LENGTH_EXCEEDED,
            UNKNOWN_ERROR,
        }

        [JsonConverter(typeof(StringEnumConverter))]
        public ResponseStatusType Status { get; set; } = ResponseStatusType.UNKNOWN_ERROR;

        public string ErrorMessage { get; set; }
    }
}
