/*
 * Tracks demo mode through a marker file in the asset folder and leaves all storage operations to
 * subclasses. Demo mode counts as on while the marker exists. Enabling creates the marker only
 * after the subclass's integrity check passes. Disabling removes the marker first and then, if
 * asked, the whole asset folder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using fenreVio.Logger;
using Wolf.Core.DemoMode;

namespace Wolf.Core.RetailDemo.Services;

public abstract class DemoModeServiceBase : Progress<FileDownloadProgressEventArgs>, IDemoModeService, IProgress<FileDownloadProgressEventArgs>
{
	protected virtual string EnabledFileName => "enabled";

	protected virtual string EnabledFilePath => CombineFilePath(AssetFolderPath, EnabledFileName);

	protected abstract string LogTag { get; }

	public abstract string AssetFolderPath { get; }

	public abstract string MarketingVideoFolderPath { get; }

	public abstract string MarketingVideoFileName { get; }

	/// <summary>
	/// Re-checks storage on each read rather than caching, so the flag follows the marker file even
	/// if another path creates or deletes it.
	/// </summary>
	public bool IsInDemoMode => DoesFileExistAtLocation(EnabledFilePath);

	public abstract bool DoesRequireDownloadingContent { get; }

	public abstract bool ShouldDemoModeAssetsBeDeleted { get; }

	public void EnableDemoModeIfAssetsIntact()
	{
		Log.Trace(LogTag, "Checking for Demo Mode asset integrity...");
		if (CheckStoredAssetsIntegrity())
		{
			Log.Trace(LogTag, "Demo Mode assets are intact. Enabling...");
			ToggleDemoMode(enable: true);
		}
		else
		{
			Log.Trace(LogTag, "Demo Mode assets are missing or otherwise not intact.");
		}
	}

	public abstract bool CheckStoredAssetsIntegrity();

	/// <summary>
	/// Acts only when the requested state differs from the current one, so repeated calls with the
	/// same value do nothing.
	/// </summary>
	protected virtual void ToggleDemoMode(bool enable)
	{
		if (IsInDemoMode && !enable)
		{
			DeleteFile(EnabledFilePath);
		}
		else if (!IsInDemoMode && enable)
		{
			CreateTextFile(EnabledFilePath, string.Empty, overwriteIfExists: true);
		}
	}

	public void DisableDemoMode(bool deleteAllContent = false)
	{
		// The marker goes first, so a failure while deleting the folder still leaves demo mode
		// off.
		ToggleDemoMode(enable: false);
		if (deleteAllContent)
		{
			DeleteAssetFolder();
		}
	}

	protected abstract void DeleteAssetFolder();

	public virtual List<string> GetStoredAssetList()
	{
		// Returns null rather than an empty list when the folder is missing, so callers can tell
		// "no folder" apart from "empty folder".
		if (!DoesDirectoryExistAtLocation(AssetFolderPath))
		{
			return null;
		}
		return GetFilesInsideDirectory(AssetFolderPath).ToList();
	}

	public bool DoesAssetExist(string assetPath)
	{
		// Suffix match against full paths. A missing folder yields null, and the lifted comparison
		// null > 0 is false, so the result is false rather than an exception.
		return GetStoredAssetList()?.FindAll((string x) => x.EndsWith(assetPath)).Count > 0;
	}

	protected abstract bool DoesFileExistAtLocation(string filePath);

	protected abstract bool DoesDirectoryExistAtLocation(string directoryPath);

	protected abstract IEnumerable<string> GetFilesInsideDirectory(string directoryPath);

	protected abstract string CombineFilePath(params string[] pathParts);

	protected abstract void DeleteFile(string filePath);

	protected abstract void CreateTextFile(string filePath, string contents, bool overwriteIfExists);
}
