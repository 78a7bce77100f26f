/*
 * Three Apple Health connection states: not determined, not connected and connected.
 */
namespace Wolf.Core.ConnectedApps.HealthKit
{
    public enum AppleHealthConnectionState
    {
        NotDetermined,
        NotConnected,
        Connected
    }
}
