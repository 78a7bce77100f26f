/*
 * Entry point that turns an update URL, an update record or saved files into an IFirmware. The
 * file layout and parsing are left to the injected IFirmwareCreator, either the BLE or the USB
 * one. The Create overloads build the version and the creator's URL list, then hand the stored
 * services to the creator. The restore methods read the saved version and the creator's saved
 * files from the save service, and the compatible variants first refuse a saved version that does
 * not match. Restore failures are logged and give null rather than an exception.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using fenreVio.Logger;
using fenreVio.Analytics;
using fenreVio.Api.DataObjects;
using Shire.Core.Util;
using PCLStorage;
using Tuple = System.Tuple;
using Shire.Core.Services.Update.Ble;

namespace Shire.Core.Services.Update.Firmware
{
    public class FirmwareFactoryService : IFirmwareFactoryService
    {
        readonly ISaveUpdateFilesService saveService;
        readonly IFileDownloaderFactory downloaderFactory;
        readonly IAnalytics reporter;
        readonly IFirmwareCreator creator;

        public FirmwareFactoryService(ISaveUpdateFilesService saveService, IFileDownloaderFactory downloaderFactory, IAnalytics reporter, IFirmwareCreator creator)
        {
            this.saveService = saveService;
            this.downloaderFactory = downloaderFactory;
            this.reporter = reporter;
            this.creator = creator;
        }

        public List<string> GetUrls(string url)
        {
            return creator.GetUrls(saveService, url);
        }

        public async Task<IFirmware> Create(string url, IVersion version)
        {
            var urls = GetUrls(url);
            return await creator.Create(urls, version, reporter, downloaderFactory, saveService);
        }

        /// <summary>
        /// Builds the version from the update record and the software number, then downloads from
        /// update.Url.
        /// </summary>
        public async Task<IFirmware> Create(BrainboardUpdate update, int softwareNumber)
        {
            var version = UpdateVersion.Factory(update, softwareNumber);
            return await Create(update.Url, version);
        }

        public async Task<IFirmware> Create(IVersion version, IFile firmware, IFile metadata)
        {
            return await creator.Create(firmware, metadata, version, reporter, downloaderFactory, saveService);
        }

        /// <summary>
        /// An exception while reading the version or files gives null here, and the creator's
        /// Create also returns null on its own failures, so null covers both cases.
        /// </summary>
        public async Task<IFirmware> RestoreFromDisk()
        {
            try
            {
                var version = await saveService.GetCurrentUpdateVersion();
                var files = await DownloadFilesSavedFiles();

                // Item1 is the firmware file and Item2 the metadata file, matching the creator's
                // argument order; for the USB creator, Item2 is null.
                return await Create(version, files.Item1, files.Item2);
            }
            catch (Exception e)
            {
                Log.Error("Updating", "Problem restoring firmware from disk", e);
                return null;
            }
        }

        public async Task<IFirmware> RestoreFromDiskIfCompatible(int major, int minor, int partNumber)
        {
            return await RestoreFromDiskIfCompatible(UpdateVersion.Factory(major, minor, partNumber));
        }

        public async Task<IFirmware> RestoreFromDiskIfCompatible(string version)
        {
            return await RestoreFromDiskIfCompatible(UpdateVersion.Factory(version, -1));
        }

        /// <summary>
        /// An incompatible saved version throws, is caught below, logged and returned as null, so
        /// callers cannot tell it apart from a missing or broken saved file.
        /// </summary>
        public async Task<IFirmware> RestoreFromDiskIfCompatible(IVersion requestedVersion)
        {
            try
            {
                var savedVersion = await saveService.GetCurrentUpdateVersion();

                if (!requestedVersion.IsCompatibleWith(savedVersion, false))
                    throw new ArgumentException($"The saved firmware [{savedVersion}] is incompatible with the requested firmware [{requestedVersion}]");
                // RestoreFromDisk reads the saved version again instead of reusing savedVersion.
                return await RestoreFromDisk();
            }
            catch (Exception e)
            {
                Log.Error("Updating", $"Problem restoring firmware compatible with '{requestedVersion}' from disk", e);
                return null;
            }
        }

        /// <summary>
        /// Only looks up the saved files through the creator; nothing is fetched from the network.
        /// </summary>
        private async Task<Tuple<IFile, IFile>> DownloadFilesSavedFiles()
        {
            var firmwareFile = await creator.GetFirmwareFile(saveService);
            var metadataFile = await creator.GetMetadataFile(saveService);

            return new Tuple<IFile, IFile>(firmwareFile, metadataFile);
        }
    }
}
