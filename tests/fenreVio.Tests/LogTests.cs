/*
 * Checks that the static Log sends each call to the logger that SetupLogger installed last, and
 * that the tag mode filters calls by tag. Log state is shared by every test, so each test installs
 * its own logger and Dispose clears it.
 */
using System;
using System.Collections.Generic;
using fenreVio.Logger;
using Xunit;

namespace fenreVio.Tests
{
	public class LogTests : IDisposable
	{
		class RecordingLogger : ILogger
		{
			public readonly List<(LogLevel Level, string Tag, string Text, Exception Exception)> Lines = new List<(LogLevel, string, string, Exception)>();

			/// <summary>
			/// Records every call in order, and an omitted exception is stored as null, which
			/// matches the expected tuples.
			/// </summary>
			public void Log(LogLevel level, string tag, string text, Exception exception = null) => Lines.Add((level, tag, text, exception));
		}

		public void Dispose() => Log.SetupLogger(null, TagMode.None);

		[Fact]
		public void Log_reaches_the_configured_logger_with_tag_and_level()
		{
			Log.SetupLogger(null, TagMode.None);
			// This call is made while no logger is set, and the later assertion shows it is
			// neither kept nor replayed.
			Log.Error("Early", "before setup");

			var logger = new RecordingLogger();
			Log.SetupLogger(logger, TagMode.None);
			var error = new InvalidOperationException("boom");
			Log.Trace("Workout", "started");
			Log.Error("Api", "failed", error);

			Assert.Equal(new[] { (LogLevel.Trace, "Workout", "started", (Exception)null), (LogLevel.Error, "Api", "failed", error) }, logger.Lines);
		}

		[Fact]
		public void AddedTagsOnly_mode_lets_only_added_tags_through()
		{
			var logger = new RecordingLogger();
			Log.SetupLogger(logger, TagMode.AddedTagsOnly);
			Log.AddTag("BleData");

			// Only the added tag passes, so an unknown tag or a null tag is dropped.
			Log.Info("BleData", "kept");
			Log.Info("Other", "dropped");
			Log.Fatal(null, "dropped too");

			Assert.Equal(new[] { "kept" }, logger.Lines.ConvertAll(x => x.Text));
		}
	}
}
