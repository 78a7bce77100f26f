/*
 * Builds the generated country lookup client once, at construction. Credentials come from the
 * arguments or from the key arrays, are Base64-encoded as Basic auth, and are handed to the
 * handler that stamps them onto requests. Responses are read as snake_case JSON with null values
 * ignored.
 */
using System;
using System.Net.Http;
using System.Security;
using System.Text;
using Plugin.Connectivity;
using ModernHttpClient;
using Refit;
using Newtonsoft.Json;
using fenreVio.Api.Support;

namespace fenreVio.Api.MaxMind
{
    public class MaxMindApiService: IMaxMindApiService
    {
        public const string Url = "https://geoip.maxmind.com/geoip/v2.1";

        public IMaxMindApi Service { get; }

        public readonly string[] AccountIdKeys = new string[]
            {
                "ACCOUNT_ID_PLACEHOLDER"
            };

        public readonly string[] LicenseKeys = new string[]
            {
                "LICENSE_KEY_PLACEHOLDER"
            };

        public MaxMindApiService(string url = Url, string accountId = null, string licenseKey = null)
        {
            // Only a null argument falls back to TransformString over the matching array; an empty
            // string is kept as given.
            accountId = accountId ?? AccountIdKeys.TransformString();
            licenseKey = licenseKey ?? LicenseKeys.TransformString();

            // The snake-case resolver maps IsoCode to iso_code, and the transport factory returns
            // the caught exception itself, so failures such as ConnectivityException reach callers
            // unwrapped.
            var settings = new RefitSettings(new NewtonsoftJsonContentSerializer(
                    new JsonSerializerSettings
                    {
                        ContractResolver = new SnakeCasePropertyNamesContractResolver(),
                        NullValueHandling = NullValueHandling.Ignore,
                    }
                )) { TransportExceptionFactory = (request, exception, token) => exception };

            var plainTextBytes = Encoding.UTF8.GetBytes(accountId + ":" + licenseKey);
            var basicAuth = System.Convert.ToBase64String(plainTextBytes);

            var handler = new AuthenticatedHttpClientHandler(basicAuth);

            var client = new HttpClient(handler)
                {
                    BaseAddress = new Uri(url),
                };

            Service = RestService.For<IMaxMindApi>(client, settings);
        }
    }
}
