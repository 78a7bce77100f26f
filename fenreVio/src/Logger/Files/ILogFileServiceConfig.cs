namespace fenreVio.Logger.Files
{
	/// <summary>
	/// Where the app's logs are and how long and how big they may grow.
	/// </summary>
	public interface ILogFileServiceConfig
	{
		string LogDirPath { get; }

		double MaxLogFolderSizeMB { get; }

		int MaxDaysToKeepLogs { get; }

		/// <summary>
		/// The update app's log folder, cleaned with the app's; empty when there is none.
		/// </summary>
		string EruLogPath { get; }
	}
}
