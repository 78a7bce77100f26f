/*
 * Apps that can be launched; WiFi, Bluetooth, AndroidSettings and AutoAppUpdater are aliases of
 * the first four members.
 */
namespace Wolf.Core
{
    public enum LaunchableApp
    {
        WifiSettings,
        BleSettings,
        Settings,
        EruUpdate,
        WiFi = WifiSettings, Bluetooth = BleSettings, AndroidSettings = Settings, AutoAppUpdater = EruUpdate
    };
}
