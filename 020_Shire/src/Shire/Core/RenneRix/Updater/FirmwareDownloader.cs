/*
 * Fetches the firmware catalogue and the files it points to over an injected HttpClient.
 * GetFirmwareList deserializes the versions JSON into VersionFile, CheckForLatestVersion picks the
 * newest entry for a part number, and DownloadAllFiles fills a FirmwareFile's Bin, Metadata and
 * Bootloader. FirmwareFile then derives the type byte and the 12-byte size block from those
 * downloads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Shire.Core.RenneRix.Updater
{
    public class FirmwareDownloader
    {
        public const string Application = "application";
        public const string VersionsJsonEndpoint = "http://firmware-host.example/wearable/versions.json";
        private readonly HttpClient httpClient;

        public FirmwareDownloader(HttpClient httpClient)
        {
            this.httpClient = httpClient;
        }

        public async Task<VersionFile> GetFirmwareList()
        {
            // Json.NET maps JSON keys onto the public fields of VersionFile and FirmwareFile by
            // name; the list is fetched again on every call.
            return JsonConvert.DeserializeObject<VersionFile>(
                await httpClient.GetStringAsync(VersionsJsonEndpoint));
        }

        public async Task<FirmwareFile> CheckForLatestVersion(string partNumber)
        {
            // Only vueFiles is searched. version and build are compared as integers, so "10" ranks
            // above "9"; a non-numeric value makes int.Parse throw FormatException, and no match
            // makes First throw InvalidOperationException.
            return (await GetFirmwareList()).vueFiles
                .Where(x => x.partNumber == partNumber)
                .OrderByDescending(x => int.Parse(x.version))
                .ThenByDescending(x => int.Parse(x.build))
                .First();
        }

        public async Task<byte[]> DownloadFile(string url)
        {
            // A null or empty url yields null without a request, which is how DownloadAllFiles
            // skips the bootloader for application files.
            if (string.IsNullOrEmpty(url))
            {
                return null;
            }
            return await httpClient.GetByteArrayAsync(url);
        }

        public async Task<FirmwareFile> DownloadAllFiles(FirmwareFile file)
        {
            // The three downloads all start before any is awaited, so they run at the same time;
            // if one fails, WhenAll rethrows and the file's byte arrays are left unchanged.
            var binFile = DownloadFile(file.url);
            var metaFile = DownloadFile(file.metadataUrl);
            var bootloaderFile = DownloadFile(file.IsFileSoftDeviceAndBootloader ? file.bootloaderUrl : null);
            await Task.WhenAll(binFile, metaFile, bootloaderFile);

            file.SetDownloadedFiles(binFile.Result, metaFile.Result, bootloaderFile.Result);
            return file;
        }
    }

    public class FirmwareFile
    {
        public const string SoftdeviceAndBootloader = "softdeviceandbootloader";

        private const byte SoftdeviceAndBootloaderFileType = 0x03;
        private const byte ApplicationFileType = 0x04;

        public string url;
        public string name;
        public string version;
        public string type;
        public string metadataUrl;
        public string bootloaderUrl;
        public string model;
        public string build;
        public string time;
        public string partNumber;
        public bool approved;

        public byte[] Bin;
        public byte[] Metadata;
        public byte[] Bootloader;

        public void SetDownloadedFiles(byte[] bin, byte[] metadata, byte[] bootloader)
        {
            Bin = bin;
            Metadata = metadata;
            Bootloader = bootloader;
        }

        /// <summary>
        /// Compared with ==, so the type string must match exactly, including case.
        /// </summary>
        public bool IsFileSoftDeviceAndBootloader => type == SoftdeviceAndBootloader;

        public byte FileType => IsFileSoftDeviceAndBootloader ? SoftdeviceAndBootloaderFileType : ApplicationFileType;

        /// <summary>
        /// Three 4-byte little-endian slots. A softdevice-and-bootloader file fills slot 0 with
        /// Bin.Length and slot 1 with Bootloader.Length, an application fills only slot 2, and
        /// unused slots stay zero. The arrays it reads must already be downloaded.
        /// </summary>
        public byte[] FileSize
        {
            get
            {
                var data = new byte[12];
                if (IsFileSoftDeviceAndBootloader)
                {
                    // soft device is included in bin file
                    SetIntBackwards(data, 0, 4, Bin.Length);
                    SetIntBackwards(data, 4, 4, Bootloader.Length);
                }
                else
                {
                    SetIntBackwards(data, 8, 4, Bin.Length);
                }
                return data;
            }
        }

        /// <summary>
        /// Writes the low length bytes of value, least significant first: 0x12345678 with length 4
        /// becomes 78 56 34 12.
        /// </summary>
        protected void SetIntBackwards(byte[] data, int index, int length, int value)
        {
            for (var i = 0; i < length; i++)
            {
                var val = (byte)((value >> (i * 8)) % 256);
                data[index + i] = val;
            }
        }
    }

    public class VersionFile
    {
        public List<FirmwareFile> vueFiles;
        public List<FirmwareFile> linkFIles;
        public FirmwareFile vueLatest;
        public FirmwareFile linkLatest;
        public FirmwareFile classicLatest;
        public FirmwareFile axisLatest;
        public FirmwareFile duoLatestRound;
        public FirmwareFile duoLatestSquare;
        public FirmwareFile ridgeLatest;
        public FirmwareFile executiveLatest;
        public FirmwareFile axisPulseOnLatest;
        public FirmwareFile testVueLatest;
        public FirmwareFile testLinkLatest;
        public FirmwareFile testClassicLatest;
        public FirmwareFile testAxisLatest;
        public FirmwareFile testDuoLatestRound;
        public FirmwareFile testDuoLatestSquare;
        public FirmwareFile testRidgeLatest;
        public FirmwareFile testExecutiveLatest;
        public FirmwareFile testAxisPulseOnLatest;
    }
}
