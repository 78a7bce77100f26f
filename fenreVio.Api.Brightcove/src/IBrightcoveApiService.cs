/*
 * Lists what the Rendition and VideoSource helpers need: the cache, the Refit client, the account
 * id used in URLs, and the access token.
 */
using Akavache;
using fenreVio.Api.Support;
using Newtonsoft.Json;
using Refit;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace fenreVio.Api.Brightcove
{
    public interface IBrightcoveApiService
    {
		IBlobCache Cache { get; }
        IBrightcoveApi Service { get; }
        string AccountId { get; }
        Task<string> GetToken();
    }
}
