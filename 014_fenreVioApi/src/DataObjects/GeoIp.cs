using System.Threading.Tasks;

namespace fenreVio.Api.DataObjects
{
    public class GeoIp : WebDataObject
    {
        // Not required to get converted by RefitSettings because there are no date driven properties on this object.
        public string Latitude { get; set; }
        public string Longitude { get; set; }
        public string Country { get; set; }

        /// <summary>
        /// Function to get the IP's Location. This is the default params for the ipApi.
        /// </summary>
        public static async Task<GeoIp> GetGeoIP(IFenrevioApiService api, string id = "")
        {
            return await DefaultPolicy.ExecuteAsync(async () => await api.Service.GetGeoIp(id) );
        }
    }
}
