/*
 * Refit contract for the two CMS calls; the bare Bearer header marks each request for
 * AuthenticatedHttpClientHandler, which fills in the current access token.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Refit;

namespace fenreVio.Api.Brightcove
{
    public interface IBrightcoveApi
    {
        [Get("/v1/accounts/{accountId}/videos/{videoId}/assets/renditions")]
        [Headers("Authorization: Bearer")]
        Task<List<Rendition>> GetVideoRenditions(string accountId, string videoId);

        [Get("/v1/accounts/{accountId}/videos/{videoId}/sources")]
        [Headers("Authorization: Bearer")]
        Task<List<VideoSource>> GetVideoSources(string accountId, string videoId);
    }
}
