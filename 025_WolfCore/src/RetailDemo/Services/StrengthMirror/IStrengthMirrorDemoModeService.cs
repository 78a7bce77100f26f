using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Wolf.Core.RetailDemo.Services.StrengthMirror
{
    /// <summary>
    /// The strength mirror's demo mode: its assets are synced from the feature flag's list, then
    /// demo mode is enabled; progress comes through ProgressChanged.
    /// </summary>
    public interface IStrengthMirrorDemoModeService : IOldDemoModeService
    {
        event EventHandler<FileDownloadProgressEventArgs> ProgressChanged;

        bool CheckStoredAssetsIntegrity();

        /// <summary>
        /// The report of each asset by its name; null when the sync could not run.
        /// </summary>
        Task<Dictionary<string, FileDownloadReport>> SyncStrengthMirrorDemoModeFilesFromFeatureFlagAndEnable(CancellationToken cancellationToken = default);
    }
}
