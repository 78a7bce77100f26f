/*
 * Holds the server settings for each app environment and maps an environment kind to a site host.
 * Each concrete class passes the client id and secret to FenrevioBaseEnvironment. That base
 * constructor first blanks every writable string property. The subclass then sets its own name,
 * kind, endpoints, analytics keys and gateway URL. ConfigureViperSettings can later point a built
 * environment at one URL, which also switches its kind to Custom. UrlBase looks only at the
 * Environments value, so two classes of the same kind share a host.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MoreLinq;

namespace fenreVio.Api.Environments
{
    public static class EnvironmentsExtension
    {
        /// <summary>
        /// Prod, Test and Custom get fixed hosts. Any other kind, such as Dev, returns the custom
        /// argument as given, so Environments.Dev.UrlBase() with no argument returns an empty
        /// string.
        /// </summary>
        public static string UrlBase(this Environments env, string custom = "")
        {
            switch (env)
            {
                case Environments.Prod:
                    return "fitness.example";
                case Environments.Test:
                case Environments.Custom:
                    return "fitness-test.example";
                default:
                    return custom;
            }
        }
    }

    public static class FenrevioEnvironments
    {
        public static IEnumerable<Environments> GetAvailableEnvironments()
        {
            // Lists every member of the Environments enum, whether or not a class here builds an
            // environment of that kind.
            return Enum.GetValues(typeof(Environments)).Cast<Environments>();
        }
    }

    public abstract class FenrevioBaseEnvironment : IFenrevioEnvironment
    {
        protected IDictionary<string, string> Properties;

        public string Name { get; protected set; }
        public Environments EnvironmentType { get; protected set; }
        public string BaseSite { get; protected set; }
        public string Endpoint { get; protected set; }
        public string DebugEndpoint { get; protected set; }
        public string ClientId { get; }
        public string ClientSecret { get; }
        public string SegmentId { get; protected set; }
        public string BaseGatewayAPIUrl { get; protected set; }

        public string MoesifApplicationId { get; protected set; }
        public string RaygunId { get; protected set; }
        public string FacebookAppId { get; protected set; }

        protected FenrevioBaseEnvironment(string clientId, string clientSecret)
        {
            // The base constructor runs before a subclass body, so this first sets each string
            // property that has a setter to empty, and the subclass's assignments then replace
            // those values. Properties a subclass skips, such as BaseSite in the integration test
            // environment, read as empty rather than null. ClientId and ClientSecret have no
            // setter, so they are set below.
            this.GetType().GetRuntimeProperties().Where(pi => pi.PropertyType == typeof(string) && pi.CanWrite).ForEach(pi => pi.SetValue(this, string.Empty));
            ClientId = clientId ?? string.Empty;
            ClientSecret = clientSecret ?? string.Empty;
        }

        /// <summary>
        /// Points both endpoints and the gateway at one URL and renames the environment to Custom.
        /// The other settings are kept.
        /// </summary>
        public virtual void ConfigureViperSettings(string endpoint)
        {
            Name = "Custom";
            // The Custom kind makes UrlBase return the test host, whatever URL the endpoint now
            // points at.
            EnvironmentType = Environments.Custom;
            Endpoint = endpoint ?? string.Empty;
            DebugEndpoint = endpoint ?? string.Empty;
            BaseGatewayAPIUrl = endpoint ?? string.Empty;
        }
    }

    public class FenrevioProdEnvironment : FenrevioBaseEnvironment
    {
        public FenrevioProdEnvironment(string clientId, string clientSecret) : base(clientId, clientSecret)
        {
            Name = "Prod";
            EnvironmentType = Environments.Prod;
            BaseSite = "https://www.fitness.example";
            Endpoint = "https://api.fitness.example";
            DebugEndpoint = "https://debug-api.fitness.example/";
            MoesifApplicationId = "<MOESIF_APPLICATION_ID_PROD>";
            SegmentId = "<SEGMENT_WRITE_KEY_PROD>";
            BaseGatewayAPIUrl = "https://gateway.fitness.example/";
        }
    }

    public class FenrevioTestEnvironment : FenrevioBaseEnvironment
    {
		public FenrevioTestEnvironment(string clientId, string clientSecret) : base(clientId, clientSecret)
        {
            Name = "Test";
            EnvironmentType = Environments.Test;
            BaseSite = "https://www.fitness-test.example";
            Endpoint = "https://api.fitness-test.example";
            DebugEndpoint = "https://debug-api.fitness-test.example/";
            MoesifApplicationId = "<MOESIF_APPLICATION_ID_TEST>";
            SegmentId = "<SEGMENT_WRITE_KEY_TEST>";
            BaseGatewayAPIUrl = "https://gateway.fitness-test.example/";
        }
    }

    public class FenrevioIntegrationTestEnvironment : FenrevioBaseEnvironment
    {
        public FenrevioIntegrationTestEnvironment(string clientId, string clientSecret) : base(clientId, clientSecret)
        {
            Name = "IntegrationTest";
            // Its kind is Test, so UrlBase treats it like the Test environment. Its gateway URL is
            // the dev one, and its debug endpoint is the plain API URL.
            EnvironmentType = Environments.Test;
            Endpoint = "https://api.fitness-test.example";
            DebugEndpoint = "https://api.fitness-test.example";
            BaseGatewayAPIUrl = "https://gateway.fitness-dev.example/";
        }
    }

    public class IxraTiaEnvironment : FenrevioBaseEnvironment
    {
		/// <summary>
		/// Takes the client id and secret each as parts, joined in order.
		/// </summary>
		public IxraTiaEnvironment(string[] clientId, string[] clientSecret) : this(string.Concat(clientId), string.Concat(clientSecret))
        {
        }

		public IxraTiaEnvironment(string clientId, string clientSecret) : base(clientId, clientSecret)
        {
            Name = "Dev";
            // The Dev kind falls to UrlBase's default branch, so callers get back whatever host
            // they pass as custom.
            EnvironmentType = Environments.Dev;
            BaseSite = "https://www.fitness-test.example";
            Endpoint = "https://api.fitness-test.example";
            DebugEndpoint = "https://debug-api.fitness-test.example/";
            MoesifApplicationId = "<MOESIF_APPLICATION_ID_TEST>";
            SegmentId = "<SEGMENT_WRITE_KEY_TEST>";
            BaseGatewayAPIUrl = "https://gateway.fitness-dev.example/";
        }
    }
}
