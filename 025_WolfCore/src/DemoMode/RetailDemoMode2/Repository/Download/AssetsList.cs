using System.Collections.Generic;
using System.Linq;
using Pelrenia.Core;
using Pelrenia.Core.Console;

namespace Wolf.Core.DemoMode.RetailDemoMode2.Repository.Download
{
    /// <summary>
    /// The demo assets of one manufacturer and console type, as the asset list gives them.
    /// </summary>
    public class AssetsList
    {
        public Manufacturer Manufacturer { get; set; }
        public ConsoleType ConsoleType { get; set; }
        public AssetFile ScreensaverVideo { get; set; }
        public AssetFile WorkoutVideo { get; set; }
        public AssetFile WorkoutData { get; set; }
        public AssetFile MarketingHeader { get; set; }
        public AssetFile[] MarketingFeatures { get; set; }
        public AssetFile MarketingTrainers { get; set; }
        public AssetFile MarketingWorkouts { get; set; }

        /// <summary>
        /// Every file of the node, each once.
        /// </summary>
        public IEnumerable<AssetFile> Files =>
            new[] { ScreensaverVideo, WorkoutVideo, WorkoutData, MarketingHeader, MarketingTrainers, MarketingWorkouts }
                .Concat(MarketingFeatures ?? new AssetFile[0])
                .Where(f => f?.FileName != null);
    }

    /// <summary>
    /// One asset: the name it is stored under and where it is downloaded from.
    /// </summary>
    public class AssetFile
    {
        public string FileName { get; set; }
        public string Url { get; set; }
    }

    /// <summary>
    /// The downloaded asset list: the assets of every manufacturer and console type.
    /// </summary>
    public class AllAssetsList : List<AssetsList>
    {
        /// <summary>
        /// The node of that manufacturer for the console type, else the manufacturer's node for any console
        /// (ConsoleType.Default); null when the list has none.
        /// </summary>
        public AssetsList Find(Manufacturer manufacturer, ConsoleType consoleType) =>
            this.FirstOrDefault(a => a.Manufacturer == manufacturer && a.ConsoleType == consoleType)
            ?? this.FirstOrDefault(a => a.Manufacturer == manufacturer && a.ConsoleType == ConsoleType.Default);
    }
}
