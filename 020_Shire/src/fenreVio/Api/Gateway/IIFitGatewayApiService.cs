/*
 * Pairs a blob cache service with the gateway Refit client.
 */
using fenreVio.Api.Util;

namespace fenreVio.Api.Gateway
{
    public interface IIFitGatewayApiService
    {
        IBlobCacheService CacheService { get; }

        IIFitGatewayApi Service { get; }
    }
}
