/*
 * Looks up the device's country through the MaxMind GeoIP service and caches whether it is the US
 * in IsLocatedInUs for later synchronous reads. Any failure during the lookup is logged and leaves
 * the flag false.
 */
using System;
using System.Threading.Tasks;
using fenreVio.Api.MaxMind;
using fenreVio.Api.Support;
using fenreVio.Logger;

namespace Wolf.Core.Services.GeoLocation
{
    public class GeoLocationService : IGeoLocationService
    {
        private const string USIsoCode = "US";
        
        protected IMaxMindApiService maxMindApiService;
        /// <summary>
        /// Stays false until PreFetchIsLocatedInUs finishes, so a read made before that sees false.
        /// </summary>
        public bool IsLocatedInUs { get; private set; }

        public GeoLocationService(string url = "https://geoip.maxmind.com/geoip/v2.1")
        {
            maxMindApiService = new MaxMindApiService(url);
        }

        /// <summary>
        /// We don't really need to worry about Cancellation and throwing a cancellation exception from this. Not many requests will be made.
        /// </summary>
        public async Task PreFetchIsLocatedInUs()
        {
            try
            {
                var countryServiceResult = await maxMindApiService.Service.GetCountryResponse();

                // A null response, a missing country or any code other than "US" gives false,
                // because Equals on a null argument returns false.
                IsLocatedInUs = USIsoCode.Equals(countryServiceResult?.Country?.IsoCode);
            }
            catch(ConnectivityException ce)
            {
                Log.Error("Api", "ConnectivityException when trying to check country", ce);
                IsLocatedInUs = false;
            }
            catch (Exception e)
            {
                Log.Error("Api", "Exception when trying to check country", e);
                IsLocatedInUs = false;
            }
        }
    }
}
