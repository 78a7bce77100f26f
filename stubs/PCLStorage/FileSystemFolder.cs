// Stand-in for PCLStorage (portable file system API): a folder, over System.IO.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace PCLStorage
{
	public interface IFolder
	{
		string Name { get; }

		string Path { get; }

		/// <summary>
		/// Creates a file; the name may be a relative or an absolute path.
		/// </summary>
		Task<IFile> CreateFileAsync(string desiredName, CreationCollisionOption option, CancellationToken cancellationToken = default(CancellationToken));

		/// <summary>
		/// The existing file; throws FileNotFoundException when there is none.
		/// </summary>
		Task<IFile> GetFileAsync(string name, CancellationToken cancellationToken = default(CancellationToken));

		Task<IList<IFile>> GetFilesAsync(CancellationToken cancellationToken = default(CancellationToken));

		Task<IFolder> CreateFolderAsync(string desiredName, CreationCollisionOption option, CancellationToken cancellationToken = default(CancellationToken));

		Task<ExistenceCheckResult> CheckExistsAsync(string name, CancellationToken cancellationToken = default(CancellationToken));
	}

	public class FileSystemFolder : IFolder
	{
		public FileSystemFolder(string path)
		{
			Path = path;
			Name = System.IO.Path.GetFileName(path.TrimEnd(System.IO.Path.DirectorySeparatorChar));
		}

		public string Name { get; }

		public string Path { get; }

		public Task<IFile> CreateFileAsync(string desiredName, CreationCollisionOption option, CancellationToken cancellationToken = default(CancellationToken))
		{
			// As with the file methods, the folder work here runs synchronously on the caller's
			// thread, and the task comes back already completed, where PCLStorage first switches
			// off the calling thread.
			cancellationToken.ThrowIfCancellationRequested();
			var path = UniquePathIfNeeded(System.IO.Path.Combine(Path, desiredName), option, File.Exists);
			var directory = System.IO.Path.GetDirectoryName(path);
			if (!string.IsNullOrEmpty(directory))
			{
				Directory.CreateDirectory(directory);
			}

			if (!File.Exists(path) || option == CreationCollisionOption.ReplaceExisting)
			{
				using (File.Create(path))
				{
				}
			}

			return Task.FromResult<IFile>(new FileSystemFile(path));
		}

		public Task<IFile> GetFileAsync(string name, CancellationToken cancellationToken = default(CancellationToken))
		{
			cancellationToken.ThrowIfCancellationRequested();
			var path = System.IO.Path.Combine(Path, name);
			if (!File.Exists(path))
			{
				throw new FileNotFoundException("File not found", path);
			}

			return Task.FromResult<IFile>(new FileSystemFile(path));
		}

		public Task<IList<IFile>> GetFilesAsync(CancellationToken cancellationToken = default(CancellationToken))
		{
			cancellationToken.ThrowIfCancellationRequested();
			IList<IFile> files = Directory.Exists(Path)
				? Directory.GetFiles(Path).Select(x => (IFile)new FileSystemFile(x)).ToList()
				: new List<IFile>();
			return Task.FromResult(files);
		}

		public Task<IFolder> CreateFolderAsync(string desiredName, CreationCollisionOption option, CancellationToken cancellationToken = default(CancellationToken))
		{
			cancellationToken.ThrowIfCancellationRequested();
			var path = UniquePathIfNeeded(System.IO.Path.Combine(Path, desiredName), option, Directory.Exists);
			if (option == CreationCollisionOption.ReplaceExisting && Directory.Exists(path))
			{
				Directory.Delete(path, true);
			}

			Directory.CreateDirectory(path);
			return Task.FromResult<IFolder>(new FileSystemFolder(path));
		}

		public Task<ExistenceCheckResult> CheckExistsAsync(string name, CancellationToken cancellationToken = default(CancellationToken))
		{
			cancellationToken.ThrowIfCancellationRequested();
			var path = System.IO.Path.Combine(Path, name);
			var result = File.Exists(path)
				? ExistenceCheckResult.FileExists
				: (Directory.Exists(path) ? ExistenceCheckResult.FolderExists : ExistenceCheckResult.NotFound);
			return Task.FromResult(result);
		}

		/// <summary>
		/// The path to create at: with GenerateUniqueName an existing name gets " (2)", " (3)" ...
		/// before its extension.
		/// </summary>
		static string UniquePathIfNeeded(string path, CreationCollisionOption option, Func<string, bool> exists)
		{
			if (!exists(path))
			{
				return path;
			}

			switch (option)
			{
				case CreationCollisionOption.GenerateUniqueName:
					var directory = System.IO.Path.GetDirectoryName(path) ?? string.Empty;
					var name = System.IO.Path.GetFileNameWithoutExtension(path);
					var extension = System.IO.Path.GetExtension(path);
					for (var i = 2; ; i++)
					{
						var candidate = System.IO.Path.Combine(directory, $"{name} ({i}){extension}");
						if (!exists(candidate))
						{
							return candidate;
						}
					}
				default:
					return path;
			}
		}
	}
}
