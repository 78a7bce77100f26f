/*
 * Base addresses for the Brightcove OAuth, CMS and metrics services; the service constructors
 * repeat the CMS and metrics values as literal defaults.
 */
namespace fenreVio.Api.Brightcove
{
    public static class BrightcoveConstants
    {
        public const string OAuthEndpoint = "https://oauth.brightcove.com/v3/access_token";
        public const string CmsEndpoint = "https://cms.api.brightcove.com";
        public const string MetricsEndpoint = "https://metrics.brightcove.com/v2";
    }
}
