/*
 * Keeps a per-workout player log file and uploads it to S3 together with the newest daily app log,
 * but only when total buffering time reaches a feature-flag threshold. Initialize sets the file
 * name, StartWorkout reads the enable flag, WriteToLog appends timestamped lines, UploadLogs
 * checks for the file and the threshold before uploading, and CleanUp deletes the file. The
 * enabled field gates writing and uploading, but not cleanup.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Shire.Core.Services;
using ILog = fenreVio.Logger.Log;
using fenreVio.Logger.Files;
using fenreVio.Files;

namespace Wolf.Core.Hollywood.Analytics
{
    public class MediaAnalyticsService : IMediaAnalyticsService
    {
        private const string NoParams = "(no params)";
        private const string WolfLogTag = "VideoAnalytics";
        /// <summary>
        /// Matches file names containing four, two and two digits joined by hyphens and followed by
        /// "_logs".
        /// </summary>
        private const string WolfRegEx = @"[0-9]{4}-[0-9]{2}-[0-9]{2}_logs";
        private const string TimeStampFmt = "MM/dd/yyyy HH:mm:ss.fff";

        /// <summary>
        /// This field is false until StartWorkout reads the feature flag. It is public, so other
        /// code can also change it.
        /// </summary>
        public bool enabled;

        private readonly IFeatureFlagManager featureFlagManager;
        private readonly ILogFileService logFileService;
        private readonly IFileService fileService;

        /// <summary>
        /// This stays null until Initialize runs. UploadLogs and CleanUp call Equals on it, so
        /// calling either before Initialize throws a NullReferenceException as soon as the
        /// directory holds any file.
        /// </summary>
        private string playerLogFileName;

        public MediaAnalyticsService(IFeatureFlagManager featureFlagManager, ILogFileService logFileService, IFileService fileService)
        {
            this.featureFlagManager = featureFlagManager;
            this.logFileService = logFileService;
            this.fileService = fileService;
        }

        public void Initialize(string logFileName)
        {
            playerLogFileName = logFileName;
        }

        public void StartWorkout()
        {
            WriteToLog(nameof(StartWorkout), NoParams);
            // The flag defaults to false, so logging and uploading stay off when the flag is
            // unknown. The StartWorkout line above is written before this check and only lands if
            // a previous workout left logging enabled.
            enabled = featureFlagManager.IsFeatureEnabled(FeatureFlags.VideoBufferAnalytics, false);
            ILog.Trace(WolfLogTag, $"Video analytics log, enabled: {enabled}", null);
        }

        public void WriteToLog(string methodName, string text = NoParams)
        {
            if (!enabled)
            {
                return;
            }
            
            // Each call appends one line of the form "[timestamp] Method -- text", using local
            // time to millisecond precision.
            logFileService?.WriteTextToFile(playerLogFileName, $"[{System.DateTime.Now.ToString(TimeStampFmt)}] {methodName} -- {text}");
        }

        public async Task<List<LogFileUploadResult>> UploadLogs(double totalTimeSpendBufferingSec)
        {
            if (!enabled)
            {
                return null;
            }

            // fileService is null-checked but logFileService is not, so a null logFileService
            // throws here.
            var videoLog = fileService?.GetFiles(logFileService.Config.LogDirPath, false);
            var playerLog = videoLog?.FirstOrDefault(f => playerLogFileName.Equals(f.Name));

            if (playerLog == null)
            {
                ILog.Warn("Video", $"Video analytics log enabled, but no file found at {logFileService.Config.LogDirPath}. Not submitting.", null);
                return null;
            }
            // The file check comes before the threshold check, so a missing file is logged as a
            // warning even when the threshold would also have blocked the upload.
            if (!ThresholdReached(totalTimeSpendBufferingSec))
            {
                ILog.Trace("Video", "Video analytics log enabled, but threshold is not set (-1) or bufferingTime < threshold. Not submitting.", null);
                return null;
            }

            // The newest file matching the daily-log pattern is chosen by CreationTime. If none
            // matches, wolfLog is null and still goes into the list passed to PrepareFilesForS3.
            var wolfLog = videoLog?.Where(w => Regex.Match(w.Name, WolfRegEx).Success)
                .OrderByDescending(w => w.CreationTime)
                .FirstOrDefault();
            var files = logFileService.PrepareFilesForS3(new List<IFileInfo> { wolfLog, playerLog }, "logs/", true);
            if (files == null)
            {
                return null;
            }

            // Returns whatever UploadLogsToS3 reports. Every earlier exit returns null instead of
            // an empty list.
            var results = await logFileService.UploadLogsToS3(files, false).ConfigureAwait(false);

            return results;
        }
        protected bool ThresholdReached(double totalTimeSpendBufferingSec)
        {
            var threshold = featureFlagManager.GetInt(FeatureFlags.VideoBufferThresholdSec, -1);
            ILog.Trace("Video", $"Buffering threshold: {threshold}, Buffering time: {totalTimeSpendBufferingSec}", null);
            // With the flag at 30, 29.9 s of buffering gives false and 30 s gives true. At the
            // default of -1 it is always false, and at 0 every workout qualifies.
            return threshold > -1 && totalTimeSpendBufferingSec >= threshold;
        }

        public async Task CleanUp()
        {
            var videoLog = fileService?.GetFiles(logFileService.Config.LogDirPath, false);
            var playerLog = videoLog?.FirstOrDefault(f => playerLogFileName.Equals(f.Name));

            if (playerLog == null)
            {
                return;
            }

            // Delete failures are swallowed, so CleanUp completes even if the file is locked or
            // already gone.
            try
            {
                await playerLog.DeleteAsync().ConfigureAwait(false);
            }
            catch (System.Exception)
            {
            }
        }
    }
}
