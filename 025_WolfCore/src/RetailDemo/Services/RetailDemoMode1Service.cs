/*
 * Runs the first retail demo mode on local disk for its base class, supplying file-system
 * primitives, the asset folder under local application data, and the rule for which assets belong
 * to this console. The asset list is downloaded as JSON, written as assets.json in that folder,
 * and read again on each check. An asset counts only when its consoleTypes contain the current
 * machine type's name, ignoring case. Syncing downloads each such asset whole, writes it under its
 * filePath, reports progress per file, and then hands the enabling decision to the base class.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using fenreVio.Logger;
using Newtonsoft.Json;
using Wolf.Core.Services;

namespace Wolf.Core.RetailDemo.Services
{
    /// <summary>
    /// The first retail demo mode, over the device's disk: its asset list (RemoteFileConfiguration) comes from
    /// the product's download server; the assets named for this console type are downloaded into the asset
    /// folder (progress through ProgressChanged), then demo mode is enabled when all of them are there. The
    /// second demo mode's screens (setup, screensaver video) are made with it too.
    /// </summary>
    public class RetailDemoMode1Service : OldDemoModeServiceBase, IOldRetailDemoMode1Service
    {
        private const string AssetsListFileName = "assets.json";
        private static readonly Uri AssetsListUri = new Uri("https://downloads.example/retail-demo-mode/assets.json");
        private readonly ILocalSettings localSettings;
        private readonly Shire.Core.Services.ICurrentConsoleService currentConsoleService;

        public RetailDemoMode1Service(ILocalSettings localSettings, Shire.Core.Services.ICurrentConsoleService currentConsoleService)
        {
            this.localSettings = localSettings;
            this.currentConsoleService = currentConsoleService;
        }

        protected override string LogTag => nameof(RetailDemoMode1Service);
        public override string AssetFolderPath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "RetailDemoMode");
        public override string MarketingVideoFolderPath => AssetFolderPath;
        public override string MarketingVideoFileName => "marketing-video.mp4";
        public override bool DoesRequireDownloadingContent => true;
        public override bool ShouldDemoModeAssetsBeDeleted => false;
        public override bool ShouldUseSmdmAssets => false;

        public bool CanWriteToPersistentFilesDirectory { get; set; } = true;
        /// <summary>
        /// Needs a built-in tablet, a writable files directory and a stored list naming assets for
        /// this console, so it stays false until the list has been synced once.
        /// </summary>
        public bool CanRetailDemoModeBeEnabled => localSettings.IsBuiltIn && CanWriteToPersistentFilesDirectory && IsCurrentConsoleTypeSupported();

        /// <summary>
        /// Null when the console or its info is unknown, and then no console-type match succeeds.
        /// </summary>
        private string ConsoleTypeName => currentConsoleService?.PhysicalConsole?.ConsoleInfo?.MachineType.ToString();

        /// <summary>
        /// The stored asset list names assets for this console's type.
        /// </summary>
        public bool IsCurrentConsoleTypeSupported() => ConsoleTypeName != null && AssetsForConsole(StoredConfiguration()).Any();

        public Uri GetAssetJsonFileUrl() => AssetsListUri;

        private RemoteFileConfiguration StoredConfiguration()
        {
            var path = CombineFilePath(AssetFolderPath, AssetsListFileName);
            // Read on every call, so the answers follow the file as it was last synced; a missing
            // file gives null, which yields no assets.
            return File.Exists(path) ? JsonConvert.DeserializeObject<RemoteFileConfiguration>(File.ReadAllText(path)) : null;
        }

        private IEnumerable<RemoteAsset> AssetsForConsole(RemoteFileConfiguration configuration) =>
            configuration?.assets?.Where(a => a.consoleTypes?.Any(t => string.Equals(t, ConsoleTypeName, StringComparison.OrdinalIgnoreCase)) == true)
            ?? Enumerable.Empty<RemoteAsset>();

        /// <summary>
        /// A missing filePath puts the file directly in the asset folder.
        /// </summary>
        private string AssetPath(RemoteAsset asset) => CombineFilePath(AssetFolderPath, asset.filePath ?? string.Empty, asset.fileName);

        public Dictionary<string, FileDownloadReport> GetStoredAssets() =>
            AssetsForConsole(StoredConfiguration()).Where(a => File.Exists(AssetPath(a))).ToDictionary(a => a.fileName, a =>
            {
                var length = new FileInfo(AssetPath(a)).Length;
                return new FileDownloadReport { ResourceBytes = length, DownloadedBytes = length, DownloadedSuccessfully = true, FilePath = AssetPath(a) };
            });

        public override bool CheckStoredAssetsIntegrity()
        {
            var assets = AssetsForConsole(StoredConfiguration()).ToList();
            // An empty match list counts as not intact.
            return assets.Count > 0 && assets.All(a => File.Exists(AssetPath(a)));
        }

        public async Task<Dictionary<string, FileDownloadReport>> SyncRetailDemoModeFilesFromFeatureFlagAndEnable(CancellationToken cancellationToken = default)
        {
            using (var client = new HttpClient())
            {
                var json = await client.GetStringAsync(GetAssetJsonFileUrl()).ConfigureAwait(false);
                Directory.CreateDirectory(AssetFolderPath);
                // The list is stored before any asset is fetched, so it stays on disk even if a
                // later download throws.
                File.WriteAllText(CombineFilePath(AssetFolderPath, AssetsListFileName), json);
                var reports = new Dictionary<string, FileDownloadReport>();
                foreach (var asset in AssetsForConsole(JsonConvert.DeserializeObject<RemoteFileConfiguration>(json)))
                {
                    // Cancellation is checked only between files; a download already under way
                    // runs to its end.
                    cancellationToken.ThrowIfCancellationRequested();
                    // Asset URLs resolve against the list's address: a relative 'videos/a.mp4'
                    // resolves to retail-demo-mode/videos/a.mp4 on the same server.
                    var bytes = await client.GetByteArrayAsync(new Uri(AssetsListUri, asset.url)).ConfigureAwait(false);
                    Directory.CreateDirectory(Path.GetDirectoryName(AssetPath(asset)));
                    File.WriteAllBytes(AssetPath(asset), bytes);
                    ((IProgress<FileDownloadProgressEventArgs>)this).Report(new FileDownloadProgressEventArgs { Filename = asset.fileName, FileSizeBytes = bytes.Length, DownloadedBytes = bytes.Length });
                    // Every report records success, since any failed fetch or write throws out of
                    // the method before this point.
                    reports[asset.fileName] = new FileDownloadReport { ResourceBytes = bytes.Length, DownloadedBytes = bytes.Length, DownloadedSuccessfully = true, FilePath = AssetPath(asset) };
                }
                // Runs only after every matching asset has been written; the check itself belongs
                // to the base class.
                EnableDemoModeIfAssetsIntact();
                return reports;
            }
        }

        protected override void DeleteAssetFolder()
        {
            if (Directory.Exists(AssetFolderPath))
                Directory.Delete(AssetFolderPath, true);
        }

        protected override bool DoesFileExistAtLocation(string filePath) => File.Exists(filePath);
        protected override bool DoesDirectoryExistAtLocation(string directoryPath) => Directory.Exists(directoryPath);
        protected override IEnumerable<string> GetFilesInsideDirectory(string directoryPath) => Directory.GetFiles(directoryPath, "*", SearchOption.AllDirectories);
        protected override string CombineFilePath(params string[] pathParts) => Path.Combine(pathParts);
        protected override void DeleteFile(string filePath) => File.Delete(filePath);

        /// <summary>
        /// Creates any missing parent folders, and keeps an existing file unless overwriteIfExists
        /// is set.
        /// </summary>
        protected override void CreateTextFile(string filePath, string contents, bool overwriteIfExists)
        {
            if (overwriteIfExists || !File.Exists(filePath))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(filePath));
                File.WriteAllText(filePath, contents);
            }
        }
    }
}
