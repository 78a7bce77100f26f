/*
 * Builds firmware packages either from download URLs or from files already present. Each build
 * takes a version, an analytics reporter, a downloader factory and a save service. GetUrls derives
 * the URL list from a base URL. The two file getters fetch the firmware and metadata files through
 * the save service.
 */
using fenreVio.Analytics;
using PCLStorage;
using Shire.Core.Util;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Shire.Core.Services.Update.Firmware
{
    public interface IFirmwareCreator
    {
        List<string> GetUrls(ISaveUpdateFilesService saveService, string baseUrl);

        Task<IFirmware> Create(List<string> urls, IVersion version, IAnalytics reporter, IFileDownloaderFactory downloadFactory, ISaveUpdateFilesService saveService);

        Task<IFirmware> Create(IFile firmware, IFile metadata, IVersion version, IAnalytics reporter, IFileDownloaderFactory downloaderFactory, ISaveUpdateFilesService saveService);

        Task<IFile> GetMetadataFile(ISaveUpdateFilesService saveService);

        Task<IFile> GetFirmwareFile(ISaveUpdateFilesService saveService);
    }
}
