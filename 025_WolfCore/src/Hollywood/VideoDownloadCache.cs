/*
 * Downloads a workout's on-demand video into a local folder once, then serves the local file path
 * on later requests. DownloadOrRetrieveCachedVodVideoPath opens the folder under baseDir on first
 * use. It then looks for a file whose name without extension equals the id. If none exists, it
 * downloads the highest-bitrate fixed source and renames the result to the id plus its original
 * extension, so the same lookup finds it. Progress from the current downloader is forwarded into
 * one subject exposed as WhenDownloadProgressChanged. The private helpers all read saveFolder, so
 * the public method must set it before they run.
 */
using Shire.Core.Hollywood;
using Shire.Core.Util;
using System.Reactive.Subjects;
using fenreVio.Api;
using fenreVio.Files;
using System;
using System.Threading.Tasks;
using fenreVio.Collections;
using System.Linq;
using System.IO;
using System.Collections.Generic;
using fenreVio.Api.DataObjects;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using fenreVio.Logger;
using PCLStorage;

namespace Wolf.Core.Hollywood
{
    public class VideoDownloadCache : IVideoDownloadCache, IDisposable
    {
        #region Properties
        const string SaveFolderName = ".wolfVideos";
        /// <summary>
        /// The subject itself is never replaced, so subscribers keep receiving updates across
        /// successive downloads.
        /// </summary>
        private readonly Subject<IDownloadUpdate> _whenProgressChanged = new Subject<IDownloadUpdate>();
        private readonly IFileDownloaderFactory fileDownloaderFactory;
        private readonly IFenrevioApiService fenreVioApi;
        /// <summary>
        /// Forwards the current downloader's progress into the subject; it is replaced on each
        /// download and released by Dispose.
        /// </summary>
        private IDisposable whenProgressChanged;
        public IObservable<IDownloadUpdate> WhenDownloadProgressChanged => _whenProgressChanged;
        public IFileSystem FileSys { get; }

        /// <summary>
        /// The folder for saving all the video files
        /// </summary>
        IFolder saveFolder;
        private readonly string baseDir;
        #endregion

        public VideoDownloadCache(IFileDownloaderFactory fileDownloaderFactory,
            IFenrevioApiService fenreVioApi,
            string baseDir,
            IFileSystem fileSystem = null)
        {
            this.fileDownloaderFactory = fileDownloaderFactory;
            this.baseDir = baseDir;
            this.fenreVioApi = fenreVioApi;

            // Without an injected file system, PCLStorage's current platform file system is used.
            FileSys = fileSystem ?? FileSystem.Current;
        }

        public async Task<string> DownloadOrRetrieveCachedVodVideoPath(string workoutId)
        {
            try
            {
                if (saveFolder == null)
                {
                    // OpenIfExists keeps an existing cache folder and its files, and the folder is
                    // reused on later calls.
                    saveFolder = await FileSys.LocalStorage.CreateFolderAsync(
                        Path.Combine(baseDir, SaveFolderName),
                        CreationCollisionOption.OpenIfExists);
                }

                var videoAlreadyCached = await HasCachedVideo(workoutId);
                if (!videoAlreadyCached)
                {
                    var didDownload = await DownloadVodVideo(workoutId);
                    // False covers three cases: no fixed sources, a download that did not yield
                    // exactly one file, and a failed rename.
                    if (!didDownload)
                        return null;
                }

                // The folder is re-read rather than the download's path returned, so cached and
                // fresh files go through the same name match.
                return await LoadCachedVideoPath(workoutId);
            }
            catch (Exception e)
            {
                // Any exception, whether from storage, the API or the download, is logged here and
                // the caller receives null.
                Log.Error("Video", $"VideoDownloadCache - DownloadOrRetrieveCachedVodVideoPath: (workoutId {workoutId}) {e.Message} {e.StackTrace}");
            }

            return null;
        }

        private async Task<bool> HasCachedVideo(string videoId)
        {
            var fileList = await saveFolder.GetFilesAsync();
            if (fileList.IsNullOrEmpty())
                return false;

            // Matching is by file name without extension, which must equal the id exactly.
            return fileList.Any(x => Path.GetFileNameWithoutExtension(x.Name) == videoId);
        }
        private async Task<string> LoadCachedVideoPath(string videoId)
        {
            var fileList = await saveFolder.GetFilesAsync();
            // Returns null when nothing matches; if several extensions share the id, the first
            // file listed wins.
            return fileList?.FirstOrDefault(x => Path.GetFileNameWithoutExtension(x.Name) == videoId)?.Path;
        }

        private async Task<bool> DownloadVodVideo(string workoutId)
        {
            var workoutVideo = await WorkoutVideo.GetWorkoutVideo(fenreVioApi, workoutId, Workout.WorkoutContext.Vod);

            var sources = workoutVideo.Sources.FixedSources;
            if (sources.IsNullOrEmpty())
                return false;

            // `First` is guaranteed to have a value because of how the workoutVideo provides options (based off of file options that HAVE to exist)
            // `SourceUrl` will not be null for the same reason
            string bestFileOptionSource = sources.OrderByDescending(x => x.Bitrate).Take(1)?.First()?.SourceUrl;

            if (bestFileOptionSource == null)
                return false;

            var fileDownloader = fileDownloaderFactory.CreateFileDownloader(saveFolder);
            // The previous forwarding subscription is dropped first, so only one downloader feeds
            // the subject at a time.
            whenProgressChanged?.Dispose();
            whenProgressChanged = fileDownloader.WhenProgress.Subscribe(x =>
            {
                _whenProgressChanged.OnNext(x);
            });

            var downloadUpdate = await fileDownloader.DownloadFiles(new List<string> { bestFileOptionSource });

            // Only one URL is requested, so any count other than exactly one is a failure.
            if (downloadUpdate.FilesDownloaded != 1)
                return false;

            try
            {
                var fileToRename = downloadUpdate.Files[0].DestinationFile;
                // The extension is the text after the last dot: "clip.mp4" with id "42" becomes
                // "42.mp4". A name without a dot yields the whole name.
                var fileExtension = fileToRename.Name.Split('.').Last();
                var newVideoName = workoutId + "." + fileExtension;

                // ReplaceExisting overwrites an earlier file with the same target name.
                await fileToRename.RenameAsync(newVideoName, NameCollisionOption.ReplaceExisting);
                return true;
            }
            catch (Exception e)
            {
                Log.Error("Video", $"VideoDownloadCache - DownloadVodVideo - An error occurred renaming downloaded file", e);
                return false;
            }
        }

        public void Dispose()
        {
            // Only the forwarding subscription is released; the subject is not completed.
            whenProgressChanged?.Dispose();
            whenProgressChanged = null;
        }
    }
}
