using fenreVio.Api.Environments;

namespace Wolf.Core.Services
{
    /// <summary>
    /// The Facebook app of each API environment (Prod's, else the non-production one). No id is held in this
    /// source: each is the placeholder a build fills in.
    /// </summary>
    public static class FacebookEnvironmentKeys
    {
        public static string FacebookAppId(this Environments environment)
            => environment == Environments.Prod ? "<facebook-prod-app-id>" : "<facebook-nonprod-app-id>";
    }
}
