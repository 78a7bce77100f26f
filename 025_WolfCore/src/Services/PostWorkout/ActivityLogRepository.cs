/*
 * Uploads, fetches, builds and deletes workout activity logs through the API service and turns
 * each failure into a result or error code. AttemptToUploadLog is the main path: it checks
 * connectivity, has UploadActivityLog copy the server's fields back onto the log, queues a
 * background Apple Health save, and routes exceptions through HandleJSONException,
 * HandleApiException and SendErrorReport before analytics records the attempt. PopulateActivityLog
 * builds a log either from live running stats through GetActivityFromStats or from the server
 * through GetActivityFromApi. UpdateDiagnosticStats counts workouts that meet the configured
 * minimums, and PostWorkoutLogUploadException carries response content into crash reports.
 */
using System.Linq;
using System;
using System.Threading.Tasks;
using fenreVio.Api;
using fenreVio.Api.DataObjects;
using fenreVio.Api.Support;
using fenreVio.CrashReporter;
using fenreVio.Logger;
using Shire.Core.Analytics;
using Shire.Core.Services;
using Shire.Core.Services.Playback;
using Shire.Core.ShireMvx;
using Shire.Core.Source.ErrorHandling;
using Shire.Core.Util;
using Akavache.Sqlite3.Internal;
using Newtonsoft.Json;
using Plugin.Connectivity.Abstractions;
using Refit;
using Wolf.Core.Analytics;
using Wolf.Core.ConnectedApps.HealthKit.Services;
using Wolf.Core.Services.UploadWorkoutLogs;
using Wolf.Core.Services.UploadWorkoutLogs.InWorkout;
using Wolf.Core.Util;

namespace Wolf.Core.Services.PostWorkout
{
    /// <summary>
    /// Analytics, the blob cache file manager and the Apple Health sync service are optional; every
    /// use of them checks for null first, so the repository also works without them.
    /// </summary>
    public class ActivityLogRepository : IActivityLogRepository
    {
        private static readonly string LogTag = "ActivityLogRepository";

        private readonly IFenrevioApiService fenrevioApi;
        private readonly ILocalSettings localSettings;
        private readonly IConnectivity connectivity;
        private readonly IDeviceInformation deviceInfo;
        private readonly ICrashReporter crashReporter;
        private readonly IStatsToActivityLogTranslator statsToActivityLogTranslator;
        private readonly IWolfAnalytics analytics;
        private readonly IBlobCacheFileManager blobCacheFileManager;
        private readonly ICurrentConsoleService currentConsoleService;
        private readonly IWorkoutSettings workoutSettings;
        private readonly IAppleHealthDataSyncService appleHealthDataSyncService;

        /// <summary>
        /// The last three parameters default to null, which turns off upload analytics, SQLite
        /// cache logging and the Health save.
        /// </summary>
        public ActivityLogRepository(IFenrevioApiService fenrevioApi, ILocalSettings localSettings, IConnectivity connectivity, IDeviceInformation deviceInfo,
                                     ICrashReporter crashReporter, IStatsToActivityLogTranslator statsToActivityLogTranslator,
                                     ICurrentConsoleService currentConsoleService, IWorkoutSettings workoutSettings,
                                     IWolfAnalytics analytics = null, IBlobCacheFileManager blobCacheFileManager = null, IAppleHealthDataSyncService appleHealthDataSyncService = null)
        {
            this.fenrevioApi = fenrevioApi;
            this.localSettings = localSettings;
            this.connectivity = connectivity;
            this.deviceInfo = deviceInfo;
            this.crashReporter = crashReporter;
            this.statsToActivityLogTranslator = statsToActivityLogTranslator;
            this.analytics = analytics;
            this.blobCacheFileManager = blobCacheFileManager;
            this.currentConsoleService = currentConsoleService;
            this.workoutSettings = workoutSettings;
            this.appleHealthDataSyncService = appleHealthDataSyncService;
        }

        public async Task<DetailedUploadResult> AttemptToUploadLog(ActivityLog log, bool isRetry)
        {
            // The result starts as success and is only replaced in a catch block or on the offline
            // branch, so an upload that completes without throwing reports success.
            var uploadResult = (DetailedUploadResult) UploadResult.Success;
            // Stays null on success and on the offline branch; it is passed to analytics as it is.
            Exception exception = null;

            if (connectivity.IsConnected)
            {
                try
                {
                    Log.Trace("Api", "UploadWorkoutLogsService: Attempting to upload ActivityLog...");
                    await UploadActivityLog(log);

                    // Runs only after the upload succeeded, so the Health save sees the Id, End,
                    // Summary and Origin copied from the server. It is not awaited, and its
                    // failures never change the upload result.
                    SaveLogToAppleHealthInBackground(log);
                }
                catch (TaskCanceledException tce)
                {
                    Log.Trace("Api", "UploadWorkoutLogsService: Upload workout timed out.", tce);
                    uploadResult = new DetailedUploadResult(UploadResult.Timeout, ErrorCode.UploadWorkoutTimedOut);
                    exception = tce;
                }
                catch (ConnectivityException ce)
                {
                    Log.Trace("Api", "UploadWorkoutLogsService: Encountered a connectivity problem while uploading an activity log", ce);
                    uploadResult = new DetailedUploadResult(UploadResult.NoNetwork, ErrorCode.UploadWorkoutNetworkProblem);
                    exception = ce;
                }
                catch (JsonSerializationException jse)
                {
                    var jsonException = jse;
                    // Some JSON errors are still counted as success; HandleJSONException decides
                    // by the exception message.
                    uploadResult = await HandleJSONException(jsonException, log);
                    exception = jsonException;
                }
                catch (SQLiteException sqlx)
                {
                    Log.Trace("Api", "UploadWorkoutLogsService: Encountered a SQL problem while uploading an activity log", sqlx);
                    uploadResult = new DetailedUploadResult(UploadResult.SQLiteException, ErrorCode.UploadWorkoutSqlLiteDbException);
                    exception = sqlx;
                    // Cache details are logged only for SQLite failures, and only when a file
                    // manager was supplied.
                    blobCacheFileManager?.LogCacheInformation();
                }
                catch (ApiException axe)
                {
                    var apiException = axe;
                    // The HTTP status code decides between retry, timeout and error reporting.
                    uploadResult = await HandleApiException(apiException, log);
                    exception = apiException;
                }
                catch (Exception ex)
                {
                    var otherException = ex;

                    Log.Trace("Api", $"UploadWorkoutLogsService: Encountered an unknown exception uploading an activity log: {otherException.GetType()}, {otherException.Message}", otherException);

                    // Unknown exceptions are sent to the crash reporter before being mapped, so
                    // unexpected failures are not only traced.
                    await SendErrorReport(log, otherException);

                    uploadResult = new DetailedUploadResult(UploadResult.UnknownUploadError, ErrorCode.UploadWorkoutUnknownError);
                    exception = otherException;
                }
            }
            else
            {
                // No request is made while offline. This error code differs from the one for a
                // connectivity exception thrown mid-upload, though both carry the NoNetwork
                // result.
                uploadResult = new DetailedUploadResult(UploadResult.NoNetwork, ErrorCode.UploadWorkoutDeviceNoNetwork);
            }

            Log.Trace("Api", $"ActivityLogRepository: Upload result was: {uploadResult}");

            // When analytics is supplied, every attempt is recorded, whether it succeeded or
            // failed and whether or not there was a network, along with the retry flag and the
            // exception caught, which may be null.
            if (analytics != null)
            {
                await analytics.ActivityLogUploadAttempt(log, uploadResult, isRetry, exception);
            }

            return uploadResult;
        }

        private async Task UploadActivityLog(ActivityLog log)
        {
            // ConfigureAwait(false) lets the rest of this method run off the caller's context. The
            // returned object is disposed by the using block, which also accepts null.
            var createdActivity = await log.Create(fenrevioApi).ConfigureAwait(false);
            using (createdActivity)
            {
                if (createdActivity != null)
                {
                    // Writes the server-assigned values onto the caller's log object, so the
                    // Health save and analytics that follow see them.
                    log.Id = createdActivity.Id;
                    log.End = createdActivity.End;
                    log.Summary = createdActivity.Summary;
                    log.Origin = createdActivity.Origin;
                }
            }
        }

        /// <summary>
        /// Running stats take priority. The API is tried only when there are no stats, the id is
        /// non-empty, the device is online and a user is logged in. If neither source applies,
        /// ActivityLog stays null and PopulatedFromApi stays false.
        /// </summary>
        public async Task<ActivityLogPopulateResult> PopulateActivityLog(string activityLogId, string workoutId, string programId, string challengeId,
                                                                   MetricStats runningStats, WorkoutRunnerContext workoutRunnerContext)
        {
            var log = new ActivityLogPopulateResult();

            if (runningStats != null)
            {
                log.PopulatedFromApi = false;
                log.ActivityLog = await GetActivityFromStats(workoutId, programId, challengeId, runningStats, workoutRunnerContext);

                // The caller's id replaces any id from the stats conversion, even when the
                // caller's id is null or empty.
                log.ActivityLog.Id = activityLogId;
            }
            else if (!string.IsNullOrEmpty(activityLogId) && connectivity.IsConnected && fenrevioApi.HasLoggedInUser)
            {
                log.PopulatedFromApi = true;
                log.ActivityLog = await GetActivityFromApi(activityLogId);
            }
            if (log.ActivityLog == null && runningStats != null)
            {
                log.PopulatedFromApi = false;
                log.ActivityLog = await GetActivityFromStats(workoutId, programId, challengeId, runningStats, workoutRunnerContext);
            }

            return log;
        }

        /// <summary>
        /// Unlike GetActivityFromApi, this does no connectivity or WorkoutId check; any exception
        /// is logged as an error and turned into null, and force is passed straight to
        /// ActivityLog.Get.
        /// </summary>
        public async Task<ActivityLog> FetchActivityLog(string activityLogId, bool force = false)
        {
            try
            {
                return await ActivityLog.Get(fenrevioApi, activityLogId, force);
            }
            catch (Exception ex)
            {
                fenreVio.Logger.Log.Error("Workout", "Error loading activity log from api", ex);
                return null;
            }
        }

        /// <summary>
        /// Returns null for every failure (offline, exception, null response or blank WorkoutId),
        /// so callers only need to test for null.
        /// </summary>
        private async Task<ActivityLog> GetActivityFromApi(string activityLogId)
        {
            ActivityLog activityLog = null;

            if ( !connectivity.IsConnected )
            {
                return null;
            }

            try
            {
                // Always asks without forcing, unlike FetchActivityLog.
                activityLog = await ActivityLog.Get(fenrevioApi, activityLogId, false);
            }
            catch (Exception ex)
            {
                Log.Trace("Workout", $"Error loading activity log from api - {ex.GetBaseException()}");
                return null;
            }

            if (activityLog == null)
            {
                Log.Trace("Workout", "Received null activity log from api - log id: " + activityLogId);
                return null;
            }

            // A log without a workout id is rejected here even though the server returned it.
            if (String.IsNullOrWhiteSpace(activityLog.WorkoutId))
            {
                Log.Trace("Workout", "Log has null or blank workout id - log id: " + activityLogId);
                return null;
            }

            return activityLog;
        }

        /// <summary>
        /// Virtual so subclasses can replace the conversion. It never returns null: if the console
        /// conversion throws, an empty ActivityLog is used, and a missing device info gives a
        /// software number of 0.
        /// </summary>
        protected virtual async Task<ActivityLog> GetActivityFromStats(string workoutId, string programId, string challengeId,
                                                                       MetricStats stats, WorkoutRunnerContext workoutRunnerContext)
        {
            ActivityLog log = null;
            try
            {
                log = MetricStatsToActivityLog.FromConsole(stats, currentConsoleService?.ActiveConsole?.ConsoleInfo,
                                              fenrevioApi?.CurrentlyAuthenticatedUserId,
                                              deviceInfo?.SoftwareNumber ?? 0,
                                              workoutId);
                // The activity log holds the program; it has no field for the challenge.
                log.ProgramId = programId;
            }
            catch (Exception ex)
            {
                Log.Trace("Workout", $"Exception when converting workout MetricStats to ActivityLog. Exception: {ex.GetBaseException()}");
            }

            if (log == null)
            {
                log = new ActivityLog();
            }

            // Replaces any summary set by the conversion. Each total is the second item of the
            // last entry in its change list, or 0 when stats are null or the list is empty; for
            // example, distance changes ending in (t, 1500) give TotalMeters 1500.
            log.Summary = new ActivityLog.StatSummary
            {
                TotalMeters = (stats == null || stats.DistanceChanges.Count == 0) ? 0 : stats.DistanceChanges.Last().Item2,
                TotalCalories = (stats == null || stats.CalorieChanges.Count == 0) ? 0 : stats.CalorieChanges.Last().Item2
            };

            // A null context defaults to FreeRide.
            log.WorkoutContext = workoutRunnerContext?.Context ?? Workout.WorkoutContext.FreeRide;
            // With a null workoutRunnerContext the compared Context is null, which is not
            // FreeRide, so the block runs and LiveWorkoutScheduleId is set to null.
            if( workoutRunnerContext?.Context != Workout.WorkoutContext.FreeRide )
            {
                log.LiveWorkoutScheduleId = workoutRunnerContext?.ScheduleInfo?.Id;
            }

            return log;
        }

        /// <summary>
        /// Never throws. It returns ErrorCode.None on success, and each exception type maps to its
        /// own delete error code.
        /// </summary>
        public async Task<ErrorCode> DeleteActivityLog(string activityLogId)
        {
            var deleteResult = ErrorCode.None;
            try
            {
                Log.Trace(LogTag, "Attempting to delete activity log " + activityLogId + " ...");
                await fenrevioApi.DeleteActivityLog(activityLogId);
            }
            catch (TaskCanceledException tce)
            {
                Log.Trace(LogTag, "Delete activity log timed out", tce);
                deleteResult = ErrorCode.DeleteActivityLogTimedOut;
            }
            catch (ConnectivityException ce)
            {
                Log.Trace(LogTag, "Encountered a connectivity problem while deleting an activity log", ce);
                deleteResult = ErrorCode.DeleteActivityLogNetworkProblem;
            }
            catch (JsonSerializationException jse)
            {
                Log.Trace(LogTag, "Encountered a JSON problem while deleting an activity log", jse);
                deleteResult = ErrorCode.DeleteActivityLogJsonProblem;
            }
            catch (SQLiteException sqlx)
            {
                Log.Trace(LogTag, "Encountered a SQL problem while deleting an activity log", sqlx);
                deleteResult = ErrorCode.DeleteActivityLogSqlLiteDbException;
            }
            catch (ApiException axe)
            {
                Log.Trace(LogTag, "Encountered a server error while deleting an activity log", axe);
                // The numeric HTTP status is added to the base code, so a 404 becomes
                // DeleteActivityLogKnownApiError + 404.
                deleteResult = ErrorCode.DeleteActivityLogKnownApiError + (int) axe.StatusCode;
            }
            catch (Exception ex)
            {
                Log.Trace(LogTag, "Encountered an unknown exception deleting an activity log", ex);
                deleteResult = ErrorCode.DeleteActivityLogUnknownError;
            }

            return deleteResult;
        }

        /// <summary>
        /// The prefixes are matched with ordinal comparison. A matching message is treated as
        /// success and nothing is reported; any other JSON error is reported and returns a
        /// JSONException result.
        /// </summary>
        public async Task<DetailedUploadResult> HandleJSONException(JsonSerializationException exception, ActivityLog log)
        {
            if (exception.Message.StartsWith("Unexpected end when deserializing object", StringComparison.Ordinal) || exception.Message.StartsWith("Unexpected end when setting", StringComparison.Ordinal))
            {
                Log.Trace("Api", "Upload was probably successful.  Treating as success despite encountering a deserialization error.", exception);
                return (DetailedUploadResult) UploadResult.Success;
            }

            Log.Trace("Api", "Encountered a JSON Serialization error", exception);
            await SendErrorReport(log, exception);
            return new DetailedUploadResult(UploadResult.JSONException, ErrorCode.UploadWorkoutJsonProblem);
        }

        /// <summary>
        /// The first switch handles expected server or auth states without a crash report: 401 and
        /// 403 retry, 408 gives Timeout, and 500 to 599 retry. Anything else falls through to the
        /// second switch. For example, 503 retries silently, while 404 is reported and then
        /// retries.
        /// </summary>
        private async Task<DetailedUploadResult> HandleApiException(ApiException exception, ActivityLog log)
        {
            var displayableCode = exception.StatusCode.BackgroundErrorCode();
            switch (exception.StatusCode)
            {
                case System.Net.HttpStatusCode.Unauthorized:
                case System.Net.HttpStatusCode.Forbidden:
                    Log.Trace("Api", "Encountered an issue with user's auth token while trying to upload an activity log.  We should try again later.");
                    return new DetailedUploadResult(UploadResult.APIUploadErrorRetry, displayableCode);
                case System.Net.HttpStatusCode.RequestTimeout:
                    Log.Trace("Api", "Timed out while trying to upload an activity log.  We should try again later.");
                    return new DetailedUploadResult(UploadResult.Timeout, displayableCode);
                default:
                    // The 5xx range check sits in the default branch because these codes have no
                    // single case label; codes outside the range break out to the second switch.
                    if ((int) exception.StatusCode >= 500 && (int) exception.StatusCode <= 599)
                    {
                        Log.Trace("Api", $"Encountered a server issue (Status Code: {exception.StatusCode}) while trying to upload an activity log.  We should try again later.");
                        return new DetailedUploadResult(UploadResult.APIUploadErrorRetry, displayableCode);
                    }

                    break;
            }

            switch (exception.StatusCode)
            {
                case System.Net.HttpStatusCode.BadRequest:
                    Log.Trace("Api", "Made a Bad Request while trying to upload an activity log, but we will still retry.", exception);
                    // A bad request still returns a retry result, but the response body goes into
                    // the crash report.
                    await SendErrorReport(log, exception, exception.Content);
                    return new DetailedUploadResult(UploadResult.APIUploadErrorRetry, displayableCode);
                case System.Net.HttpStatusCode.RequestEntityTooLarge:
                    // A too-large request retries without a report.
                    Log.Trace("Api", "Encountered an issue with the upload request being too large.  We should try again later.");
                    return new DetailedUploadResult(UploadResult.APIUploadErrorRetry, displayableCode);
                default:
                    Log.Trace("Api", $"Encountered an error while trying to upload an activity log (Status Code: {exception.StatusCode}).  We should try again later", exception);
                    await SendErrorReport(log, exception, exception.Content);
                    return new DetailedUploadResult(UploadResult.APIUploadErrorRetry, displayableCode);
            }
        }

        /// <summary>
        /// Properties are null when analytics is absent. With the default empty content, the
        /// wrapping exception falls back to the inner exception's message and stack trace. A
        /// failure while reporting is logged and swallowed, so upload handling carries on.
        /// </summary>
        private async Task SendErrorReport(ActivityLog activityLog, Exception exception, string content = "")
        {
            try
            {
                var properties = analytics?.ActivityLogProperties(activityLog);
                await crashReporter.ReportError($"{exception.GetType()}: {exception.Message} {content}",
                                                new PostWorkoutLogUploadException(exception.Message, exception, content),
                                                properties,
                                                true);
            }
            catch (Exception ex)
            {
                Log.Error("Workout", "Error in ActivityLogRepository.SendErrorReport", ex);
            }
        }

        /// <summary>
        /// Missing container or stats pass null to the translator. The resulting log is disposed by
        /// the using block, and the workout count goes up only when both minimums are met.
        /// </summary>
        public async Task UpdateDiagnosticStats()
        {
            using (var log = await statsToActivityLogTranslator.ToActivityLog(workoutSettings.WorkoutContainer?.Stats?.RunningStats))
            {
                // The negated comparisons mean null operands pass: if Summary is null, the lifted
                // comparison is false, so its negation is true and the distance check does not
                // block the increment.
                if (log != null && !(log.Duration < workoutSettings.MinimumWorkoutDuration) && !(log.Summary?.TotalMeters < workoutSettings.MinimumWorkoutDistance))
                {
                    try
                    {
                        // If the increment raises OverflowException, the count is pinned at
                        // uint.MaxValue instead of failing the method.
                        deviceInfo.NumberOfWorkouts++;
                    }
                    catch (OverflowException overFlowEx)
                    {
                        Log.Error("Settings", "Adding To Number Of Workouts Would Result In Value Greater Than uint.MaxValue", overFlowEx);
                        deviceInfo.NumberOfWorkouts = uint.MaxValue;
                    }
                }
            }
        }

        /// <summary>
        /// Fire-and-forget: the caller returns at once, and any exception inside the task is caught
        /// and traced, so it never reaches the caller or goes unobserved. Nothing runs when the
        /// Health service is absent.
        /// </summary>
        private void SaveLogToAppleHealthInBackground(ActivityLog log)
        {
            if (appleHealthDataSyncService != null)
            {
                Task.Run(async () =>
                {
                    try
                    {
                        await appleHealthDataSyncService.SaveLogToHealthStoreAsync(log);
                    }
                    catch (Exception ex)
                    {
                        Log.Trace("HealthKit", $"An error occurred when attempting to save activity log (id: {log.Id}) to HealthKit store: {ex.GetType()}, {ex.Message}", ex);
                    }
                });
            }
        }
    }

    /// <summary>
    /// Tells callers whether the log came from the server or was built from local stats.
    /// </summary>
    public class ActivityLogPopulateResult
    {
        public bool PopulatedFromApi{ get; set; }
        public ActivityLog ActivityLog { get; set; }
    }

    /// <summary>
    /// When content is non-empty, both Message and StackTrace return it, so crash reports show the
    /// server response where the stack would be; otherwise both come from the wrapped exception.
    /// </summary>
    public class PostWorkoutLogUploadException : Exception
    {
        private Exception exception;
        private string content;

        public override string StackTrace
        {
            get { return string.IsNullOrEmpty(content) ? exception.StackTrace : content; }
        }

        public override string Message
        {
            get { return string.IsNullOrEmpty(content) ? exception.Message : content; }
        }

        public PostWorkoutLogUploadException(string message, Exception exception, string content) : base(message, exception)
        {
            // Keeps its own reference to the wrapped exception for the overridden properties,
            // alongside the InnerException set by the base constructor.
            this.exception = exception;
            this.content = content;
        }
    }
}
