/*
 * Reports app errors to a crash service through a platform-specific subclass, and keeps reports on
 * disk when they can't be sent right away. ReportError tags each report Crash or Manual and builds
 * custom data holding the message. It can also upload the newest log files and put a Mobile tag
 * first, then hands the report to SendInBackground. PersistError writes a report as a JSON file
 * into a crashes folder under the log directory, and UploadPersistedErrors replays those files
 * through ReportError and deletes them. Both take one semaphore, so writing and replaying don't
 * run at the same time, and stored reports are replayed each time the current user changes.
 */
using fenreVio.Api;
using fenreVio.Api.DataObjects;
using fenreVio.Files;
using fenreVio.Logger;
using fenreVio.Logger.Files;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PCLStorage;
using System.IO;
using Newtonsoft.Json;

namespace fenreVio.CrashReporter
{
    public interface ICrashReporter : IDisposable
    {
        /// <summary>
        /// Reports an error.
        /// </summary>
        Task ReportError(IList<string> tag, string message, Exception exception, bool includeLogFiles, bool isManualLog);
        /// <summary>
        /// Reports an error; the custom data go with it beside the message.
        /// </summary>
        Task ReportError(string message, Exception exception, IDictionary<string, object> customData = null, bool includeLogFiles = true);
        /// <summary>
        /// Persists the crash report to the file system for later execution
        /// </summary>
        Task PersistError(string tag, string message, Exception exception);
        /// <summary>
        /// Logs errors from persisted data from the file system
        /// </summary>
        Task UploadPersistedErrors();
        Task PersistenceLockReleased();
    }

    public abstract class BaseCrashReporter : ICrashReporter
    {
        const string CrashCacheDirName = "crashes";
        protected const string Tag = "CrashReporter";
        protected const string ManualTag = "Manual";
        protected const string MobileTag = "Mobile";
        protected const string CrashTag = "Crash";
        protected const string MessageKey = "message";
        protected const string S3LogsKey = "s3-logs";

        protected readonly IFenrevioApiService fenrevioApiService;
        protected readonly ILogFileService logFileService;
        protected readonly IFileService fileService;
        protected readonly bool isDebugMode;

        readonly string crashDirPath;
        IDisposable whenCurrentUserIdChangedSub;
        /// <summary>
        /// Single-slot lock held for a whole file write or a whole replay pass, so a file is not
        /// read while it is still being written.
        /// </summary>
        readonly SemaphoreSlim persistenceLock = new SemaphoreSlim(1, 1);

        /// <summary>
        /// Given the fetched user each time the user check finds one; not called when nobody is
        /// logged in.
        /// </summary>
        protected abstract void OnUserChanged(User user);
        /// <summary>
        /// Final step of every report, called once tags and custom data are settled; any exception
        /// it throws is caught and logged by ReportError.
        /// </summary>
        protected abstract void SendInBackground(Exception exception, IList<string> tags, IDictionary customData);

        protected BaseCrashReporter(IFenrevioApiService fenrevioApiService, ILogFileService logFileService, IFileService fileService, bool isDebugMode)
        {
            this.fenrevioApiService = fenrevioApiService;
            this.logFileService = logFileService;
            this.fileService = fileService;
            this.isDebugMode = isDebugMode;
            crashDirPath = Path.Combine(logFileService.Config.LogDirPath, CrashCacheDirName);
        }

        /// <summary>
        /// The constructor does not call this, so a subclass calls it when it is ready. It
        /// subscribes to current-user changes and also runs the user check once on the thread pool,
        /// so stored reports are replayed at start without waiting for a change.
        /// </summary>
        protected virtual void Initialize()
        {
            whenCurrentUserIdChangedSub = fenrevioApiService.WhenCurrentUserIdChanged.SubscribeAsync(_ => OnUserChanged());
            Task.Run(OnUserChanged);
        }

        /// <summary>
        /// Fetches the user only when one is logged in and passes it to the subclass. Stored
        /// reports are replayed whether or not a user was found, and any failure, including one
        /// from the replay, is logged here and not rethrown.
        /// </summary>
        async Task OnUserChanged()
        {
            try
            {
                var user = fenrevioApiService.HasLoggedInUser ? await User.GetMe(fenrevioApiService, false, false) : null;
                if (user != null)
                {
                    OnUserChanged(user);
                }
                await UploadPersistedErrors();
            }
            catch (Exception e)
            {
                Log.Error(Tag, $"{nameof(BaseCrashReporter)} - {nameof(OnUserChanged)} - Exception", e);
            }
        }

        public Task ReportError(IList<string> tags, string message, Exception exception, bool includeLogFiles, bool isManualLog) =>
            ReportError(tags, message, exception, includeLogFiles, isManualLog, null);

        /// <summary>
        /// Reports an error with no tags of the caller's; its custom data go with the report beside the message.
        /// </summary>
        public Task ReportError(string message, Exception exception, IDictionary<string, object> customData = null, bool includeLogFiles = true) =>
            ReportError(new List<string>(), message, exception, includeLogFiles, false, customData);

        /// <summary>
        /// The caller's tags list is changed in place: Crash or Manual is appended if absent, and
        /// PrepareErrorReport may insert Mobile at the front. A blank message or debug mode returns
        /// without sending. Any failure, including one from SendInBackground, is logged and
        /// swallowed, so callers never see an exception.
        /// </summary>
        private async Task ReportError(IList<string> tags, string message, Exception exception, bool includeLogFiles, bool isManualLog, IDictionary<string, object> callerData)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(message))
                {
                    return;
                }
                if (isDebugMode)
                {
                    Log.Trace(Tag, $"Not reporting \"{message}\" because we're in Debug");
                    return;
                }

                var specialTag = isManualLog ? ManualTag : CrashTag;
                if (!tags.Contains(specialTag))
                {
                    tags.Add(specialTag);
                }

                // The message is written first so caller data can replace it; for example, caller
                // data with a message entry overrides it, and a caller-supplied s3-logs entry
                // stops the log upload.
                var customData = new Dictionary<string, object>() { [MessageKey] = message };
                foreach (var item in callerData ?? new Dictionary<string, object>())
                {
                    customData[item.Key] = item.Value;
                }
                if (includeLogFiles)
                {
                    await PrepareErrorReport(tags, customData);
                }

                SendInBackground(exception, tags, customData);

                Log.Trace(Tag, $"Reported error \"{message}\" successfully");
            }
            catch (Exception e)
            {
                Log.Error(Tag, $"Failed to report error: {message}", e);
            }
        }

        /// <summary>
        /// Each call writes a new GUID-named JSON file, and GenerateUniqueName picks another name
        /// on a clash. Failures are logged and not rethrown; a null exception, for one, fails at
        /// GetType and only produces a log entry.
        /// </summary>
        public async Task PersistError(string tag, string message, Exception exception)
        {
            try
            {
                Log.Trace(Tag, $"Persisting error: {message}");

                await persistenceLock.WaitAsync();
                await FileSystem.Current.LocalStorage.CreateFolderAsync(crashDirPath, CreationCollisionOption.OpenIfExists).ConfigureAwait(false);
                var tmpFile = await FileSystem.Current.LocalStorage.CreateFileAsync(Path.Combine(crashDirPath, $"{Guid.NewGuid()}.json"), CreationCollisionOption.GenerateUniqueName);
                var report = new CrashReport { Message = message, Tag = tag, ExceptionType = exception.GetType(), Exception = exception };
                await tmpFile.WriteAllTextAsync(report.ToJson());
            }
            catch (Exception e)
            {
                Log.Error(Tag, "Unable to write to file", e);
            }
            finally
            {
                persistenceLock.Release();
            }
        }

        /// <summary>
        /// The lock is held for the whole pass, so a PersistError started meanwhile waits until
        /// every file is handled. Each file is handled on its own, and a failing file is logged
        /// while the loop goes on. Blank files are deleted, and non-blank files that don't parse
        /// stay for the next pass.
        /// </summary>
        public async Task UploadPersistedErrors()
        {
            try
            {
                await persistenceLock.WaitAsync();

                await FileSystem.Current.LocalStorage.CreateFolderAsync(crashDirPath, CreationCollisionOption.OpenIfExists);
                var files = fileService.GetFiles(crashDirPath, false);
                Log.Error(Tag, $"Found {files.Count} persisted errors");
                foreach (var filePath in files)
                {
                    if (!filePath.IsDirectory)
                    {
                        try
                        {
                            var file = await filePath.GetFileAsync();
                            var fileContent = await file.ReadAllTextAsync();
                            var reportObj = JsonConvert.DeserializeObject<CrashReport>(fileContent);
                            if (reportObj != null)
                            {
                                // ReportError swallows its own failures and returns early in debug
                                // mode, so the file below is deleted in those cases as well. For
                                // example, a stored tag Net is sent as Mobile, Net, Crash:
                                // ReportError appends Crash, then PrepareErrorReport inserts
                                // Mobile at index 0.
                                await ReportError(new List<string> { reportObj.Tag }, reportObj.Message, reportObj.Exception, true, false);
                                await file.DeleteAsync();
                            }
                            else if (string.IsNullOrWhiteSpace(fileContent))
                            {
                                Log.Trace(Tag, "Deleting crash report since it's null or whitespace");
                                await file.DeleteAsync();
                            }
                            else
                            {
                                Log.Error(Tag, $"Failed to parse report with contents: {fileContent}");
                            }
                        }
                        catch (Exception e)
                        {
                            Log.Error(Tag, "Failed to report errors", e);
                        }
                    }
                }
            }
            finally
            {
                persistenceLock.Release();
            }
        }

        public Task PersistenceLockReleased()
        {
            return persistenceLock.WaitAsync();
        }

        /// <summary>
        /// Virtual so a subclass can add more. Logs are uploaded only when no s3-logs entry is
        /// present, and the URL list is stored only when the upload returned one.
        /// </summary>
        protected virtual async Task PrepareErrorReport(IList<string> tags, IDictionary customData)
        {
            if (!customData.Contains(S3LogsKey))
            {
                var logUri = await UploadLogs();
                if (logUri != null)
                {
                    customData[S3LogsKey] = logUri;
                }
            }

            if (!tags.Contains(MobileTag))
            {
                tags.Insert(0, MobileTag);
            }
        }

        async Task<List<string>> UploadLogs()
        {
            try
            {
                // Takes only files whose names contain _logs, newest three by creation time; five
                // such files yield the three most recent.
                var logFiles = logFileService.GetLogs().Where(x => x.Name.Contains("_logs")).OrderByDescending(x => x.CreationTimeUtc).Take(3).ToList();
                var preparedFileResult = logFileService.PrepareFilesForS3(logFiles, "logs/");
                var uploadResult = await logFileService.UploadLogsToS3(preparedFileResult, false, false);
                return uploadResult.Select(x => x.LogUrl).ToList();
            }
            catch (Exception e)
            {
                Log.Error(Tag, "Failed to upload log files", e);
                // Null tells PrepareErrorReport to add no log links.
                return null;
            }
        }

        /// <summary>
        /// Stops reacting to user changes; a replay already in progress carries on.
        /// </summary>
        public virtual void Dispose()
        {
            whenCurrentUserIdChangedSub?.Dispose();
        }
    }
}
