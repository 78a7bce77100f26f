using System;

namespace fenreVio.Logger
{
	/// <summary>
	/// Writes one log line; the platform loggers (NLog on Android and iOS) implement it and
	/// <see cref="Log"/> forwards to the one set up.
	/// </summary>
	public interface ILogger
	{
		void Log(LogLevel level, string tag, string text, Exception exception = null);
	}
}
