/*
 * Holds the state shared by BLE and USB firmware. That state is the version, the services used to
 * report, download and save, and the firmware and metadata bytes that subclasses fill in.
 * DownloadFiles creates a downloader for the save service's folder and fetches the given URLs into
 * it.
 */
using System.Threading.Tasks;
using fenreVio.Analytics;
using PCLStorage;
using Shire.Core.Util;

namespace Shire.Core.Services.Update.Firmware
{
    public abstract class FirmwareBase : IFirmware
    {
        /// <summary>
        /// Event name that subclasses use when tracking download or parse problems that need
        /// action.
        /// </summary>
        public const string FirmwareActionNeededReport = "FirmwareActionNeeded";

        protected readonly fenreVio.Analytics.IAnalytics reporter;
        protected readonly IFileDownloaderFactory downloaderFactory;
        protected readonly ISaveUpdateFilesService saveService;
        /// <summary>
        /// Set by subclass factory methods after reading the files and exposed read-only through
        /// Firmware and Metadata.
        /// </summary>
        protected byte[] _firmware;
        protected byte[] _metadata;

        public IVersion Version { get; protected set; }

        public byte[] Firmware { get { return _firmware; } }
        public byte[] Metadata { get { return _metadata; } }
        /// <summary>
        /// Each path is null when its file was never set.
        /// </summary>
        public string HexPath { get { return FirmwareFile?.Path; } }
        public string DatPath { get { return MetadataFile?.Path; } }

        public IFile FirmwareFile { get; protected set; }
        public IFile MetadataFile { get; protected set; }

        protected FirmwareBase(IVersion version, IAnalytics reporter, IFileDownloaderFactory downloaderFactory, ISaveUpdateFilesService saveService)
        {
            Version = version;
            this.reporter = reporter;
            this.downloaderFactory = downloaderFactory;
            this.saveService = saveService;
        }

        protected async Task<IDownloadUpdate> DownloadFiles(System.Collections.Generic.List<string> files)
        {
            // A new downloader is created on every call, always pointed at the save service's
            // folder.
            return await downloaderFactory.CreateFileDownloader(saveService.SaveFolder).DownloadFiles(files);
        }
    }
}
