/*
 * Enumerates refresh reasons such as connectivity, console, day or user changes; InternetLost is
 * an alias of LostInternet.
 */
namespace Wolf.Core.Services.Refreshing
{
    public enum RefreshCause
    {
        LostInternet,
        GainedInternet,
        ConsoleConnected,
        ConsoleLost,
        EnvironmentChanged,
        MetricsChanged,
        DayChanged,
        AuthenticatedUserChanged,
        Favorites,
        TokenRefreshed,
        Unspecified,
        InternetLost = LostInternet
    }
}
