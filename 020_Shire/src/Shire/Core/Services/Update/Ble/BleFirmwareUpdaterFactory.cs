using Shire.Core.Services.Update.Firmware;

namespace Shire.Core.Services.Update.Ble
{
    /// <summary>
    /// Builds the DFU updater for the scanner that found the board in bootloader mode and the firmware to send.
    /// </summary>
    public class BleFirmwareUpdaterFactory : IBleFirmwareUpdaterFactory
    {
        public IBleFirmwareUpdater CreateUpdater(DfuScanner scanner, IFirmware firmware) => new BleFirmwareUpdater(scanner, firmware);
    }
}
