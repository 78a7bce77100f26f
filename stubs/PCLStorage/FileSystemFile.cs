// Stand-in for PCLStorage (portable file system API): a file, over System.IO.
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace PCLStorage
{
	public interface IFile
	{
		string Name { get; }

		string Path { get; }

		Task<Stream> OpenAsync(FileAccess fileAccess, CancellationToken cancellationToken = default(CancellationToken));

		Task DeleteAsync(CancellationToken cancellationToken = default(CancellationToken));

		Task MoveAsync(string newPath, NameCollisionOption collisionOption = NameCollisionOption.ReplaceExisting, CancellationToken cancellationToken = default(CancellationToken));

		Task RenameAsync(string newName, NameCollisionOption collisionOption = NameCollisionOption.ReplaceExisting, CancellationToken cancellationToken = default(CancellationToken));
	}

	public class FileSystemFile : IFile
	{
		public FileSystemFile(string path)
		{
			Path = path;
		}

		public string Name => System.IO.Path.GetFileName(Path);

		public string Path { get; private set; }

		public Task<Stream> OpenAsync(FileAccess fileAccess, CancellationToken cancellationToken = default(CancellationToken))
		{
			// Unlike PCLStorage, whose file methods first move off the calling thread, this stub
			// opens the stream synchronously on the caller's thread and returns an already
			// completed task.
			cancellationToken.ThrowIfCancellationRequested();
			Stream stream = fileAccess == FileAccess.Read
				? new FileStream(Path, FileMode.Open, System.IO.FileAccess.Read, FileShare.ReadWrite)
				: new FileStream(Path, FileMode.OpenOrCreate, System.IO.FileAccess.ReadWrite, FileShare.ReadWrite);
			return Task.FromResult(stream);
		}

		public Task DeleteAsync(CancellationToken cancellationToken = default(CancellationToken))
		{
			cancellationToken.ThrowIfCancellationRequested();
			if (!File.Exists(Path))
			{
				throw new FileNotFoundException("File not found", Path);
			}

			File.Delete(Path);
			return Task.CompletedTask;
		}

		public Task MoveAsync(string newPath, NameCollisionOption collisionOption = NameCollisionOption.ReplaceExisting, CancellationToken cancellationToken = default(CancellationToken))
		{
			cancellationToken.ThrowIfCancellationRequested();
			if (File.Exists(newPath))
			{
				File.Delete(newPath);
			}

			File.Move(Path, newPath);
			Path = newPath;
			return Task.CompletedTask;
		}

		/// <summary>
		/// The same file under another name, in its folder.
		/// </summary>
		public Task RenameAsync(string newName, NameCollisionOption collisionOption = NameCollisionOption.ReplaceExisting, CancellationToken cancellationToken = default(CancellationToken))
		{
			return MoveAsync(System.IO.Path.Combine(System.IO.Path.GetDirectoryName(Path), newName), collisionOption, cancellationToken);
		}
	}

	public static class FileExtensions
	{
		public static async Task<string> ReadAllTextAsync(this IFile file)
		{
			using (var stream = await file.OpenAsync(FileAccess.Read).ConfigureAwait(false))
			using (var reader = new StreamReader(stream))
			{
				return await reader.ReadToEndAsync().ConfigureAwait(false);
			}
		}

		/// <summary>
		/// Replaces the file's content with the text (a null text empties the file).
		/// </summary>
		public static async Task WriteAllTextAsync(this IFile file, string contents)
		{
			using (var stream = await file.OpenAsync(FileAccess.ReadAndWrite).ConfigureAwait(false))
			{
				stream.SetLength(0);
				using (var writer = new StreamWriter(stream))
				{
					await writer.WriteAsync(contents ?? string.Empty).ConfigureAwait(false);
				}
			}
		}
	}
}
