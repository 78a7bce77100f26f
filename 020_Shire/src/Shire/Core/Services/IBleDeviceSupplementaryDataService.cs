/*
 * Looks up supplementary data for a BLE device by its hardware type key.
 */
namespace Shire.Core.Services
{
    public interface IBleDeviceSupplementaryDataService
    {
        BleDeviceSupplementaryData SupplementaryDataForDevice(string hardwareTypeKey);
    }
}
