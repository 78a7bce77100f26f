/*
 * Generic download contract; the file variant returns a progress observable and also reports the
 * download size.
 */
using System;
using System.Threading.Tasks;

namespace Wolf.Core.Util.Downloader {

    public interface IDownloader<TResult> {
        Task<TResult> DownloadAsync();
    }

    public interface IFileDownloader : IDownloader<IObservable<DownloadProgress>> {
        Task<long> GetDownloadSizeAsync();
    }
}
