/*
 * Declares the kinds of deployment environment and the read-only settings an environment object
 * exposes: its name and kind, site and endpoint addresses, client credentials, and identifiers
 * named for analytics, monitoring and social services, plus one method that takes an endpoint
 * string.
 */
using fenreVio.Api.DataObjects;
using System.Net.Http;

namespace fenreVio.Api.Environments
{
    public enum Environments
    {
        Prod,
        Test,
        Dev,
        Custom,
        Alpha,
        Beta,
        UAT
    }

    public interface IFenrevioEnvironment
    {
        string Name { get; }

        Environments EnvironmentType { get; }

        string BaseSite { get; }

        string Endpoint { get; }
        
        string DebugEndpoint { get; }

        string ClientId { get; }

        string ClientSecret { get; }

        /// <summary>
        /// api key for segment analytics tracking
        /// </summary>
        string SegmentId { get; }

        string BaseGatewayAPIUrl { get; }

        string MoesifApplicationId { get; }

        string RaygunId { get; }

        string FacebookAppId { get; }

        void ConfigureViperSettings(string endpoint);
    } 
}
