/*
 * Keeps the app's log folder. It lists the folder's files, appends lines to a named file under a
 * lock shared by every instance, and trims this folder and the update app's folder by age, then by
 * total size. For upload, PrepareFilesForS3 pairs files with object keys, and UploadLogsToS3 sends
 * them one by one through S3.UploadAsync. UploadLogsToS3AndCreateDescription chains the two over
 * the newest app logs, any extra named logs and an optional crash report written to a temporary
 * file, then joins the returned URLs into one text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using fenreVio.Aws.Core;
using fenreVio.Files;

namespace fenreVio.Logger.Files
{
	public class LogFileService : ILogFileService
	{
		const string Tag = "LogFileService";
		/// <summary>
		/// App log files are named "{date}_logs.txt".
		/// </summary>
		const string AppLogMarker = "_logs";
		const int AppLogsToUpload = 3;
		const string CrashReportFileName = "crash_report.txt";

		/// <summary>
		/// Static, so writes from separate instances to the same file do not interleave.
		/// </summary>
		static readonly object writeLock = new object();

		readonly IFileService fileService;

		public LogFileService(IFileService fileService, ILogFileServiceConfig config)
		{
			this.fileService = fileService;
			Config = config;
		}

		public ILogFileServiceConfig Config { get; }

		public List<IFileInfo> GetLogs()
		{
			return fileService.GetFiles(Config.LogDirPath, false).Where(x => !x.IsDirectory).ToList();
		}

		public List<PreparedLogFile> PrepareFilesForS3(IEnumerable<IFileInfo> files, string prefix, bool prefixWithDateFolder = false)
		{
			// With prefix "crash/" and the date folder on, a.txt gets "crash/" + the UTC date as
			// yyyyMMdd + "/a.txt". A null prefix counts as empty, and a null file list gives an
			// empty result.
			var folder = (prefix ?? string.Empty) + (prefixWithDateFolder ? DateTime.UtcNow.ToString("yyyyMMdd") + "/" : string.Empty);
			return files?.Where(x => x != null && !x.IsDirectory).Select(x => new PreparedLogFile(x, folder + x.Name)).ToList()
				?? new List<PreparedLogFile>();
		}

		public async Task<List<LogFileUploadResult>> UploadLogsToS3(List<PreparedLogFile> files, bool deleteAfterUpload = false, bool throwOnError = false)
		{
			var results = new List<LogFileUploadResult>();
			foreach (var prepared in files ?? new List<PreparedLogFile>())
			{
				try
				{
					var file = await prepared.File.GetFileAsync().ConfigureAwait(false);
					string url;
					using (var stream = await file.OpenAsync(PCLStorage.FileAccess.Read).ConfigureAwait(false))
					{
						url = await S3.UploadAsync(prepared.Key, stream).ConfigureAwait(false);
					}

					results.Add(new LogFileUploadResult { FileName = prepared.File.Name, LogUrl = url });
					if (deleteAfterUpload)
					{
						await prepared.File.DeleteAsync().ConfigureAwait(false);
					}
				}
				catch (Exception e) when (!throwOnError)
				{
					Log.Error(Tag, $"Failed to upload {prepared.Key}", e);
				}
			}

			return results;
		}

		public async Task<string> UploadLogsToS3AndCreateDescription(string prefix, string supplementalCrashLogReport = null, List<string> additionalLogs = null)
		{
			var logs = GetLogs();
			// The three newest files whose name contains "_logs". Additional logs are matched by
			// their exact name.
			var files = logs.Where(x => x.Name.Contains(AppLogMarker)).OrderByDescending(x => x.CreationTimeUtc).Take(AppLogsToUpload).ToList();
			if (additionalLogs != null)
			{
				files.AddRange(logs.Where(x => additionalLogs.Contains(x.Name)));
			}

			string crashReportPath = null;
			if (!string.IsNullOrWhiteSpace(supplementalCrashLogReport))
			{
				// The GUID prefix keeps concurrent reports apart. The finally below deletes the
				// file whether the upload returned or threw.
				crashReportPath = Path.Combine(Path.GetTempPath(), $"{Guid.NewGuid()}_{CrashReportFileName}");
				File.WriteAllText(crashReportPath, supplementalCrashLogReport);
				files.Add(new FileInfoFactory().Create(crashReportPath));
			}

			try
			{
				var results = await UploadLogsToS3(PrepareFilesForS3(files, prefix)).ConfigureAwait(false);
				// Null rather than an empty description when nothing was uploaded: there were no
				// files, or every upload failed and was logged.
				if (results.Count == 0)
				{
					return null;
				}

				var description = new StringBuilder("Logs:");
				foreach (var result in results)
				{
					// Appends a literal backslash followed by n, not a newline character.
					description.Append("\\n").Append(result.FileName).Append(": ").Append(result.LogUrl);
				}

				return description.ToString();
			}
			finally
			{
				if (crashReportPath != null)
				{
					File.Delete(crashReportPath);
				}
			}
		}

		public void WriteTextToFile(string fileName, string text)
		{
			try
			{
				lock (writeLock)
				{
					Directory.CreateDirectory(Config.LogDirPath);
					// AppendAllText creates the file when it is missing. Any failure here is
					// logged and never thrown.
					File.AppendAllText(Path.Combine(Config.LogDirPath, fileName), text + Environment.NewLine);
				}
			}
			catch (Exception e)
			{
				Log.Error(Tag, $"Failed to write to {fileName}", e);
			}
		}

		public void DeleteOldLogsAndBigLogs()
		{
			DeleteOldAndBigFiles(Config.LogDirPath);
			if (!string.IsNullOrEmpty(Config.EruLogPath))
			{
				DeleteOldAndBigFiles(Config.EruLogPath);
			}
		}

		void DeleteOldAndBigFiles(string folder)
		{
			try
			{
				if (!Directory.Exists(folder))
				{
					return;
				}

				// Files last written more than MaxDaysToKeepLogs days ago are deleted first.
				var oldest = DateTime.UtcNow.AddDays(-Config.MaxDaysToKeepLogs);
				var files = new DirectoryInfo(folder).GetFiles().OrderBy(x => x.LastWriteTimeUtc).ToList();
				foreach (var file in files.Where(x => x.LastWriteTimeUtc < oldest).ToList())
				{
					file.Delete();
					files.Remove(file);
				}

				// Then the oldest remaining files are deleted until the total is at most the
				// limit. With 10 MB allowed and files of 6, 4 and 3 MB, oldest first, only the 6
				// MB file goes, leaving 7 MB.
				var maxBytes = (long)(Config.MaxLogFolderSizeMB * 1024 * 1024);
				var total = files.Sum(x => x.Length);
				foreach (var file in files)
				{
					if (total <= maxBytes)
					{
						break;
					}

					total -= file.Length;
					file.Delete();
				}
			}
			catch (Exception e)
			{
				Log.Error(Tag, $"Failed to clean the logs in {folder}", e);
			}
		}
	}
}
