/*
 * Downloads a list of URLs, returning a progress update and also publishing updates as a stream.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Shire.Core.Util
{
    public interface IFileDownloader
    {
        System.IObservable<IDownloadUpdate> WhenProgress { get; }
        Task<IDownloadUpdate> DownloadFiles(List<string> urls);
    }
}
