/*
 * Wi-Fi connection states, from scanning and authenticating through connecting and getting an
 * address to connected, failed or disconnected. Later members such as AuthError, GettingIPAddress
 * and Captive have their own values and are not aliases of earlier ones.
 */
namespace Shire.Core.Wifi
{
    public enum WifiNetworkState
    {
        Authenticating,
        AuthenticationFailed,
        Blocked,
        CaptivePortalCheck,
        Connected,
        Connecting,
        Disconnected,
        Disconnecting,
        Failed,
        Idle,
        ObtainingIpaddr,
        Scanning,
        Suspended,
        VerifyingPoorLink,
        Unknown,
        Captive,
        AuthError,
        GettingIPAddress,
        VerifyingPoorNetworkConnection,
        HardwareDetected,
        IsPaired,
        Enabled,
        ConnectedAndValidated
    }
}
