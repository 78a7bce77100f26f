using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace fenreVio.Files
{
	public interface IFileService
	{
		/// <summary>
		/// The files and folders in the folder (and, when recursive, in its subfolders); empty when
		/// the folder does not exist.
		/// </summary>
		List<IFileInfo> GetFiles(string path, bool recursive);
	}

	public class FileService : IFileService
	{
		readonly FileInfoFactory fileInfoFactory;

		public FileService(FileInfoFactory fileInfoFactory)
		{
			this.fileInfoFactory = fileInfoFactory;
		}

		public List<IFileInfo> GetFiles(string path, bool recursive)
		{
			if (string.IsNullOrEmpty(path) || !Directory.Exists(path))
			{
				return new List<IFileInfo>();
			}

			var option = recursive ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly;
			return Directory.EnumerateFileSystemEntries(path, "*", option).Select(fileInfoFactory.Create).ToList();
		}
	}
}
