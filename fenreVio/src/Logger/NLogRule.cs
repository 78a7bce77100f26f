using NLog.Targets;

namespace fenreVio.Logger
{
	/// <summary>
	/// One NLog routing rule of a platform logger: the target and the levels it receives, for the
	/// loggers whose name matches <see cref="LoggerNamePattern"/>.
	/// </summary>
	public class NLogRule
	{
		public NLogRule(Target target, LogLevel minLevel, LogLevel maxLevel)
		{
			Target = target;
			MinLevel = minLevel;
			MaxLevel = maxLevel;
		}

		public Target Target { get; }

		public LogLevel MinLevel { get; }

		public LogLevel MaxLevel { get; }

		/// <summary>
		/// The rule's name: that of its target.
		/// </summary>
		public string Name => Target?.Name ?? LoggerNamePattern;

		/// <summary>
		/// The lowest level the target receives, as NLog names it.
		/// </summary>
		public NLog.LogLevel Level => ToNLogLevel(MinLevel);

		public string LoggerNamePattern { get; set; } = "*";

		public static NLog.LogLevel ToNLogLevel(LogLevel level) => NLog.LogLevel.FromOrdinal((int)level);
	}
}
