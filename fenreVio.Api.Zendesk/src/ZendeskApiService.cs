/*
 * Gives an HttpClient the supplied base URL and turns it into a Refit-generated IZendeskApi, built
 * once per instance and exposed through Service.
 */
using fenreVio.Api.Zendesk.RefitInternalGenerated;
using System;
using System.Net.Http;

namespace fenreVio.Api.Zendesk
{
    public class ZendeskApiService : IZendeskApiService
    {
        public const string Url = "https://helpdesk.example";

        private readonly IZendeskApi zendeskApi;

        /// <summary>
        /// The url must be absolute, or the Uri constructor throws.
        /// </summary>
        public ZendeskApiService(string url = Url)
        {
            var client = new HttpClient
            {
                BaseAddress = new Uri(url),
            };
            // The transport exception factory hands back the exception it receives unchanged.
            zendeskApi = Refit.RestService.For<IZendeskApi>(client, new Refit.RefitSettings { TransportExceptionFactory = (request, exception, token) => exception });
        }

        public IZendeskApi Service => zendeskApi;
    }
}
