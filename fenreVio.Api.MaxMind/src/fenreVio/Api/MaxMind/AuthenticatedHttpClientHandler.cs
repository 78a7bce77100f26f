/*
 * Sends requests through the native handler after checking connectivity and supplying stored Basic
 * credentials to requests that declare that scheme.
 */
using System;
using System.Threading.Tasks;
using System.Threading;
using System.Net.Http;
using Plugin.Connectivity;
using fenreVio.Api.Support;
using System.Net.Http.Headers;

namespace fenreVio.Api.MaxMind
{
    public class AuthenticatedHttpClientHandler : ModernHttpClient.NativeMessageHandler
    {
        private readonly string basicAuth;

        public AuthenticatedHttpClientHandler(string basicAuth)
        {
            this.basicAuth = basicAuth;
        }

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            // Throws before any network attempt, so callers see ConnectivityException rather than
            // a transport failure.
            if (!CrossConnectivity.Current.IsConnected) throw new ConnectivityException("no internet connection");

            var auth = request.Headers.Authorization;
            if (auth != null)
            {
                if (auth.Scheme == "Basic")
                {
                    // The bare Basic header from the API declaration receives the encoded
                    // credentials as its parameter; other schemes and requests without
                    // Authorization pass through unchanged.
                    request.Headers.Authorization = new AuthenticationHeaderValue(auth.Scheme, basicAuth);
                }
            }

            var response = await base.SendAsync(request, cancellationToken).ConfigureAwait(false);

            return response;
        }
    }
}
