using System.Collections.Generic;
using System.Threading.Tasks;
using fenreVio.Files;

namespace fenreVio.Logger.Files
{
	public interface ILogFileService
	{
		ILogFileServiceConfig Config { get; }

		/// <summary>
		/// The files in the log folder.
		/// </summary>
		List<IFileInfo> GetLogs();

		/// <summary>
		/// Gives each file (nulls skipped) its object key: prefix, then with prefixWithDateFolder a
		/// "yyyyMMdd/" folder of today's UTC date, then the file name.
		/// </summary>
		List<PreparedLogFile> PrepareFilesForS3(IEnumerable<IFileInfo> files, string prefix, bool prefixWithDateFolder = false);

		/// <summary>
		/// Uploads the prepared files and returns one result per uploaded file. A file that fails is
		/// logged and skipped, unless throwOnError.
		/// </summary>
		Task<List<LogFileUploadResult>> UploadLogsToS3(List<PreparedLogFile> files, bool deleteAfterUpload = false, bool throwOnError = false);

		/// <summary>
		/// Uploads the newest app logs, the additional log files named, and the supplemental crash
		/// report as a file, under the prefix; returns the lines that list their URLs, joined by a
		/// literal "\n", or null when nothing was uploaded.
		/// </summary>
		Task<string> UploadLogsToS3AndCreateDescription(string prefix, string supplementalCrashLogReport = null, List<string> additionalLogs = null);

		/// <summary>
		/// Appends the text as a line to the named file in the log folder.
		/// </summary>
		void WriteTextToFile(string fileName, string text);

		/// <summary>
		/// Deletes logs older than the days to keep, then the oldest until the folder fits its
		/// size limit; the same in the update app's log folder when there is one.
		/// </summary>
		void DeleteOldLogsAndBigLogs();
	}
}
