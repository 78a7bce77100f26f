// Stand-in for PCLStorage (portable file system API): the option and result enums the app uses.
namespace PCLStorage
{
	/// <summary>
	/// What to do when a file or folder to create already exists.
	/// </summary>
	public enum CreationCollisionOption
	{
		GenerateUniqueName,
		ReplaceExisting,
		OpenIfExists
	}

	/// <summary>
	/// What to do when a move or rename meets an existing file.
	/// </summary>
	public enum NameCollisionOption
	{
		ReplaceExisting
	}

	public enum ExistenceCheckResult
	{
		NotFound,
		FileExists,
		FolderExists
	}

	public enum FileAccess
	{
		Read,
		ReadAndWrite
	}
}
