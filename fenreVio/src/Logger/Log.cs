using System;
using System.Collections.Generic;

namespace fenreVio.Logger
{
	/// <summary>
	/// The app-wide log. Each line goes, with its tag and level, to the <see cref="ILogger"/> set
	/// up with <see cref="SetupLogger"/>; lines written before that are dropped.
	/// </summary>
	public static class Log
	{
		private static readonly object sync = new object();
		private static readonly HashSet<string> tags = new HashSet<string>();
		private static ILogger logger;
		private static TagMode tagMode = TagMode.None;

		public static void SetupLogger(ILogger logger, TagMode tagMode)
		{
			lock (sync)
			{
				Log.logger = logger;
				Log.tagMode = tagMode;
			}
		}

		/// <summary>
		/// Adds a tag to those logged when the mode is <see cref="TagMode.AddedTagsOnly"/>.
		/// </summary>
		public static void AddTag(string tag)
		{
			lock (sync)
			{
				tags.Add(tag);
			}
		}

		public static void Trace(string tag, string message, Exception exception = null) => Write(LogLevel.Trace, tag, message, exception);

		public static void Debug(string tag, string message, Exception exception = null) => Write(LogLevel.Debug, tag, message, exception);

		public static void Info(string tag, string message, Exception exception = null) => Write(LogLevel.Info, tag, message, exception);

		public static void Warn(string tag, string message, Exception exception = null) => Write(LogLevel.Warn, tag, message, exception);

		public static void Error(string tag, string message, Exception exception = null) => Write(LogLevel.Error, tag, message, exception);

		/// <summary> An error tagged with the name of the type that logs it. </summary>
		public static void Error<T>(string message, Exception exception = null) => Error(typeof(T).Name, message, exception);

		public static void Fatal(string tag, string message, Exception exception = null) => Write(LogLevel.Fatal, tag, message, exception);

		private static void Write(LogLevel level, string tag, string message, Exception exception)
		{
			ILogger target;
			lock (sync)
			{
				target = logger;
				if (target == null || (tagMode == TagMode.AddedTagsOnly && (tag == null || !tags.Contains(tag))))
				{
					return;
				}
			}

			target.Log(level, tag, message, exception);
		}
	}
}
