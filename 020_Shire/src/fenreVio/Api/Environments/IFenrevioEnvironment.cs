/*
 * Describes one API environment: its Environments value, site and endpoint URLs, client
 * credentials, and per-service identifiers for analytics, error reporting and social login. It
 * also offers a method that applies settings from a given endpoint.
 */
using fenreVio.Api.Environments;

namespace fenreVio.Api.Environments
{
	public interface IFenrevioEnvironment
	{
		string Name { get; }

		Environments EnvironmentType { get; }

		string BaseSite { get; }

		string Endpoint { get; }

		string DebugEndpoint { get; }

		string SpeedTestEndpoint { get; }

		string ClientId { get; }

		string ClientSecret { get; }

		string SegmentId { get; }

		string BaseGatewayAPIUrl { get; }

		string MoesifApplicationId { get; }

		string RaygunId { get; }

		string FacebookAppId { get; }

		void ConfigureViperSettings(string endpoint);
	}
}
