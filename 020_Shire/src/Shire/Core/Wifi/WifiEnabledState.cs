/*
 * The Wi-Fi enabled state, including the in-between Enabling and Disabling steps, or Unknown.
 */
namespace Shire.Core.Wifi
{
    public enum WifiEnabledState
    {
        Enabling,
        Enabled,
        Disabling,
        Disabled,
        Unknown
    }
}
