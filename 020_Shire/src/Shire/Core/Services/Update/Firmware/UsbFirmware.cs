/*
 * Builds firmware for the USB path from a single .cyacd file with no metadata. The creator uses
 * the base URL itself as the only download URL, looks up a fixed saved file name, and reports no
 * metadata file. UsbFirmware.Create either downloads the file, checks it and reads its bytes, or
 * reads a file already saved. Unlike the BLE path, the bytes are kept exactly as read, with no
 * conversion. Any failure, including an empty file, is logged and gives null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using fenreVio.Logger;
using Shire.Core.Util;
using PCLStorage;
using fenreVio.Analytics;

namespace Shire.Core.Services.Update.Firmware
{
    public class UsbFirmwareCreator : IFirmwareCreator
    {
        public List<string> GetUrls(ISaveUpdateFilesService saveService, string baseUrl)
        {
            // No file name is appended here; a downloaded entry must still have a name containing
            // .cyacd to pass TryToEnsureFileExists.
            return new List<string> { baseUrl };
        }

        public Task<IFirmware> Create(List<string> urls, IVersion version, IAnalytics reporter, IFileDownloaderFactory downloadFactory, ISaveUpdateFilesService saveService)
        {
            return UsbFirmware.Create(urls, version, reporter, downloadFactory, saveService);
        }

        public Task<IFirmware> Create(IFile firmware, IFile metadata, IVersion version, IAnalytics reporter, IFileDownloaderFactory downloaderFactory, ISaveUpdateFilesService saveService)
        {
            // The metadata argument is dropped, since USB firmware reads only one file.
            return UsbFirmware.Create(firmware, version, reporter, downloaderFactory, saveService);
        }

        /// <summary>
        /// Completes with null, so RestoreFromDisk hands a null metadata file to the overload
        /// above, which never reads it.
        /// </summary>
        public async Task<IFile> GetMetadataFile(ISaveUpdateFilesService saveService)
        {
            return null;
        }

        public Task<IFile> GetFirmwareFile(ISaveUpdateFilesService saveService)
        {
            return saveService.GetFileFromFolder("usbFirmwareFile.cyacd");
        }
    }

    public class UsbFirmware : FirmwareBase
    {
        UsbFirmware(IVersion version, IAnalytics reporter, IFileDownloaderFactory downloader, ISaveUpdateFilesService saveService)
            : base(version, reporter, downloader, saveService)
        {
            // Metadata starts as an empty array, so Metadata returns an empty array for USB
            // firmware rather than null.
            _metadata = new byte[0];
        }

        public static async Task<IFirmware> Create(List<string> urls, IVersion version, IAnalytics reporter, IFileDownloaderFactory downloadFactory, ISaveUpdateFilesService saveService)
        {
            try
            {
                var firmware = new UsbFirmware(version, reporter, downloadFactory, saveService);
                var files = await firmware.DownloadFiles(urls);

                // Throws when no .cyacd entry with data was downloaded, which keeps the Find below
                // from returning null.
                await firmware.TryToEnsureFileExists(urls, files);

                var firmwareFile = files.Files.Find(x => x.Name.Contains(".cyacd")).DestinationFile;
                firmware._firmware = await firmware.GetBytesFromFile(firmwareFile);

                // An empty file is rejected here; the exception is caught below, so the caller
                // sees only null.
                if (firmware.Firmware.Length < 1)
                {
                    throw new ArgumentNullException($"The firmware is invalid {string.Join(", ", firmware.Firmware)}");
                }

                return firmware;
            }
            catch (Exception e)
            {
                Log.Error("Updating", "Problem creating firmware from Url", e);
                return null;
            }

        }

        /// <summary>
        /// Reads a file already saved; a null file or a failure to open it throws inside
        /// GetBytesFromFile and ends in the same null result.
        /// </summary>
        public static async Task<IFirmware> Create(IFile file, IVersion version, IAnalytics reporter, IFileDownloaderFactory downloadFactory, ISaveUpdateFilesService saveService)
        {
            try
            {
                var firmware = new UsbFirmware(version, reporter, downloadFactory, saveService);
                firmware._firmware = await firmware.GetBytesFromFile(file);

                if (firmware.Firmware.Length < 1)
                {
                    throw new ArgumentNullException($"The firmware is invalid {string.Join(", ", firmware.Firmware)}");
                }

                return firmware;
            }
            catch (Exception e)
            {
                Log.Error("Updating", "Could not save firmware Error", e);
                return null;
            }
        }

        /// <summary>
        /// Same byte-by-byte read as in BleFirmware: the loop runs until ReadByte returns -1, and
        /// an empty file gives an empty array.
        /// </summary>
        private async Task<byte[]> GetBytesFromFile(IFile file)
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
        /// Passes when a .cyacd entry exists with a Size of at least 1 and a destination file.
        /// Otherwise it tracks to analytics with machineType "usb", logs and throws.
        /// </summary>
        private async Task TryToEnsureFileExists(List<string> urls, IDownloadUpdate files)
        {
            var firmwareFile = files.Files.Find(x => x.Name.Contains(".cyacd"));

            if (firmwareFile?.Size >= 1 && firmwareFile?.DestinationFile != null)
            {
                return;
            }

            await reporter.Track(FirmwareActionNeededReport, new Dictionary<string, object>
            {
                ["machinePartNumber"] = Version?.SoftwareNumber,
                ["versionMajor"] = Version?.Major,
                ["versionMinor"] = Version?.Minor,
                ["machineType"] = "usb",
                ["expecteAwsUrls"] = $"[{string.Join(", ", urls)}]",
                ["actualAwsUrls"] = $"[{string.Join(", ", files.Files.Select(x => x.Name))}]",
                ["problem"] = "Downloaded does not contain a either a '.hex' or '.dat' file"
            });

            var msg = $"Expected these files [{string.Join(", ", urls)}] Got these files [{string.Join(", ", files.Files.Select(x => x.Name))}]";
            Log.Error("Updating", msg);
            throw new Exception(msg);
        }
    }
}
