/*
 * Declares a factory for three kinds of retail demo mode downloaders: a main one that reports
 * progress as an observable for a single-node repository, one that reads the assets list from a
 * URI, and per-asset file downloaders. The main and per-asset downloaders take a cancellation
 * token, but the list downloader does not.
 */
using System;
using System.Threading;
using Wolf.Core.Util.Downloader;

namespace Wolf.Core.DemoMode.RetailDemoMode2.Repository.Download
{
    public interface IRetailDemoMode2DownloaderFactory
    {
        IDownloader<IObservable<DownloadProgress>> GetMainDownloader(IRetailDemoMode2SingleNodeRepository repository, CancellationToken cancellationToken);
        IDownloader<AllAssetsList> GetAssetsListDownloader(Uri uri);
        IRetailDemoMode2FileDownloader GetAssetDownloader(Uri sourceUri, string destinationFilePath, CancellationToken cancellationToken);
    }

    /// <summary>
    /// Combines a file downloader with observable progress and keeps the source URI and destination
    /// path it was built with.
    /// </summary>
    public interface IRetailDemoMode2FileDownloader : IFileDownloader, IDownloader<IObservable<DownloadProgress>>
    {
        Uri SourceUri { get; }
        string DestinationFilePath { get; }
    }
}
