/*
 * Builds downloaders over one file system and repository factory. The main downloader fetches the
 * asset list, picks the node's entry, creates the node folder and saves the list to the main
 * repository. It then returns a cold observable that chains one file downloader per asset. No
 * asset bytes move until that observable is subscribed. Each file download then streams into a
 * ".part" file while reporting progress and is moved into place only once the stream is complete.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using fenreVio.Logger;
using Newtonsoft.Json;
using Wolf.Core.Util.Downloader;

namespace Wolf.Core.DemoMode.RetailDemoMode2.Repository.Download
{
    /// <summary>
    /// Downloads over HTTP: the asset list, one asset into its file (written beside it first, then moved, so a
    /// partial download never stands at its path), and a node's whole set (the list again, then each of the
    /// node's files in turn).
    /// </summary>
    public class RetailDemoMode2DownloaderFactory : IRetailDemoMode2DownloaderFactory
    {
        private const string LogTag = nameof(RetailDemoMode2DownloaderFactory);
        private readonly IFileSystem fileSystem;
        private readonly IRetailDemoMode2RepositoryFactory repositories;

        public RetailDemoMode2DownloaderFactory(IFileSystem fileSystem, IRetailDemoMode2RepositoryFactory repositories)
        {
            this.fileSystem = fileSystem;
            this.repositories = repositories;
        }

        /// <summary>
        /// The main repository is cast to the concrete class for its NodeFolder and AssetsListPath;
        /// a different implementation makes this throw InvalidCastException.
        /// </summary>
        public IDownloader<IObservable<DownloadProgress>> GetMainDownloader(IRetailDemoMode2SingleNodeRepository repository, CancellationToken cancellationToken) =>
            new MainDownloader(this, (RetailDemoMode2Repository)repositories.GetMainRepository(), repository, cancellationToken);

        public IDownloader<AllAssetsList> GetAssetsListDownloader(Uri uri) => new AssetsListDownloader(uri);

        public IRetailDemoMode2FileDownloader GetAssetDownloader(Uri sourceUri, string destinationFilePath, CancellationToken cancellationToken) =>
            new FileDownloader(fileSystem, sourceUri, destinationFilePath, cancellationToken);

        private sealed class AssetsListDownloader : IDownloader<AllAssetsList>
        {
            private readonly Uri uri;

            public AssetsListDownloader(Uri uri) => this.uri = uri;

            /// <summary>
            /// Uses a new HttpClient per call, disposed afterwards; GetStringAsync throws on a
            /// non-success status, and a JSON "null" body gives a null list.
            /// </summary>
            public async Task<AllAssetsList> DownloadAsync()
            {
                using (var client = new HttpClient())
                    return JsonConvert.DeserializeObject<AllAssetsList>(await client.GetStringAsync(uri).ConfigureAwait(false));
            }
        }

        private sealed class MainDownloader : IDownloader<IObservable<DownloadProgress>>
        {
            private readonly RetailDemoMode2DownloaderFactory factory;
            private readonly RetailDemoMode2Repository main;
            private readonly IRetailDemoMode2SingleNodeRepository node;
            private readonly CancellationToken cancellationToken;

            public MainDownloader(RetailDemoMode2DownloaderFactory factory, RetailDemoMode2Repository main, IRetailDemoMode2SingleNodeRepository node, CancellationToken cancellationToken)
            {
                this.factory = factory;
                this.main = main;
                this.node = node;
                this.cancellationToken = cancellationToken;
            }

            public async Task<IObservable<DownloadProgress>> DownloadAsync()
            {
                var list = await factory.GetAssetsListDownloader(RetailDemoMode2Repository.AssetsListUri).DownloadAsync().ConfigureAwait(false);
                // Find falls back to the manufacturer's Default node; a null list or no node
                // throws here, before any folder or file is written.
                var assets = list?.Find(node.Manufacturer, node.ConsoleType)
                             ?? throw new InvalidOperationException($"The demo asset list has no assets for {node.Manufacturer} {node.ConsoleType}.");

                // The folder takes the found node's console type, so a fallback to the Default
                // node stores the files in the Default folder, not in the requested type's folder.
                var folder = main.NodeFolder(node.Manufacturer, assets.ConsoleType);
                factory.fileSystem.CreateDirectory(folder);
                // The list is saved only once a node has been found, and it replaces any list
                // saved before.
                factory.fileSystem.WriteAllText(main.AssetsListPath, JsonConvert.SerializeObject(list));
                Log.Trace(LogTag, $"Downloading {assets.Files.Count()} demo assets for {node.Manufacturer} {node.ConsoleType}.");

                // Each Url resolves against the asset-list URI, so relative entries point beside
                // it. FromAsync yields the task's observable and the inner Concat flattens it into
                // progress. The outer Concat subscribes to each file only after the one before
                // completes, so files download one at a time and an error stops the rest.
                return assets.Files
                    .Select(f => factory.GetAssetDownloader(new Uri(RetailDemoMode2Repository.AssetsListUri, f.Url), Path.Combine(folder, f.FileName), cancellationToken))
                    .Select(d => Observable.FromAsync(d.DownloadAsync).Concat())
                    .Concat();
            }
        }

        private sealed class FileDownloader : IRetailDemoMode2FileDownloader
        {
            private readonly IFileSystem fileSystem;
            private readonly CancellationToken cancellationToken;

            public FileDownloader(IFileSystem fileSystem, Uri sourceUri, string destinationFilePath, CancellationToken cancellationToken)
            {
                this.fileSystem = fileSystem;
                this.cancellationToken = cancellationToken;
                SourceUri = sourceUri;
                DestinationFilePath = destinationFilePath;
            }

            public Uri SourceUri { get; }
            public string DestinationFilePath { get; }

            /// <summary>
            /// ResponseHeadersRead stops after the headers, so the body is never read; a missing
            /// Content-Length gives 0.
            /// </summary>
            public async Task<long> GetDownloadSizeAsync()
            {
                using (var client = new HttpClient())
                using (var response = await client.GetAsync(SourceUri, HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false))
                    return response.EnsureSuccessStatusCode().Content.Headers.ContentLength ?? 0;
            }

            /// <summary>
            /// The work sits inside Observable.Create, so each subscription starts a fresh download
            /// and disposing it cancels the token.
            /// </summary>
            public Task<IObservable<DownloadProgress>> DownloadAsync() =>
                Task.FromResult(Observable.Create<DownloadProgress>(async (observer, token) =>
                {
                    var name = Path.GetFileName(DestinationFilePath);
                    var partPath = DestinationFilePath + ".part";
                    // Linking means either unsubscribing or the factory's token cancels the
                    // request, the reads and the writes.
                    using (var linked = CancellationTokenSource.CreateLinkedTokenSource(token, cancellationToken))
                    using (var client = new HttpClient())
                    using (var response = await client.GetAsync(SourceUri, HttpCompletionOption.ResponseHeadersRead, linked.Token).ConfigureAwait(false))
                    {
                        response.EnsureSuccessStatusCode();
                        // Without a Content-Length, total is 0, so a consumer that computes
                        // received divided by total must allow for zero.
                        var total = response.Content.Headers.ContentLength ?? 0;
                        long received = 0;
                        using (var source = await response.Content.ReadAsStreamAsync().ConfigureAwait(false))
                        using (var target = fileSystem.OpenFile(partPath, FileMode.Create))
                        {
                            var buffer = new byte[81920];
                            int read;
                            // Reports zero first, so a subscriber learns the file's name and size
                            // before any bytes arrive.
                            observer.OnNext(new DownloadProgress(0, total, name));
                            while ((read = await source.ReadAsync(buffer, 0, buffer.Length, linked.Token).ConfigureAwait(false)) > 0)
                            {
                                await target.WriteAsync(buffer, 0, read, linked.Token).ConfigureAwait(false);
                                received += read;
                                observer.OnNext(new DownloadProgress(received, total, name));
                            }
                        }
                    }
                    // Runs after both streams are disposed, so the part file is closed. On failure
                    // or cancellation the exception ends the observable before this line, and the
                    // destination is left as it was.
                    fileSystem.MoveFile(partPath, DestinationFilePath);
                    // Completion is signalled only after the move, so the next file in the chain
                    // starts once this one is at its final path.
                    observer.OnCompleted();
                }));
        }
    }
}
