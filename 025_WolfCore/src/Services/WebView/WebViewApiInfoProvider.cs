/*
 * Answers apiinfo keys from the API service's environment and the signed-in user's token. Values
 * are read when asked, not when the provider is built.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using fenreVio.Api;
using Wolf.Core.Util.WolfEnvironments;

namespace Wolf.Core.Services.WebView
{
    /// <summary>
    /// The API environment the app uses (its urls, client and keys) and the signed-in user's token: the keys
    /// WebViewDataService keeps out of the logs.
    /// </summary>
    public class WebViewApiInfoProvider : KeyedWebViewDataProvider, IWebViewApiInfoProvider
    {
        public const string SchemeString = "apiinfo";

        public override string Scheme => SchemeString;

        /// <summary>
        /// Filled once in the constructor; the lambdas capture api, not its values, so a changed
        /// environment shows on the next ask.
        /// </summary>
        protected override IDictionary<string, Func<Task<string>>> Values { get; }

        public WebViewApiInfoProvider(IFenrevioApiService api)
        {
            // Cast on each call, so it follows the environment the service holds at ask time; an
            // environment that is not an IWolfEnvironment makes every key that uses it answer
            // null.
            IWolfEnvironment Wolf() => api.Environment as IWolfEnvironment;
            // The bearer token is the only async lookup: with no signed-in user it answers null
            // without asking for a token. The rest go through Now, so null stays null and other
            // values give their ToString text.
            Values = new Dictionary<string, Func<Task<string>>>
            {
                ["api-url"] = Now(() => api.Environment.Endpoint),
                ["gateway-url"] = Now(() => api.Environment.BaseGatewayAPIUrl),
                ["bearer-token"] = async () => api.HasLoggedInUser ? await api.GetToken() : null,
                ["client-id"] = Now(() => api.Environment.ClientId),
                ["client-secret"] = Now(() => api.Environment.ClientSecret),
                ["segment-id"] = Now(() => api.Environment.SegmentId),
                ["moesif-application-id"] = Now(() => api.Environment.MoesifApplicationId),
                ["raygun-id"] = Now(() => api.Environment.RaygunId),
                ["facebook-app-id"] = Now(() => api.Environment.FacebookAppId),
                ["environment-type"] = Now(() => api.Environment.EnvironmentType),
                ["base-site"] = Now(() => api.Environment.BaseSite),
                ["debug-endpoint"] = Now(() => api.Environment.DebugEndpoint),
                ["onboarding-client-id"] = Now(() => Wolf()?.OnboardingClientId),
                ["onboarding-client-secret"] = Now(() => Wolf()?.OnboardingClientSecret),
                ["launch-darkly-mobile-key"] = Now(() => Wolf()?.LaunchDarklySdkKey),
                ["dashboard-client-id"] = Now(() => Wolf()?.DashboardClientId),
                ["dashboard-client-secret"] = Now(() => Wolf()?.DashboardClientSecret),
                ["log-screen-client-id"] = Now(() => Wolf()?.LogScreenClientId),
                ["log-screen-client-secret"] = Now(() => Wolf()?.LogScreenClientSecret),
                ["library-client-id"] = Now(() => Wolf()?.LibraryClientId),
                ["library-client-secret"] = Now(() => Wolf()?.LibraryClientSecret),
            };
        }
    }
}
