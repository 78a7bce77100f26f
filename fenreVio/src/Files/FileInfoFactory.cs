/*
 * Wraps a device path as an IFileInfo. Whether the path is a folder is settled once, at creation,
 * and GetFileAsync and DeleteAsync both branch on that choice. DeleteAsync deletes synchronously
 * and returns a completed task.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using PCLStorage;

namespace fenreVio.Files
{
	/// <summary>
	/// Makes the <see cref="IFileInfo"/> of a path on the device's file system.
	/// </summary>
	public class FileInfoFactory
	{
		public virtual IFileInfo Create(string path) => new LocalFileInfo(path);

		class LocalFileInfo : IFileInfo
		{
			readonly FileSystemInfo info;

			public LocalFileInfo(string path)
			{
				// A path that is not an existing folder, even a missing one, is treated as a file.
				info = Directory.Exists(path) ? (FileSystemInfo)new DirectoryInfo(path) : new FileInfo(path);
			}

			public string Name => info.Name;

			string FullPath => info.FullName;

			public bool IsDirectory => info is DirectoryInfo;

			public DateTime CreationTime => info.CreationTime;

			public DateTime CreationTimeUtc => info.CreationTimeUtc;

			public Task<IFile> GetFileAsync()
			{
				if (IsDirectory)
				{
					throw new InvalidOperationException($"{FullPath} is a folder");
				}

				return FileSystem.Current.GetFileFromPathAsync(FullPath);
			}

			public Task DeleteAsync()
			{
				if (IsDirectory)
				{
					Directory.Delete(FullPath, true);
				}
				else
				{
					File.Delete(FullPath);
				}

				return Task.CompletedTask;
			}
		}
	}
}
