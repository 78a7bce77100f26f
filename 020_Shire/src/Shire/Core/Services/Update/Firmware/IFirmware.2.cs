/*
 * A firmware package: hex and dat paths, firmware and metadata bytes, the matching PCLStorage
 * files, and a version.
 */
using PCLStorage;

namespace Shire.Core.Services.Update.Firmware
{
    public interface IFirmware
    {
        string HexPath { get; }
        string DatPath { get; }
        byte[] Firmware { get; }
        byte[] Metadata { get; }
        IFile FirmwareFile { get; }
        IFile MetadataFile { get; }
        IVersion Version { get; }
    }
}
