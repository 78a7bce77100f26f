using System;

namespace fenreVio.Logger
{
	/// <summary>
	/// The app-wide log. Each line goes, with its tag and level, to the <see cref="ILogger"/> set
	/// up with <see cref="SetupLogger"/>; lines written before that are dropped.
	/// </summary>
	public static class Log
	{
		private static readonly object sync = new object();
		private static ILogger logger;

		/// <summary>
		/// Every tag is logged (<see cref="TagMode.None"/> is the only mode).
		/// </summary>
		public static void SetupLogger(ILogger logger, TagMode tagMode)
		{
			lock (sync)
			{
				Log.logger = logger;
			}
		}

		/// <summary>
		/// Names a tag the app logs; tags are not filtered, so every line is logged whether its tag
		/// was added or not.
		/// </summary>
		public static void AddTag(string tag)
		{
		}

		public static void Trace(string tag, string message, Exception exception = null) => Write(LogLevel.Trace, tag, message, exception);

		public static void Debug(string tag, string message, Exception exception = null) => Write(LogLevel.Debug, tag, message, exception);

		public static void Info(string tag, string message, Exception exception = null) => Write(LogLevel.Info, tag, message, exception);

		public static void Warn(string tag, string message, Exception exception = null) => Write(LogLevel.Warn, tag, message, exception);

		public static void Error(string tag, string message, Exception exception = null) => Write(LogLevel.Error, tag, message, exception);

		public static void Fatal(string tag, string message, Exception exception = null) => Write(LogLevel.Fatal, tag, message, exception);

		private static void Write(LogLevel level, string tag, string message, Exception exception)
		{
			ILogger target;
			lock (sync)
			{
				target = logger;
			}

			target?.Log(level, tag, message, exception);
		}
	}
}
