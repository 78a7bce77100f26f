/*
 * Returns a local file path for a video id. It reuses a file already named by that id in a
 * ".wolfVideos" folder under baseDir, or otherwise downloads the highest-quality source from
 * Brightcove and renames it to the id. Progress from each downloader is forwarded into one shared
 * subject, and only the latest downloader stays subscribed to it. Any failure is logged and gives
 * null.
 */
using System;
using System.IO;
using System.Linq;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using fenreVio.Api.Brightcove;
using fenreVio.Collections;
using fenreVio.Logger;
using PCLStorage;
using Shire.Core.Util;

namespace Wolf.Core.Services
{
    public class VideoDownloadCache : IVideoDownloadCache, IDisposable
    {
        private const string SaveFolderName = ".wolfVideos";
        private readonly IBrightcoveApiService brightcoveApi;
        private readonly IFileDownloaderFactory fileDownloaderFactory;
        private readonly string baseDir;
        /// <summary>
        /// Subscription to the current downloader's progress; it is replaced on each download.
        /// </summary>
        private IDisposable whenProgressChanged;

        /// <summary>
        /// This subject outlives each downloader, so subscribers get one continuous stream across
        /// downloads; Dispose does not complete it.
        /// </summary>
        private readonly Subject<IDownloadUpdate> _whenProgressChanged = new Subject<IDownloadUpdate>();
        public IObservable<IDownloadUpdate> WhenDownloadProgressChanged => _whenProgressChanged;

        /// <summary>
        /// Opened on the first request and reused after that.
        /// </summary>
        private IFolder saveFolder;

        public VideoDownloadCache(IBrightcoveApiService brightcoveApi, IFileDownloaderFactory fileDownloaderFactory, string baseDir)
        {
            this.brightcoveApi = brightcoveApi;
            this.fileDownloaderFactory = fileDownloaderFactory;
            this.baseDir = baseDir;
        }

        /// <summary>
        /// Returns null when there are no usable sources, when the download does not save exactly
        /// one file, or when any exception is thrown; the exception is logged with the video id.
        /// </summary>
        public async Task<string> DownloadOrRetrieveCachedVideoPath(string videoId)
        {
            try
            {
                //Create or get save folder
                if (saveFolder == null)
                {
                    // OpenIfExists reuses an existing folder instead of failing or creating a
                    // second one.
                    saveFolder = await FileSystem.Current.LocalStorage.CreateFolderAsync(Path.Combine(baseDir, SaveFolderName), CreationCollisionOption.OpenIfExists);
                }

                // Only a file named by the video id counts as cached; a download is given that
                // name once complete, so a partly written file or another id never matches.
                if (!await HasCachedVideo(videoId))
                {
                    if (!await DownloadVideo(videoId))
                    {
                        return null;
                    }
                }

                // Lists the folder again to get the path of the matching file.
                return await LoadCachedVideoPath(videoId);
            }
            catch (Exception ex)
            {
                Log.Error("Video", $"{nameof(VideoDownloadCache)} - {nameof(DownloadOrRetrieveCachedVideoPath)}: (videoId {videoId}) {ex.Message} {ex.StackTrace}");
                return null;
            }
        }

        private async Task<bool> HasCachedVideo(string videoId)
        {
            var folderContents = await saveFolder.GetFilesAsync();
            if (folderContents.IsNullOrEmpty())
            {
                return false;
            }

            // Matching ignores the extension, so "abc123.mp4" counts as cached for id "abc123".
            return folderContents.Any(x => Path.GetFileNameWithoutExtension(x.Name) == videoId);
        }

        private async Task<string> LoadCachedVideoPath(string videoId)
        {
            var folderContents = await saveFolder.GetFilesAsync();
            // When several files share the id with different extensions, the first one listed
            // wins.
            return folderContents?.FirstOrDefault(x => Path.GetFileNameWithoutExtension(x.Name) == videoId)?.Path;
        }

        private async Task<bool> DownloadVideo(string videoId)
        {
            var sources = await VideoSource.FetchSourcesForVideo(brightcoveApi, videoId);
            if (sources.IsNullOrEmpty())
            {
                return false;
            }

            // The list is ordered lowest to highest quality, so its last entry is the
            // highest-quality source.
            var lowestToHighestQualitySources = VideoSource.GetLowestToHighestQualitySources(sources);
            var highestQualitySource = lowestToHighestQualitySources?.Last();
            var urlStr = highestQualitySource?.Src;

            if (urlStr == null)
            {
                return false;
            }

            var fileDownloader = fileDownloaderFactory.CreateFileDownloader(saveFolder);

            // unsubscribe from previous downloader(if any) progress indicator
            whenProgressChanged?.Dispose();

            // Forwards every progress update from this downloader into the shared subject.
            whenProgressChanged = fileDownloader.WhenProgress.Subscribe(x => _whenProgressChanged.OnNext(x));

            var downloadResult = await fileDownloader.DownloadFiles(urlStr.ItemAsList());

            // A single URL is requested, so success means exactly one file was saved; only then is
            // it named by the video id, which is what marks it as cached.
            if (downloadResult.FilesDownloaded != 1)
            {
                return false;
            }

            var downloadedFile = downloadResult.Files[0].DestinationFile;
            // Keeps the downloaded extension and replaces any existing file with that name, so
            // "clip.mp4" becomes "abc123.mp4".
            await downloadedFile.RenameAsync(videoId + Path.GetExtension(downloadedFile.Name), NameCollisionOption.ReplaceExisting);
            return true;
        }
                        
        public void Dispose()
        {
            // Ends only the current downloader subscription; the shared subject stays open.
            whenProgressChanged?.Dispose();
            whenProgressChanged = null;
        }
    }
}
