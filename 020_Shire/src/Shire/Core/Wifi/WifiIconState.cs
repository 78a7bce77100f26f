/*
 * Icon choices by signal strength, with Locked variants at three of the strengths, plus
 * no-internet, not-connected, disabled and unknown.
 */
namespace Shire.Core.Wifi
{
    public enum WifiIconState
    {
        ConnectedWeakest,
        ConnectedWeak,
        ConnectedWeakLocked,
        ConnectedStrong,
        ConnectedStrongLocked,
        ConnectedStrongest,
        ConnectedStrongestLocked,
        ConnectedNoInternet,
        EnabledNotConnected,
        Disabled,
        Unknown,
    }
}
