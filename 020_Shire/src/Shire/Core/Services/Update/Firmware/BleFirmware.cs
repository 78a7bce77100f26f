/*
 * Builds BLE firmware from a pair of files: a .hex image and a .dat metadata file. It also
 * supplies the URLs and saved-file lookups the factory service needs for them. The creator class
 * only forwards to the static Create methods of BleFirmware. Those methods either download both
 * files from URLs or take files already saved, then read them into the Firmware and Metadata byte
 * arrays. Downloads are checked by TryToEnsureFilesExist before parsing, and any download or parse
 * failure is logged and turns into a null result.
 */
using PCLStorage;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Shire.Core.Util;
using Shire.Core.Services.Update.Updater;
using fenreVio.Analytics;
using System.IO;
using fenreVio.Logger;
using MoreLinq;

namespace Shire.Core.Services.Update.Firmware
{
    public class BleFirmwareCreator : IFirmwareCreator
    {
        public List<string> GetUrls(ISaveUpdateFilesService saveService, string baseUrl)
        {
            var urls = new List<string>();
            // Both names are joined onto baseUrl with Path.Combine; the downloaded entries are
            // later matched by extension, not by their position in this list.
            urls.Add(Path.Combine(baseUrl, "application.hex"));
            urls.Add(Path.Combine(baseUrl, "application.dat"));
            return urls;
        }

        public Task<IFirmware> Create(List<string> urls, IVersion version, IAnalytics reporter, IFileDownloaderFactory downloadFactory, ISaveUpdateFilesService saveService)
        {
            return BleFirmware.Create(urls, version, reporter, downloadFactory, saveService);
        }

        public Task<IFirmware> Create(IFile firmware, IFile metadata, IVersion version, IAnalytics reporter, IFileDownloaderFactory downloaderFactory, ISaveUpdateFilesService saveService)
        {
            return BleFirmware.Create(firmware, metadata, version, reporter, downloaderFactory, saveService);
        }

        /// <summary>
        /// Uses the same fixed file name that GetUrls appends to the base URL; the firmware lookup
        /// below does the same for the .hex name.
        /// </summary>
        public Task<IFile> GetMetadataFile(ISaveUpdateFilesService saveService)
        {
            return saveService.GetFileFromFolder("application.dat");
        }

        public Task<IFile> GetFirmwareFile(ISaveUpdateFilesService saveService)
        {
            return saveService.GetFileFromFolder("application.hex");
        }
    }

    /// <summary>
    /// The Firmware bytes come from converting the .hex file, and the Metadata bytes are the raw
    /// .dat contents; outside derived classes, instances are made only through the static Create
    /// methods because the constructor is protected.
    /// </summary>
    public class BleFirmware : FirmwareBase
    {
        protected BleFirmware(IVersion version, IAnalytics reporter, IFileDownloaderFactory downloaderFactory, ISaveUpdateFilesService saveService)
            : base(version, reporter, downloaderFactory, saveService)
        {
        }

        /// <summary>
        /// Downloads, verifies, stores and parses both files; any exception on the way is logged
        /// and null is returned instead of thrown, so callers must check for null.
        /// </summary>
        public static async Task<IFirmware> Create(List<string> urls, IVersion version, IAnalytics reporter, IFileDownloaderFactory downloadFactory, ISaveUpdateFilesService saveService)
        {
            try
            {
                var fw = new BleFirmware(version, reporter, downloadFactory, saveService);
                var files = await fw.DownloadFiles(urls);

                // Must run before the Find calls below: it throws when either file is missing,
                // empty or has no destination file, so the .DestinationFile accesses never meet a
                // null match.
                await fw.TryToEnsureFilesExist(urls, files);

                // Matching uses Contains, so a name holding ".hex" anywhere matches, and the first
                // such entry in the list wins.
                fw.FirmwareFile = files.Files.Find(x => x.Name.Contains(".hex")).DestinationFile;
                fw.MetadataFile = files.Files.Find(x => x.Name.Contains(".dat")).DestinationFile;
                await fw.TryToParseFiles(fw.FirmwareFile, fw.MetadataFile);

                return fw;
            }
            catch (Exception e)
            {
                Log.Error("Updating", "Problem creating firmware from Urls", e);
                return null;
            }
        }

        /// <summary>
        /// Wraps files already on disk without downloading or checking them first; a null or
        /// unreadable file throws during parsing and ends in the same null result.
        /// </summary>
        public static async Task<IFirmware> Create(IFile firmware, IFile metadata, IVersion version, IAnalytics reporter, IFileDownloaderFactory downloaderFactory, ISaveUpdateFilesService saveService)
        {
            try
            {
                var fw = new BleFirmware(version, reporter, downloaderFactory, saveService);

                fw.FirmwareFile = firmware;
                fw.MetadataFile = metadata;
                await fw.TryToParseFiles(firmware, metadata);

                return fw;
            }
            catch (Exception e)
            {
                Log.Error("Updating", "Problem creating firmware from IFiles", e);
                return null;
            }
        }

        /// <summary>
        /// Splits Firmware into chunks of BleKnownParams.BytesPerPacket (20) bytes with MoreLinq
        /// Batch, and the last chunk holds the remainder: 45 bytes give chunks of 20, 20 and 5.
        /// TryToParseFiles must have filled _firmware first.
        /// </summary>
        protected List<byte[]> GetFirmwarePackages()
        {
            var result = new List<byte[]>();
            Firmware.Batch(BleKnownParams.BytesPerPacket).ForEach(x => result.Add(x.ToArray()));
            return result;
        }

        /// <summary>
        /// Reads the whole file into memory one byte at a time; ReadByte returns -1 at end of
        /// stream, which ends the loop, so an empty file yields an empty array.
        /// </summary>
        protected async Task<byte[]> GetBytesFromFile(IFile file)
        {
            using (var stream = await file.OpenAsync(PCLStorage.FileAccess.Read))
            {
                var list = new List<byte>();
                var read = stream.ReadByte();

                while (read >= 0)
                {
                    list.Add((byte)read);
                    read = stream.ReadByte();
                }

                return list.ToArray();
            }
        }

        /// <summary>
        /// Passes only when both a .hex and a .dat entry exist, each with a positive Size and a
        /// non-null DestinationFile. Otherwise it tracks the expected and actual names to
        /// analytics, logs and throws.
        /// </summary>
        protected async Task TryToEnsureFilesExist(List<string> urls, IDownloadUpdate files)
        {
            var firmwareFile = files.Files.Find(x => x.Name.Contains(".hex"));
            var metadataFile = files.Files.Find(x => x.Name.Contains(".dat"));

            // The null-conditional operators make a missing entry fail the check, since a null
            // Size compared with 0 gives false.
            if (firmwareFile?.Size > 0 && firmwareFile?.DestinationFile != null &&
                 metadataFile?.Size > 0 && metadataFile?.DestinationFile != null)
            {
                return;
            }

            await reporter.Track(FirmwareActionNeededReport, new Dictionary<string, object>
            {
                ["machinePartNumber"] = Version?.SoftwareNumber,
                ["versionMajor"] = Version?.Major,
                ["versionMinor"] = Version?.Minor,
                ["machineType"] = "ble",
                ["expecteAwsUrls"] = $"[{string.Join(", ", urls)}]",
                ["actualAwsUrls"] = $"[{string.Join(", ", files.Files.Select(x => x.Name))}]",
                ["problem"] = "Downloaded does not contain a either a '.hex' or '.dat' file"
            });

            var msg = $"Expected these files [{string.Join(", ", urls)}] Got these files [{string.Join(", ", files.Files.Select(x => x.Name))}]";
            Log.Error("Updating", msg);
            throw new Exception(msg);
        }

        /// <summary>
        /// Runs the raw .hex bytes through NRF51BinConverter.HexToBin and treats a null result as
        /// failure by throwing, which TryToParseFiles catches and reports.
        /// </summary>
        protected async Task<byte[]> TryToGetBinFromFile(IFile file)
        {
            byte[] incompleteBin = NRF51BinConverter.HexToBin(await GetBytesFromFile(file));

            if (incompleteBin == null)
            {
                throw new ArgumentNullException(null, $"unable to convert HexToBin from file {file.Name}");
            }

            return incompleteBin;
        }

        /// <summary>
        /// The firmware is parsed before the metadata, so the metadata is not read when the .hex
        /// fails. On any failure it tracks a FirmwareActionNeeded event with the exception text,
        /// logs, and rethrows with throw; so the original stack trace reaches Create.
        /// </summary>
        protected async Task TryToParseFiles(IFile firmwareFile, IFile metadataFile)
        {
            try
            {
                _firmware = await TryToGetBinFromFile(firmwareFile);
                _metadata = await GetBytesFromFile(metadataFile);
            }
            catch (Exception e)
            {
                await reporter.Track(FirmwareActionNeededReport, new Dictionary<string, object>
                {
                    ["machinePartNumber"] = Version?.SoftwareNumber,
                    ["versionMajor"] = Version?.Major,
                    ["versionMinor"] = Version?.Minor,
                    ["machineType"] = "ble",
                    ["problem"] = $"trying to parse the .hex and .dat files threw an error {e}",
                    ["notes"] = "We need to update the files on the admin site to fix this"
                });

                Log.Error("Updating", "Could not save fimrware Error", e);
                throw;
            }
        }
    }
}
