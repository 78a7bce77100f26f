/*
 * Refit contract that POSTs the request object as the body to /api/v2/requests on the client's
 * base address. IZendeskApiService exposes such an implementation through Service.
 */
using fenreVio.Api.Zendesk.DataObjects;
using Refit;
using System.Threading;
using System.Threading.Tasks;
using static fenreVio.Api.Zendesk.DataObjects.Request;

namespace fenreVio.Api.Zendesk
{
    public interface IZendeskApi
    {
        [Post("/api/v2/requests")]
        Task<CreateRequestResponse> CreateRequest([Body] Request request, CancellationToken token = default(CancellationToken));
    }

    public interface IZendeskApiService
    {
        IZendeskApi Service { get; }
    }
}
