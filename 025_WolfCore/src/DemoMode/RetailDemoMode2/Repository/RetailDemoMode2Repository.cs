using System;
using System.IO;
using System.Linq;
using fenreVio.Logger;
using Newtonsoft.Json;
using Pelrenia.Core;
using Pelrenia.Core.Console;
using Wolf.Core.DemoMode.RetailDemoMode2.Repository.Download;
using Wolf.Core.Util.Downloader;

namespace Wolf.Core.DemoMode.RetailDemoMode2.Repository
{
    /// <summary>
    /// The demo assets on the device: the downloaded asset list (assets.json) and, per manufacturer and
    /// console type, a folder holding that node's files. The main repository is the only one.
    /// </summary>
    public class RetailDemoMode2Repository : IRetailDemoMode2RepositoryFactory, IRetailDemoMode2Repository,
        IRetailDemoMode2DeletableRepository, IRetailDemoMode2SingleNodeRepositoryFactory
    {
        private const string LogTag = nameof(RetailDemoMode2Repository);

        /// <summary>
        /// The asset list on the product's download server.
        /// </summary>
        public static readonly Uri AssetsListUri = new Uri("https://downloads.example/retail-demo-mode-2/assets.json");

        private readonly IFileSystem fileSystem;

        public RetailDemoMode2Repository(IFileSystem fileSystem)
            : this(fileSystem, Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "RetailDemoMode2"))
        {
        }

        public RetailDemoMode2Repository(IFileSystem fileSystem, string rootFolder)
        {
            this.fileSystem = fileSystem;
            RootFolder = rootFolder;
        }

        public string RootFolder { get; }
        public string AssetsListPath => Path.Combine(RootFolder, "assets.json");
        public string NodeFolder(Manufacturer manufacturer, ConsoleType consoleType) => Path.Combine(RootFolder, $"{manufacturer}-{consoleType}");

        public IRetailDemoMode2Repository GetMainRepository() => this;

        public IRetailDemoMode2SingleNodeRepository Selected { get; private set; }

        /// <summary>
        /// Nothing selected yet, or the selected node's files are not all on the device.
        /// </summary>
        public bool RequiresDownload => Selected?.AreAssetsReady() != true;

        public void Select(Manufacturer manufacturer, ConsoleType consoleType)
        {
            Selected = GetNodeRepository(StoredAssetsList(), manufacturer, consoleType);
        }

        /// <summary>
        /// The stored list's node for the pair; the assets list given is the whole list (null: none stored). The node is kept under
        /// the list's console type (the manufacturer's Default node serves every console).
        /// </summary>
        public IRetailDemoMode2SingleNodeRepository GetNodeRepository(AssetsList assetsList, Manufacturer manufacturer, ConsoleType consoleType) =>
            new NodeRepository(fileSystem, NodeFolder(manufacturer, assetsList?.ConsoleType ?? consoleType), manufacturer, assetsList?.ConsoleType ?? consoleType, assetsList);

        private IRetailDemoMode2SingleNodeRepository GetNodeRepository(AllAssetsList all, Manufacturer manufacturer, ConsoleType consoleType) =>
            GetNodeRepository(all?.Find(manufacturer, consoleType), manufacturer, consoleType);

        public AllAssetsList StoredAssetsList()
        {
            try
            {
                return fileSystem.FileExists(AssetsListPath) ? JsonConvert.DeserializeObject<AllAssetsList>(fileSystem.ReadAllText(AssetsListPath)) : null;
            }
            catch (Exception ex)
            {
                Log.Error(LogTag, "The stored asset list could not be read.", ex);
                return null;
            }
        }

        public bool CanDeleteAssets() => fileSystem.DirectoryExists(RootFolder);

        public void DeleteAllAssets()
        {
            if (CanDeleteAssets())
                fileSystem.DeleteDirectory(RootFolder, true);
            Selected = null;
        }

        public void DeleteAllAssetsExceptSelected()
        {
            if (!CanDeleteAssets())
                return;
            var keep = Selected == null ? null : NodeFolder(Selected.Manufacturer, Selected.ConsoleType);
            foreach (var folder in fileSystem.GetDirectories(RootFolder).Where(f => f != keep))
                fileSystem.DeleteDirectory(folder, true);
        }

        private sealed class NodeRepository : IRetailDemoMode2SingleNodeRepository
        {
            private readonly IFileSystem fileSystem;
            private readonly string folder;
            private readonly AssetsList assets;

            public NodeRepository(IFileSystem fileSystem, string folder, Manufacturer manufacturer, ConsoleType consoleType, AssetsList assets)
            {
                this.fileSystem = fileSystem;
                this.folder = folder;
                this.assets = assets;
                Manufacturer = manufacturer;
                ConsoleType = consoleType;
            }

            public Manufacturer Manufacturer { get; }
            public ConsoleType ConsoleType { get; }

            private string PathOf(AssetFile file) => file?.FileName == null ? null : Path.Combine(folder, file.FileName);

            public string ScreensaverVideoFilePath => PathOf(assets?.ScreensaverVideo);
            public string WorkoutVideoFilePath => PathOf(assets?.WorkoutVideo);
            public string WorkoutDataFilePath => PathOf(assets?.WorkoutData);
            public string MarketingHeaderFilename => PathOf(assets?.MarketingHeader);
            public string[] MarketingFeaturesFilenames => (assets?.MarketingFeatures ?? new AssetFile[0]).Select(PathOf).ToArray();
            public string MarketingTrainersFilename => PathOf(assets?.MarketingTrainers);
            public string MarketingWorkoutsFilename => PathOf(assets?.MarketingWorkouts);

            /// <summary>
            /// The list names this node and each of its files is on the device.
            /// </summary>
            public bool AreAssetsReady() => assets != null && assets.Files.All(f => fileSystem.FileExists(PathOf(f)));
        }
    }
}
