/*
 * Checks LogFileService against real files in temp folders. The first test covers cleaning by age
 * and then by folder size. The second covers uploading the logs, a listed extra file and a crash
 * report to the folder S3.BucketPath points at, together with the text description that comes
 * back.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using fenreVio.Aws.Core;
using fenreVio.Files;
using fenreVio.Logger.Files;
using Xunit;

namespace fenreVio.Tests
{
	public class LogFileServiceTests
	{
		class Config : ILogFileServiceConfig
		{
			public string LogDirPath { get; set; }
			public double MaxLogFolderSizeMB { get; set; }
			public int MaxDaysToKeepLogs { get; set; }
			public string EruLogPath { get; set; } = string.Empty;
		}

		[Fact]
		public void Cleaning_drops_logs_past_the_days_to_keep_then_the_oldest_over_the_size_limit()
		{
			using (var logs = new TempFolder())
			{
				// Each file is backdated by whole days plus an hour, so it sits clearly past the
				// day boundary.
				void Write(string name, int bytes, int daysOld) 
				{
					File.WriteAllBytes(logs.Combine(name), new byte[bytes]);
					File.SetLastWriteTimeUtc(logs.Combine(name), DateTime.UtcNow.AddDays(-daysOld).AddHours(-1));
				}
				// File a is older than four days; b and c together pass 1 MB, so the older one, b,
				// goes as well.
				Write("a_logs.txt", 100, 5);
				Write("b_logs.txt", 600 * 1024, 2);
				Write("c_logs.txt", 600 * 1024, 1);
				var service = new LogFileService(new FileService(new FileInfoFactory()), new Config { LogDirPath = logs.Path, MaxDaysToKeepLogs = 4, MaxLogFolderSizeMB = 1 });

				service.DeleteOldLogsAndBigLogs();

				// Only the newest file is left, because it fits within the size limit on its own.
				Assert.Equal(new[] { "c_logs.txt" }, Directory.GetFiles(logs.Path).Select(Path.GetFileName));
			}
		}

		[Fact]
		public async Task Logs_and_a_crash_report_upload_under_the_prefix_with_a_description()
		{
			using (var logs = new TempFolder())
			using (var bucket = new TempFolder())
			{
				S3.BucketPath = bucket.Path;
				var service = new LogFileService(new FileService(new FileInfoFactory()), new Config { LogDirPath = logs.Path });
				// Each write is appended with a newline after it, as the uploaded copy shows.
				service.WriteTextToFile("FitProBytes.txt", "first");
				service.WriteTextToFile("FitProBytes.txt", "second");
				File.WriteAllText(logs.Combine("20261213_logs.txt"), "app");
				// Only the log files and the listed extra file are uploaded; other.txt is left
				// out.
				File.WriteAllText(logs.Combine("other.txt"), "not sent");

				var description = await service.UploadLogsToS3AndCreateDescription("feedback/", "crash text", new System.Collections.Generic.List<string> { "FitProBytes.txt" });

				// The description separates its lines with a literal backslash-n, not a newline.
				var lines = description.Split(new[] { "\\n" }, StringSplitOptions.None);
				Assert.Equal("Logs:", lines[0]);
				// After the Logs: heading come three entries: the extra file, the log and the
				// crash report.
				Assert.Equal(3, lines.Length - 1);
				Assert.Equal("first" + Environment.NewLine + "second" + Environment.NewLine, File.ReadAllText(Path.Combine(bucket.Path, "feedback", "FitProBytes.txt")));
				Assert.Equal(new[] { "FitProBytes.txt", "20261213_logs.txt" }.OrderBy(x => x), Directory.GetFiles(Path.Combine(bucket.Path, "feedback")).Select(Path.GetFileName).Where(x => !x.EndsWith("crash_report.txt")).OrderBy(x => x));
				Assert.Single(Directory.GetFiles(Path.Combine(bucket.Path, "feedback"), "*crash_report.txt"));

				// With the date flag set, every key gets the current UTC day as a yyyyMMdd folder
				// after the prefix.
				var dated = service.PrepareFilesForS3(service.GetLogs(), "logs/", true);
				Assert.All(dated, x => Assert.StartsWith($"logs/{DateTime.UtcNow:yyyyMMdd}/", x.Key));
			}
		}
	}
}
