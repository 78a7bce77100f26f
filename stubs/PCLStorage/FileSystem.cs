// Stand-in for PCLStorage (portable file system API): the file system entry point, over System.IO.
using System;
using System.Threading;
using System.Threading.Tasks;

namespace PCLStorage
{
	public interface IFileSystem
	{
		/// <summary>
		/// The app's local storage folder.
		/// </summary>
		IFolder LocalStorage { get; }

		/// <summary>
		/// The file at the path, or null when there is none.
		/// </summary>
		Task<IFile> GetFileFromPathAsync(string path, CancellationToken cancellationToken = default(CancellationToken));
	}

	public static class FileSystem
	{
		static readonly Lazy<IFileSystem> current = new Lazy<IFileSystem>(() => new DesktopFileSystem());

		public static IFileSystem Current => current.Value;
	}

	/// <summary>
	/// Local storage is the user's local application data folder.
	/// </summary>
	public class DesktopFileSystem : IFileSystem
	{
		public IFolder LocalStorage { get; } = new FileSystemFolder(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create));

		public Task<IFile> GetFileFromPathAsync(string path, CancellationToken cancellationToken = default(CancellationToken))
		{
			cancellationToken.ThrowIfCancellationRequested();
			IFile file = System.IO.File.Exists(path) ? new FileSystemFile(path) : null;
			return Task.FromResult(file);
		}
	}
}
