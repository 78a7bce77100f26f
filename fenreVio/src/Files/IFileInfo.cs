using System;
using System.Threading.Tasks;
using PCLStorage;

namespace fenreVio.Files
{
	/// <summary>
	/// A file or folder found by <see cref="IFileService.GetFiles"/>.
	/// </summary>
	public interface IFileInfo
	{
		string Name { get; }

		bool IsDirectory { get; }

		DateTime CreationTime { get; }

		DateTime CreationTimeUtc { get; }

		Task<IFile> GetFileAsync();

		Task DeleteAsync();
	}
}
