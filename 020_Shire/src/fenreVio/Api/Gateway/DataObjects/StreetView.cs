/*
 * Fetches a street-level image as raw bytes through the gateway service for a given position,
 * heading and pixel size, raising an error on a failed HTTP status.
 */
using System.Globalization;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace fenreVio.Api.Gateway.DataObjects
{
    public static class StreetView
    {
        public static async Task<byte[]> Get(IIFitGatewayApiService api, int width, int height, double lat, double lng, double heading, CancellationToken token = default(CancellationToken))
        {
            token.ThrowIfCancellationRequested();

            // Invariant culture keeps a dot as the decimal separator, so 51.5 never becomes 51,5
            // under comma locales.
            var response = await api.Service.StreetView(lat.ToString(CultureInfo.InvariantCulture),
                                             lng.ToString(CultureInfo.InvariantCulture),
                                             heading.ToString(CultureInfo.InvariantCulture),
                                             width,
                                             height,
                                             false,
                                             token);

            // Throws on an error status, so an error body is never returned as image bytes.
            response.EnsureSuccessStatusCode();
            return await response.Content.ReadAsByteArrayAsync();
        }
    }
}
