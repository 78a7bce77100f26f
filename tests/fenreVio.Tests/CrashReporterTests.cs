/*
 * Checks BaseCrashReporter through a subclass whose SendInBackground records what it would send.
 * PersistError writes a report to a file under the log folder's crashes directory.
 * UploadPersistedErrors then reads it back, uploads the logs to the folder S3.BucketPath points
 * at, passes the rebuilt exception with tags and custom data to SendInBackground, and deletes the
 * file. A second test reaches the internal SubscribeAsync by reflection to check that an async
 * handler's error reaches onError.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using fenreVio.Api.DataObjects;
using fenreVio.Aws.Core;
using fenreVio.CrashReporter;
using fenreVio.Files;
using fenreVio.Logger.Files;
using Xunit;

namespace fenreVio.Tests
{
	public class CrashReporterTests
	{
		class Config : ILogFileServiceConfig
		{
			public string LogDirPath { get; set; }
			public double MaxLogFolderSizeMB { get; set; } = 250;
			public int MaxDaysToKeepLogs { get; set; } = 4;
			public string EruLogPath { get; set; } = string.Empty;
		}

		/// <summary>
		/// Records what the reporter hands over for sending.
		/// </summary>
		class RecordingCrashReporter : BaseCrashReporter
		{
			/// <summary>
			/// The tags are copied into a new list at the time of the call.
			/// </summary>
			public readonly List<(Exception Exception, List<string> Tags, IDictionary CustomData)> Sent = new List<(Exception, List<string>, IDictionary)>();

			public RecordingCrashReporter(ILogFileService logFileService, IFileService fileService)
				: base(null, logFileService, fileService, false)
			{
			}

			protected override void OnUserChanged(User user)
			{
			}

			protected override void SendInBackground(Exception exception, IList<string> tags, IDictionary customData)
			{
				Sent.Add((exception, new List<string>(tags), customData));
			}
		}

		[Fact]
		public async Task A_crash_report_is_saved_to_a_file_and_read_back_for_upload_with_the_logs()
		{
			using (var logs = new TempFolder())
			using (var bucket = new TempFolder())
			{
				// S3.BucketPath is process-wide; pointing it at a temp folder puts the uploaded
				// logs where the test can read them back.
				S3.BucketPath = bucket.Path;
				File.WriteAllText(logs.Combine("20261213_logs.txt"), "log line");
				var fileService = new FileService(new FileInfoFactory());
				var reporter = new RecordingCrashReporter(new LogFileService(fileService, new Config { LogDirPath = logs.Path }), fileService);

				// The inner exception checks that the saved file keeps the whole exception chain.
				await reporter.PersistError("Workout", "console lost", new InvalidOperationException("boom", new TimeoutException("late")));
				var saved = Directory.GetFiles(logs.Combine("crashes"));
				Assert.Single(saved);

				await reporter.UploadPersistedErrors();

				var sent = Assert.Single(reporter.Sent);
				var exception = Assert.IsType<InvalidOperationException>(sent.Exception);
				Assert.Equal("boom", exception.Message);
				Assert.Equal("late", exception.InnerException.Message);
				// Mobile and Crash are placed around the category that was given to PersistError.
				Assert.Equal(new[] { "Mobile", "Workout", "Crash" }, sent.Tags);
				Assert.Equal("console lost", sent.CustomData["message"]);
				// The single log URL is a file URI whose local path holds the uploaded copy of the
				// log.
				var logUrl = Assert.Single((List<string>)sent.CustomData["s3-logs"]);
				Assert.Equal("log line", File.ReadAllText(new Uri(logUrl).LocalPath));
				// After upload the saved report is deleted, so it is not sent a second time.
				Assert.False(File.Exists(saved[0]));
			}
		}

		/// <summary>An async handler's error reaches the onError given to SubscribeAsync.</summary>
		[Fact]
		public void A_handlers_error_reaches_the_given_onError()
		{
			// SubscribeAsync is not public, so it is found by reflection as the static non-public
			// overload with four parameters, then closed over int.
			var subscribeAsync = typeof(BaseCrashReporter).Assembly.GetType("fenreVio.CrashReporter.ObservableExtensions")
				.GetMethods(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic)
				.Single(m => m.Name == "SubscribeAsync" && m.GetParameters().Length == 4).MakeGenericMethod(typeof(int));
			Exception error = null;
			// Task.Yield makes the throw happen after the handler has returned its task, so the
			// error surfaces asynchronously.
			Func<int, Task> onNext = async x => { await Task.Yield(); throw new InvalidOperationException("boom"); };
			subscribeAsync.Invoke(null, new object[] { System.Reactive.Linq.Observable.Return(1), onNext, (Action<Exception>)(ex => error = ex), (Action)(() => { }) });
			// This waits up to five seconds, because onError may run on another thread; on timeout
			// error stays null and the assert fails.
			System.Threading.SpinWait.SpinUntil(() => error != null, 5000);
			Assert.Equal("boom", error?.Message);
		}
	}
}
