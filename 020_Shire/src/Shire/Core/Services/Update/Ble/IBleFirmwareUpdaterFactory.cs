/*
 * Builds a firmware updater from a DFU scanner and a firmware package.
 */
using Shire.Core.Services.Update.Firmware;

namespace Shire.Core.Services.Update.Ble
{
    public interface IBleFirmwareUpdaterFactory
    {
        IBleFirmwareUpdater CreateUpdater(DfuScanner scanner, IFirmware firmware);
    }
}
