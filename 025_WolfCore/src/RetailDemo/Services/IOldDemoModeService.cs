/*
 * Declares the older demo mode contracts. The base service receives file download progress through
 * IProgress and exposes asset and marketing video paths, demo state flags, a stored asset list and
 * existence checks. It can disable demo mode, optionally deleting all content, or enable it if the
 * assets are intact. The retail variant adds console support checks, a progress event, an
 * integrity check, the asset JSON URL, and a cancellable async sync from a feature flag that
 * returns download reports keyed by string.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using fenreVio.Api.DataObjects;
using MvvmCross.Plugins.Messenger;
using MvvmCross.Core.ViewModels;
using Shire.Core;
using Wolf.Core.Hollywood.Services;
using Wolf.Core.Services;

namespace Wolf.Core.RetailDemo.Services
{
	public interface IOldDemoModeService : IProgress<FileDownloadProgressEventArgs>
	{
		string AssetFolderPath { get; }
		string MarketingVideoFolderPath { get; }
		string MarketingVideoFileName { get; }
		bool IsInDemoMode { get; }
		bool DoesRequireDownloadingContent { get; }
		bool ShouldDemoModeAssetsBeDeleted { get; }
		bool ShouldUseSmdmAssets { get; }
		void DisableDemoMode(bool deleteAllContent = false);
        void EnableDemoModeIfAssetsIntact();
		List<string> GetStoredAssetList();

		bool DoesAssetExist(string assetPath);
	}

	public interface IOldRetailDemoMode1Service : IOldDemoModeService
	{
		bool CanRetailDemoModeBeEnabled { get; }
		bool IsCurrentConsoleTypeSupported();
		bool CanWriteToPersistentFilesDirectory { get; set; }
		event EventHandler<FileDownloadProgressEventArgs> ProgressChanged;
		bool CheckStoredAssetsIntegrity();
		Uri GetAssetJsonFileUrl();
		Dictionary<string, FileDownloadReport> GetStoredAssets();
	    Task<Dictionary<string, FileDownloadReport>> SyncRetailDemoModeFilesFromFeatureFlagAndEnable(System.Threading.CancellationToken cancellationToken = default);
    }
}
