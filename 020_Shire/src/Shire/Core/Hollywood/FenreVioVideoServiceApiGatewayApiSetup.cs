/*
 * Configures the video service gateway setup to serialize JSON with snake_case member names and to
 * ignore null values.
 */
using fenreVio.Api.Gateway;
using fenreVio.Api.Support;
using Newtonsoft.Json;

namespace Shire.Core.Hollywood
{
    public class FenreVioVideoServiceApiGatewayApiSetup : FenreVioGatewayApiSetup<IIFitVideoServiceApi>
    {
        public FenreVioVideoServiceApiGatewayApiSetup()
        {
            // The resolver and null handling are set in the constructor, so every instance gets
            // the same settings.
            SerializerSettings = new JsonSerializerSettings
            {
                ContractResolver = new SnakeCasePropertyNamesContractResolver(),
                NullValueHandling = NullValueHandling.Ignore
            };
        }
    }
}
