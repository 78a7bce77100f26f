/*
 * Opens the operating system's Wi-Fi settings.
 */
using fenreVio.Api.DataObjects;

namespace Wolf.Core.Services
{
    public interface IOperatingSystemSettingsService
    {
        void OpenWifiSettings();
    }
}
