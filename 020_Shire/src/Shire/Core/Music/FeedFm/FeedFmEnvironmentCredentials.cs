using fenreVio.Api.Environments;

namespace Shire.Core.Music.FeedFm
{
    public static class FeedFmEnvironmentCredentials
    {
        /// <summary>
        /// The music service's key and secret for the API environment (production's, else the test one's).
        /// No credential is held in this source: each is the placeholder a build fills in.
        /// </summary>
        public static (string apiKey, string apiSecret) FeedFMMobileCredentials(this Environments environment)
            => environment == Environments.Prod
                ? ("<feedfm-prod-token>", "<feedfm-prod-secret>")
                : ("<feedfm-nonprod-token>", "<feedfm-nonprod-secret>");
    }
}
