/*
 * Creates a file downloader for a given PCLStorage target folder.
 */
using PCLStorage;

namespace Shire.Core.Util
{
    public interface IFileDownloaderFactory
    {
        IFileDownloader CreateFileDownloader(IFolder targetDir);
    }
}
