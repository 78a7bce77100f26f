namespace fenreVio.Logger
{
	/// <summary>
	/// Severity of a log line, lowest first; the order matches NLog's level ordinals.
	/// </summary>
	public enum LogLevel
	{
		Trace,
		Debug,
		Info,
		Warn,
		Error,
		Fatal
	}
}
