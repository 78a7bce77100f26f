using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using fenreVio.Api;

namespace Wolf.Core.Services.WebView
{
    /// <summary>
    /// The app's API for the page: <c>api://PATH</c> is a GET of that path on the API the app uses, with the
    /// app's client and the signed-in user's token; the answer is the response's body.
    /// </summary>
    public class WebViewApiProvider : BaseWebViewDataProvider, IWebViewApiProvider
    {
        public const string SchemeString = "api";

        private readonly IFenrevioApiService api;

        public override string Scheme => SchemeString;

        public WebViewApiProvider(IFenrevioApiService api)
        {
            this.api = api;
        }

        public override string[] GetAllSupportedKeys() => new string[0];

        public override async Task<string> GetData(Uri uri)
        {
            var request = new HttpRequestMessage(HttpMethod.Get, uri.Host + uri.PathAndQuery);
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", await api.GetToken());
            var response = await api.Client.SendAsync(request);
            return await response.EnsureSuccessStatusCode().Content.ReadAsStringAsync();
        }
    }
}
