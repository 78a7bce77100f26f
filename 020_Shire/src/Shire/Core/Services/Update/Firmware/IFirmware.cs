/*
 * Declares the three contracts of the firmware path. IFirmware is the loaded result.
 * IFirmwareCreator holds the per-transport rules for URLs, saved file names and construction.
 * IFirmwareFactoryService is what callers use, and it pairs a creator with its services.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using fenreVio.Analytics;
using fenreVio.Api.DataObjects;
using Shire.Core.Util;
using PCLStorage;

namespace Shire.Core.Services.Update.Firmware
{
    /// <summary>
    /// Firmware and Metadata are the loaded bytes; in FirmwareBase, HexPath and DatPath are the
    /// paths of FirmwareFile and MetadataFile, or null when those are unset.
    /// </summary>
    public interface IFirmware
    {
        IVersion Version { get; }
        byte[] Firmware { get; }
        byte[] Metadata { get; }
        string HexPath { get; }
        string DatPath { get; }
        IFile FirmwareFile { get; }
        IFile MetadataFile { get; }
    }

    /// <summary>
    /// Both creators here forward to static Create methods that return null on failure instead of
    /// throwing.
    /// </summary>
    public interface IFirmwareCreator
    {
        List<string> GetUrls(ISaveUpdateFilesService saveService, string baseUrl);

        Task<IFirmware> Create(List<string> urls, IVersion version, IAnalytics reporter, IFileDownloaderFactory downloadFactory, ISaveUpdateFilesService saveService);

        Task<IFirmware> Create(IFile firmware, IFile metadata, IVersion version, IAnalytics reporter, IFileDownloaderFactory downloaderFactory, ISaveUpdateFilesService saveService);

        Task<IFile> GetMetadataFile(ISaveUpdateFilesService saveService);

        Task<IFile> GetFirmwareFile(ISaveUpdateFilesService saveService);
    }

    /// <summary>
    /// In FirmwareFactoryService, each RestoreFromDiskIfCompatible overload builds an IVersion and
    /// funnels into the IVersion overload.
    /// </summary>
    public interface IFirmwareFactoryService
    {
        List<string> GetUrls(string url);

        Task<IFirmware> Create(string url, IVersion version);

        Task<IFirmware> Create(BrainboardUpdate update, int softwareNumber);

        Task<IFirmware> Create(IVersion version, IFile firmware, IFile metadata);

        Task<IFirmware> RestoreFromDisk();

        Task<IFirmware> RestoreFromDiskIfCompatible(int major, int minor, int partNumber);
        Task<IFirmware> RestoreFromDiskIfCompatible(string version);
        Task<IFirmware> RestoreFromDiskIfCompatible(IVersion requestedVersion);
    }
}
