namespace Shire.Core.Wifi
{
    /// <summary>
    /// Network connection states.
    /// </summary>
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
        HardwareDetected,
        IsPaired,
        Enabled,
        ConnectedAndValidated,
        Captive,
        AuthError,
        GettingIPAddress,
        VerifyingPoorNetworkConnection,
    }
}
