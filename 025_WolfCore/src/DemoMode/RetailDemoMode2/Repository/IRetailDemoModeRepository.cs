/*
 * Declares the repository layers for retail demo mode assets. A factory returns the main
 * repository, which reports whether a download is needed, takes a manufacturer and console type
 * through Select, and exposes a single-node repository through Selected. Node repositories are
 * built from an assets list plus that same pair. They give the file paths and names of
 * screensaver, workout and marketing assets, and AreAssetsReady checks them.
 */
using Pelrenia.Core;
using Pelrenia.Core.Console;

namespace Wolf.Core.DemoMode.RetailDemoMode2.Repository
{
    public interface IRetailDemoMode2RepositoryFactory
    {
        IRetailDemoMode2Repository GetMainRepository();
    }

    public interface IRetailDemoMode2Repository
    {
        bool RequiresDownload { get; }
        void Select(Manufacturer manufacturer, ConsoleType consoleType);
        IRetailDemoMode2SingleNodeRepository Selected { get; }
    }

    public interface IRetailDemoMode2SingleNodeRepositoryFactory
    {
        IRetailDemoMode2SingleNodeRepository GetNodeRepository(
            Download.AssetsList assetsList,
            Manufacturer manufacturer,
            ConsoleType consoleType
        );
    }

    public interface IRetailDemoMode2SingleNodeRepository
    {
        Manufacturer Manufacturer { get; }
        ConsoleType ConsoleType { get; }
        string ScreensaverVideoFilePath { get; }
        string WorkoutVideoFilePath { get; }
        string WorkoutDataFilePath { get; }
        string MarketingHeaderFilename { get; }
        string[] MarketingFeaturesFilenames { get; }
        string MarketingTrainersFilename { get; }
        string MarketingWorkoutsFilename { get; }

        bool AreAssetsReady();
    }

    /// <summary>
    /// A separate deletion contract: it can check whether deletion is possible, delete every asset,
    /// or keep only the selected node's assets.
    /// </summary>
    public interface IRetailDemoMode2DeletableRepository
    {
        bool CanDeleteAssets();

        void DeleteAllAssets();

        void DeleteAllAssetsExceptSelected();
    }
}
