using fenreVio.Api.Environments;

namespace Wolf.Core.Util
{
    /// <summary>
    /// The push service's app of each API environment (Prod's, else the non-production one). No id is held in
    /// this source: each is the placeholder a build fills in.
    /// </summary>
    public static class OneSignalEnvironmentKeys
    {
        public static string OneSignalAppId(this Environments environment)
            => environment == Environments.Prod ? "<onesignal-prod-app-id>" : "<onesignal-nonprod-app-id>";
    }
}
