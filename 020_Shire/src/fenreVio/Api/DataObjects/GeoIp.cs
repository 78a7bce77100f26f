/*
 * Fetches latitude, longitude and country from the geo-IP endpoint under the shared retry policy;
 * when no id is given, an empty string is passed on unchanged.
 */
using System.Threading.Tasks;
using Polly;

namespace fenreVio.Api.DataObjects
{
    public class GeoIp : WebDataObject
    {
        public string Latitude { get; set; }
        public string Longitude { get; set; }
        public string Country { get; set; }

        public static async Task<GeoIp> GetGeoIP(IFenrevioApiService api, string id = "")
        {
            return await DefaultPolicy.ExecuteAsync(async () => await api.Service.GetGeoIp(id));
        }
    }
}
