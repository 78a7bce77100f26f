/*
 * Builds the Refit client for the Brightcove CMS API and supplies it with OAuth access tokens.
 * Initialize stores the account id, turns the client id and secret into the Basic credential, and
 * wires in an AuthenticatedHttpClientHandler whose token source is GetToken, so every
 * Bearer-marked call in IBrightcoveApi asks GetToken before it is sent. GetToken keeps the last
 * token in a field and calls FetchToken only when that token is missing or expired. The semaphore
 * makes concurrent requests wait for one fetch instead of each starting their own.
 */
using Akavache;
using fenreVio.Api.Support;
using ModernHttpClient;
using Newtonsoft.Json;
using Refit;
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace fenreVio.Api.Brightcove
{
    public class BrightcoveApiService : IBrightcoveApiService
    {
        public IBlobCache Cache { get; set; }
        HttpClient client;

        public IBrightcoveApi Service { get; private set; }
        public string AccountId { get; private set; }

        readonly SemaphoreSlim ssToken = new SemaphoreSlim(1, 1);
        private string basicAuth;
        private string oauthEndpoint;
        private BrightcoveAuthToken token;
        /// <summary>
        /// Used both by Refit for API responses and by FetchToken, so snake_case JSON fields such
        /// as access_token and expires_in bind to the PascalCase properties; null properties are
        /// left out when serializing.
        /// </summary>
        readonly JsonSerializerSettings jsonSettings = new JsonSerializerSettings
        {
            ContractResolver = new SnakeCasePropertyNamesContractResolver(),
            NullValueHandling = NullValueHandling.Ignore
        };

        /// <summary>
        /// Takes each credential as a string array and converts it with TransformString before use;
        /// the other constructor takes plain strings.
        /// </summary>
        public BrightcoveApiService(IBlobCache cache, string[] encodedId, string[] encodedSecret, string[] encodedAccountId, string endpoint = "https://cms.api.brightcove.com", string oauthEndpoint = BrightcoveConstants.OAuthEndpoint)
        {
            Initialize(cache, encodedId.TransformString(), encodedSecret.TransformString(), encodedAccountId.TransformString(), endpoint, oauthEndpoint);
        }
        public BrightcoveApiService(IBlobCache cache, string clientId, string clientSecret, string accountId, string endpoint = "https://cms.api.brightcove.com", string oauthEndpoint = BrightcoveConstants.OAuthEndpoint)
        {
            Initialize(cache, clientId, clientSecret, accountId, endpoint, oauthEndpoint);
        }

        private void Initialize(IBlobCache cache, string clientId, string clientSecret, string accountId, string endpoint = "https://cms.api.brightcove.com", string oauthEndpoint = BrightcoveConstants.OAuthEndpoint)
        {
            Cache = cache;
            this.oauthEndpoint = oauthEndpoint;
            AccountId = accountId;
            basicAuth = string.Concat(clientId, ":", clientSecret).Base64Encoding();
            // The transport exception factory returns the caught exception as it is, so network
            // failures reach callers unwrapped.
            var refitSettings = new RefitSettings(new NewtonsoftJsonContentSerializer(jsonSettings)) { TransportExceptionFactory = (request, exception, token) => exception };

            var authHandler = new AuthenticatedHttpClientHandler(GetToken);

            client = new HttpClient(authHandler) { BaseAddress = new Uri(endpoint) };
            Service = RestService.For<IBrightcoveApi>(client, refitSettings);
        }

        public async Task<string> GetToken()
        {
            try
            {
                await ssToken.WaitAsync();
                // This check runs under the semaphore, so a caller that waited during a fetch sees
                // the new token and skips fetching.
                if (token == null || !token.IsValid)
                {
                    token = await FetchToken();
                };
                // The body is deserialized whatever the response status, so FetchToken can return
                // null or a token without an access token; both end in this exception, and the
                // finally block still releases the semaphore.
                if (token == null || !token.IsValid)
                {
                    throw new Exception("bad oauth token from brighcove");
                }
                return token.AccessToken;
            }
            finally
            {
                ssToken.Release();
            }
        }

        async Task<BrightcoveAuthToken> FetchToken()
        {
            // Uses a plain native handler with Basic credentials rather than the authenticated
            // handler.
            using (var httpClient = new HttpClient(new NativeMessageHandler()))
            {
                httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", basicAuth);
                var content = new StringContent("grant_type=client_credentials", Encoding.UTF8, "application/x-www-form-urlencoded");
                return await DefaultPolicies.DefaultPolicy.ExecuteAsync(async () =>
                {
                    var response = await httpClient.PostAsync(oauthEndpoint, content);
                    var body = await response.Content.ReadAsStringAsync();
                    return JsonConvert.DeserializeObject<BrightcoveAuthToken>(body, jsonSettings);
                });
            }
        }
    }
}
