/*
 * Message handler that sits under the Refit client. It refuses every outgoing request with a
 * ConnectivityException when the device reports no connection. Any request whose Authorization
 * header uses the Bearer scheme gets that header rebuilt with a token from the supplied delegate
 * before it goes on to the native handler.
 */
using ModernHttpClient;
using Plugin.Connectivity;
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Plugin.Connectivity.Abstractions;
using Newtonsoft.Json;
using System.Net.Http.Headers;
using fenreVio.Api.Support;
using System.Net;
using Akavache;
using System.Reactive.Subjects;

namespace fenreVio.Api.Brightcove
{
    public class AuthenticatedHttpClientHandler : NativeMessageHandler
    {
        readonly Func<Task<string>> getToken;

        public AuthenticatedHttpClientHandler(Func<Task<string>> getToken)
        {
            this.getToken = getToken;
        }

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            if (!CrossConnectivity.Current.IsConnected)
            {
                throw new ConnectivityException("no internet connection");
            };

            var auth = request.Headers.Authorization;
            if (auth != null)
            {
                // Other schemes, such as Basic, pass through with their header untouched.
                if (auth.Scheme == "Bearer")
                {
                    var token = await getToken();
                    request.Headers.Authorization = new AuthenticationHeaderValue(auth.Scheme, token);
                }
            }

            return await base.SendAsync(request, cancellationToken).ConfigureAwait(false);
        }
    }

}
