/*
 * Fetches a street-level image as raw bytes through the gateway service, failing early if the
 * token is already cancelled and throwing on any non-success HTTP status.
 */
using System.Threading;
using System.Threading.Tasks;

namespace fenreVio.Api.Gateway.DataObjects
{
    public static class StreetView
    {
        public static async Task<byte[]> Get(IIFitGatewayApiService api, int width, int height, double lat, double lng, double heading, CancellationToken token = default(CancellationToken))
        {
            token.ThrowIfCancellationRequested();
            // The service takes position and heading before the image size, so the arguments are
            // reordered here; the false flag is passed through unchanged.
            var response = await api.Service.StreetView(lat, lng, heading, width, height, false, token);
            response.EnsureSuccessStatusCode();
            return await response.Content.ReadAsByteArrayAsync();
        }
    }
}
