/*
 * Writes timestamped method-call lines to a per-player log file while a feature flag is on, and
 * uploads that file together with the newest app log to S3 when playback went badly. Initialize
 * must set the file name before writes, uploads or cleanup, and StartWorkout reads the flag that
 * gates both writing and uploading. An upload happens only when the player log exists and at least
 * one trigger holds: buffering time reached its flag threshold, a live-workout kickout occurred,
 * or the stutter count reached its threshold. CleanUp deletes the player log whether or not
 * logging was enabled.
 */
using fenreVio.Files;
using fenreVio.Logger;
using fenreVio.Logger.Files;
using Shire.Core.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace Wolf.Core.Hollywood.Services.MediaAnalyticsLog
{
    public class MediaAnalyticsLogService : IMediaAnalyticsLogService
    {
        /// <summary>
        /// Passed as the fallback to GetInt when the stutter-count flag is read.
        /// </summary>
        public const int VideoStutteringThresholdCount = 5;
        private const string NoParams = "(no params)";
        private const string WolfLogTag = "VideoAnalytics";
        /// <summary>
        /// Matches an app log name containing four digits, dash, two digits, dash, two digits, then
        /// "_logs"; the match is unanchored, so it may appear anywhere in the name.
        /// </summary>
        private const string WolfRegEx = "[0-9]{4}-[0-9]{2}-[0-9]{2}_logs";
        /// <summary>
        /// Twenty-four-hour clock with milliseconds, so entries within one second stay ordered.
        /// </summary>
        private const string TimeStampFmt = "MM/dd/yyyy HH:mm:ss.fff";

        /// <summary>
        /// False until StartWorkout reads the feature flag; WriteToLog and UploadLogs both return
        /// early while it is false.
        /// </summary>
        public bool enabled = false;
        private readonly IFeatureFlagManager featureFlagManager;
        private readonly ILogFileService logFileService;
        private readonly IFileService fileService;
        private string playerLogFileName;

        public MediaAnalyticsLogService(IFeatureFlagManager featureFlagManager,
                                        ILogFileService logFileService,
                                        IFileService fileService)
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
            WriteToLog(nameof(StartWorkout));
            enabled = featureFlagManager.IsFeatureEnabled(FeatureFlags.VideoBufferLogging);
            Log.Trace(WolfLogTag, $"Video analytics log, enabled: {enabled}");
        }

        /// <summary>
        /// Each line has the form "[timestamp] methodName -- text", with "(no params)" as the text
        /// when none is given.
        /// </summary>
        public void WriteToLog(string methodName, string text = NoParams)
        {
            if (!enabled)
            {
                return;
            }
            logFileService?.WriteTextToFile(playerLogFileName, "[" + DateTime.Now.ToString(TimeStampFmt) +
                                                               "] " + methodName + " -- " + text);
        }

        /// <summary>
        /// Returns null when logging is off, the player log is missing, no trigger holds, or
        /// preparation yields nothing. With the stutter threshold at 5, a count of 5 submits, while
        /// a count of 4 submits only if buffering reached its threshold or liveWorkoutKickout is
        /// true.
        /// </summary>
        public async Task<List<LogFileUploadResult>> UploadLogs(double totalTimeSpendBufferingSec,
                                                                int videoStutteringCount,
                                                                bool liveWorkoutKickout = false)
        {
            if (!enabled)
            {
                return null;
            }
            var _files = fileService?.GetFiles(logFileService.Config.LogDirPath, recursive: false);
            // Matched by an exact, case-sensitive comparison with the file name given to
            // Initialize.
            var playerLogFile = _files?.FirstOrDefault(f => playerLogFileName.Equals(f.Name));

            if (playerLogFile == null)
            {
                Log.Warn("Video", $"Video analytics log enabled, but no file found at {logFileService.Config.LogDirPath}. Not submitting.");
                return null;
            }
            int threshold = featureFlagManager.GetInt(FeatureFlags.VideoStutteringReportingThresholdCount, VideoStutteringThresholdCount);
            if (!ThresholdReached(totalTimeSpendBufferingSec) && !liveWorkoutKickout && videoStutteringCount < threshold)
            {
                Log.Trace("Video", $"Video analytics log enabled, but threshold is not set (-1) or bufferingTime < threshold. Or video stuttering count is not enough. Not submitting.");
                return null;
            }

            // Among files matching the date pattern, the one with the latest CreationTime is
            // chosen.
            var appFile = _files?.Where(w => Regex.Match(w.Name, WolfRegEx).Success)
                        .OrderByDescending(w => w.CreationTime)
                        .FirstOrDefault();

            var logs2up = new List<IFileInfo> { appFile, playerLogFile };
            // Files are placed under the "logs/" prefix with a date folder added.
            var results2up = logFileService.PrepareFilesForS3(logs2up, "logs/", prefixWithDateFolder: true);
            if (results2up == null)
            {
                return null;
            }

            var awsResults = await logFileService.UploadLogsToS3(results2up).ConfigureAwait(false);
            return awsResults;
        }

        /// <summary>
        /// A flag value of -1, which is also the fallback, disables this trigger. With a threshold
        /// of 30, 30.0 seconds of buffering qualifies and 29.9 does not; a threshold of 0 qualifies
        /// any buffering time of zero or more.
        /// </summary>
        protected bool ThresholdReached(double totalTimeSpendBufferingSec)
        {
            int threshold = featureFlagManager.GetInt(FeatureFlags.VideoBufferThresholdSec, -1);
            Log.Trace("Video", $"Buffering threshold: {threshold}, Buffering time: {totalTimeSpendBufferingSec}");
            return threshold > -1 && totalTimeSpendBufferingSec >= threshold;
        }

        /// <summary>
        /// Any failure while deleting is swallowed, so cleanup never throws from the delete.
        /// </summary>
        public async Task CleanUp()
        {
            var _files = fileService?.GetFiles(logFileService.Config.LogDirPath, recursive: false);
            var playerLogFile = _files?.FirstOrDefault(f => playerLogFileName.Equals(f.Name));
            if (playerLogFile == null)
            {
                return;
            }

            try
            {
                await playerLogFile.DeleteAsync().ConfigureAwait(false);
            }
            catch (Exception) { }
        }
    }
}
