/*
 * Creates firmware from a URL and version, from a brainboard update and software number, or from a
 * version with two files. It can also restore firmware from disk. The restore can be limited to
 * firmware compatible with a major, minor and part number, with a version string, or with a
 * version object.
 */
using fenreVio.Api.DataObjects;
using PCLStorage;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Shire.Core.Services.Update.Firmware
{
    public interface IFirmwareFactoryService
    {
        Task<IFirmware> Create(string url, IVersion version);

        Task<IFirmware> Create(BrainboardUpdate update, int softwareNumber);

        Task<IFirmware> Create(IVersion version, IFile firmware, IFile metadata);

        /// <summary>
        /// Takes a single string and returns a list of URLs.
        /// </summary>
        List<string> GetUrls(string urls);

        Task<IFirmware> RestoreFromDisk();

        Task<IFirmware> RestoreFromDiskIfCompatible(int major, int minor, int partNumber);

        Task<IFirmware> RestoreFromDiskIfCompatible(string version);

        Task<IFirmware> RestoreFromDiskIfCompatible(IVersion requestedVersion);
    }
}
