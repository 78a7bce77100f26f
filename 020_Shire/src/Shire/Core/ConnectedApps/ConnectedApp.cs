/*
 * Third-party apps that can be linked; IConnectedAppsCollection is indexed by this enum.
 */
namespace Shire.Core.ConnectedApps
{
    public enum ConnectedApp
    {
        Strava,
        GoogleFit,
        Garmin,
        AppleHealth,
        Oura,
        AmazonHalo,
        Amazon,
    }
}
