/*
 * Downloads a list of URLs one at a time over a single shared HttpClient into a PCLStorage folder.
 * Each response is streamed into a file named after the URL's last path segment. One
 * DownloadUpdate gathers the counts and byte totals for all files; it is pushed through
 * WhenProgress after every chunk and every finished file, then returned. A failing file is logged
 * and skipped, and the remaining files are still downloaded.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using fenreVio.Logger;
using PCLStorage;
using Shire.Core.Util;

namespace Wolf.Core.Hollywood
{
    /// <summary>
    /// Makes the downloaders that fetch files (videos, firmware) over HTTP into a folder.
    /// </summary>
    public class FileDownloaderFactory : IFileDownloaderFactory
    {
        /// <summary>
        /// One static client is shared by every downloader the factory makes.
        /// </summary>
        private static readonly HttpClient httpClient = new HttpClient();

        public IFileDownloader CreateFileDownloader(IFolder targetDir)
        {
            return new FileDownloader(httpClient, targetDir);
        }
    }

    /// <summary>
    /// Downloads the files one after the other into its folder (named by the last segment of their
    /// address, replacing a file of that name), reporting the bytes received so far. A file that fails
    /// is logged and left out of FilesDownloaded.
    /// </summary>
    public class FileDownloader : IFileDownloader
    {
        /// <summary>
        /// 81920 bytes, the same size as Stream.CopyTo's default buffer.
        /// </summary>
        private const int BufferSize = 81920;

        private readonly HttpClient httpClient;
        private readonly IFolder targetDir;
        private readonly Subject<IDownloadUpdate> whenProgress = new Subject<IDownloadUpdate>();

        public IObservable<IDownloadUpdate> WhenProgress => whenProgress;

        public FileDownloader(HttpClient httpClient, IFolder targetDir)
        {
            this.httpClient = httpClient;
            this.targetDir = targetDir;
        }

        public async Task<IDownloadUpdate> DownloadFiles(List<string> urls)
        {
            var update = new DownloadUpdate();
            // A null list yields an empty update. Every URL is parsed before any download starts,
            // so a malformed one throws out of the method before anything is fetched.
            foreach (var url in urls ?? new List<string>())
            {
                var uri = new Uri(url);
                // The name is the unescaped last segment: a URL ending in clips/intro%20v2.mp4
                // gives 'intro v2.mp4'.
                update.Files.Add(new FileToDownload { Url = url, Uri = uri, Name = Uri.UnescapeDataString(uri.Segments.Last()) });
            }

            foreach (var file in update.Files)
            {
                try
                {
                    // ResponseHeadersRead lets the body be read chunk by chunk instead of being
                    // buffered whole first.
                    using (var response = await httpClient.GetAsync(file.Uri, HttpCompletionOption.ResponseHeadersRead).ConfigureAwait(false))
                    {
                        response.EnsureSuccessStatusCode();
                        file.Size = response.Content.Headers.ContentLength;
                        // The total grows as each file's headers arrive, and files not yet
                        // requested count as 0. So the percent can drop: a finished 100-byte file
                        // shows 100%, then a 300-byte second file's header makes it 100 of 400, or
                        // 25%.
                        update.TotalFilesSize = update.Files.Sum(x => x.Size ?? 0);
                        file.DestinationFile = await targetDir.CreateFileAsync(file.Name, CreationCollisionOption.ReplaceExisting).ConfigureAwait(false);
                        using (var source = await response.Content.ReadAsStreamAsync().ConfigureAwait(false))
                        using (var destination = await file.DestinationFile.OpenAsync(PCLStorage.FileAccess.ReadAndWrite).ConfigureAwait(false))
                        {
                            var buffer = new byte[BufferSize];
                            int read;
                            while ((read = await source.ReadAsync(buffer, 0, buffer.Length).ConfigureAwait(false)) > 0)
                            {
                                await destination.WriteAsync(buffer, 0, read).ConfigureAwait(false);
                                file.Progress += read;
                                update.TotalFilesProgress += read;
                                // An unknown length shows as '?', as in 'intro.mp4: 8192/?'.
                                update.DisplayString = $"{file.Name}: {file.Progress}/{file.Size?.ToString() ?? "?"}";
                                whenProgress.OnNext(update);
                            }
                        }
                    }
                    // Counted only when the whole body was written without an exception.
                    update.FilesDownloaded++;
                    whenProgress.OnNext(update);
                }
                catch (Exception e)
                {
                    Log.Error("Download", $"Could not download {file.Url}", e);
                }
            }
            return update;
        }
    }

    public class DownloadUpdate : IDownloadUpdate
    {
        /// <summary>
        /// Integer percent of the known bytes, 0 while no size is known: 150 of 600 bytes gives 25.
        /// </summary>
        public int TotalPercentComplete => TotalFilesSize > 0 ? (int)(TotalFilesProgress * 100 / TotalFilesSize) : 0;
        public int FilesDownloaded { get; set; }
        public long TotalFilesSize { get; set; }
        public long TotalFilesProgress { get; set; }
        public string DisplayString { get; set; }
        public List<IFileToDownload> Files { get; } = new List<IFileToDownload>();
    }

    public class FileToDownload : IFileToDownload
    {
        public string Name { get; set; }
        public string Url { get; set; }
        public Uri Uri { get; set; }
        public long? Size { get; set; }
        public long Progress { get; set; }
        public IFile DestinationFile { get; set; }
    }
}
