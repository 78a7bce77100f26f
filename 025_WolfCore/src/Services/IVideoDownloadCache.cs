/*
 * Declares a disposable cache that asynchronously maps a video id to a path and publishes download
 * updates.
 */
namespace Wolf.Core.Services
{
    using Shire.Core.Util;
    using System;
    using System.Threading.Tasks;

    public interface IVideoDownloadCache : IDisposable
    {
        Task<string> DownloadOrRetrieveCachedVideoPath(string videoId);

        IObservable<IDownloadUpdate> WhenDownloadProgressChanged { get; }
    }
}
