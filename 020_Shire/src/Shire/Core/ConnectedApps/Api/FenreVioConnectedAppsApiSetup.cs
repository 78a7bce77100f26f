/*
 * Sets up the connected-apps gateway API to use camel-case JSON property names and to leave null
 * values out of serialized output.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using fenreVio.Api.Gateway;
using Shire.Core.Api;

namespace Shire.Core.ConnectedApps.Api
{
	public class FenreVioConnectedAppsApiSetup : FenreVioGatewayApiSetup<IIFitConnectedAppsApi>
	{
		public FenreVioConnectedAppsApiSetup()
		{
			SerializerSettings = new JsonSerializerSettings
			{
				ContractResolver = new CamelCasePropertyNamesContractResolver(),
				NullValueHandling = NullValueHandling.Ignore
			};
		}
	}
}
