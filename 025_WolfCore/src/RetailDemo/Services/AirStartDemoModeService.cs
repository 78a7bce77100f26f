/*
 * Keeps retail demo mode on or off through a marker file named "enabled" inside the asset folder,
 * so demo mode is on exactly when that file exists. Turning it on is gated by a subclass integrity
 * check, and turning it off can also delete the whole asset folder. All file-system work is
 * abstract, so each subclass supplies its own platform I/O. The base type is
 * Progress<FileDownloadProgressEventArgs>, so instances can report download progress. The small
 * data classes below describe remote asset configuration, download progress and per-file download
 * results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using fenreVio.Logger;
using Newtonsoft.Json;

namespace Wolf.Core.RetailDemo.Services
{
	public abstract class OldDemoModeServiceBase : Progress<FileDownloadProgressEventArgs>, IOldDemoModeService
	{
		protected abstract string LogTag { get; }

		public abstract string AssetFolderPath { get; }
		public abstract string MarketingVideoFolderPath { get; }
		public abstract string MarketingVideoFileName { get; }

		public abstract bool DoesRequireDownloadingContent { get; }
		public abstract bool ShouldDemoModeAssetsBeDeleted { get; }
		public abstract bool ShouldUseSmdmAssets { get; }

		protected virtual string EnabledFileName => "enabled";
		protected virtual string EnabledFilePath => CombineFilePath(AssetFolderPath, EnabledFileName);

		/// <summary>
		/// Reads the file system on every access, so no in-memory flag can drift from the marker
		/// file.
		/// </summary>
		public bool IsInDemoMode => DoesFileExistAtLocation(EnabledFilePath);

		public void EnableDemoModeIfAssetsIntact()
		{
			Log.Trace(LogTag, $"Checking for Demo Mode asset integrity...");

			var areAssetsIntact = CheckStoredAssetsIntegrity();

			if (areAssetsIntact)
			{
				Log.Trace(LogTag, $"Demo Mode assets are intact. Enabling...");
				ToggleDemoMode(true);
			}
			else
			{
				Log.Trace(LogTag, $"Demo Mode assets are missing or otherwise not intact.");
			}
		}

		/// <summary>
		/// Acts only when the requested state differs from the current one, so repeated calls do
		/// nothing; the marker is created empty, overwriting any existing file.
		/// </summary>
		protected virtual void ToggleDemoMode(bool enable)
		{
			if (IsInDemoMode && !enable)
			{
				DeleteFile(EnabledFilePath);
			}
			else if (!IsInDemoMode && enable)
			{
				CreateTextFile(EnabledFilePath, string.Empty, true);
			}
		}

		/// <summary>
		/// The marker is removed first, so demo mode reads as off whether or not the asset folder
		/// is then deleted.
		/// </summary>
		public void DisableDemoMode(bool deleteAllContent = false)
		{
			ToggleDemoMode(false);
			
			if (deleteAllContent)
			{
				DeleteAssetFolder();
			}
		}

		/// <summary>
		/// Returns null, not an empty list, when the asset folder does not exist.
		/// </summary>
		public virtual List<string> GetStoredAssetList()
		{
			if (!DoesDirectoryExistAtLocation(AssetFolderPath))
			{
				return null;
			}

			return GetFilesInsideDirectory(AssetFolderPath).ToList();
		}

		/// <summary>
		/// Matches by suffix: "video.mp4" matches ".../assets/video.mp4" but also
		/// ".../myvideo.mp4". When the folder is missing the list is null, and the lifted
		/// comparison null &gt; 0 yields false.
		/// </summary>
		public bool DoesAssetExist(string assetPath)
		{
			var assetList = GetStoredAssetList();

			return assetList?
				.FindAll(x => x.EndsWith(assetPath))
				.Count > 0;
		}

		public abstract bool CheckStoredAssetsIntegrity();

		protected abstract void DeleteAssetFolder();

		protected abstract bool DoesFileExistAtLocation(string filePath);
		protected abstract bool DoesDirectoryExistAtLocation(string directoryPath);
		protected abstract IEnumerable<string> GetFilesInsideDirectory(string directoryPath);
		protected abstract string CombineFilePath(params string[] pathParts);
		protected abstract void DeleteFile(string filePath);
		protected abstract void CreateTextFile(string filePath, string contents, bool overwriteIfExists);
	}

	public class RemoteFileConfiguration
	{
		public IList<RemoteAsset> assets { get; set; }
	}

	public class RemoteAsset
	{
		public IList<string> consoleTypes { get; set; }
		public string fileName { get; set; }
		public string url { get; set; }
		public string filePath { get; set; }
	}

	public class FileDownloadProgressEventArgs : EventArgs
	{
		public string Filename { get; set; }
		public long FileSizeBytes { get; set; }
		public long DownloadedBytes { get; set; }
	}

	public class FileDownloadReport
	{
		public long ResourceBytes { get; set; }
		public long DownloadedBytes { get; set; }
		public bool DownloadedSuccessfully { get; set; }
		public string FilePath { get; set; }
	}
}
