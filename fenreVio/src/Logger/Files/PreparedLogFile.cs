using fenreVio.Files;

namespace fenreVio.Logger.Files
{
	/// <summary>
	/// A log file and the object key it is uploaded under.
	/// </summary>
	public class PreparedLogFile
	{
		public PreparedLogFile(IFileInfo file, string key)
		{
			File = file;
			Key = key;
		}

		public IFileInfo File { get; }

		public string Key { get; }
	}
}
