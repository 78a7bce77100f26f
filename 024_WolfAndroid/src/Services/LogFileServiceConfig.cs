using Java.IO;
using fenreVio.Logger;
using fenreVio.Logger.Files;

namespace Wolf.Android.Services
{
	/// <summary>
	/// Logs are capped at 250 MB and 4 days. The update app's log path is set only if its folder
	/// exists when this object is built.
	/// </summary>
	public class LogFileServiceConfig : ILogFileServiceConfig
	{
		public string LogDirPath { get; }
		
		public double MaxLogFolderSizeMB => 250;
		
		public int MaxDaysToKeepLogs => 4;

		public string EruLogPath { get; private set; }

		private readonly string CustomLogTag = "Setup";

		public LogFileServiceConfig(string logDirPath, string eruLogFolder)
		{
			LogDirPath = logDirPath;
			EruLogPath = TryGetEruLogPath(eruLogFolder);
		}

		/// <summary>
		/// Tries to get the path to the eru log folder. If the folder is not found, it will be an empty string.
		/// </summary>
		/// <param name="eruLogFolder"></param>
		/// <returns>String path for eru log folder or an empty string if the folder can't be located.</returns>
		private string TryGetEruLogPath(string eruLogFolder)
		{
			// An empty string stands for "folder not found". A missing folder and a failed check
			// give the same result.
			var eruLogPath = string.Empty;
			try
			{
				var eruFile = new Java.IO.File(eruLogFolder);
				if (eruFile.Exists() && eruFile.IsDirectory)
				{
					eruLogPath = eruLogFolder;
				}
			}
			catch (System.Exception e)
			{
				Log.Error(CustomLogTag, $"LogFileServiceConfig - failed to check for existing eruLogFolder folder.", e);
			}

			return eruLogPath;
		}
	}
}
