using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Input;
using fenreVio.Logger;
using MvvmCross.Core.ViewModels;
using MvvmCross.FieldBinding;
using MvvmCross.Platform;
using Wolf.Core.Analytics;
using Wolf.Core.RetailDemo.Services;
using Wolf.Core.Services;

namespace Wolf.Core.RetailDemo.ViewModels
{
    /// <summary>
    /// The marketing page of the first retail demo mode: it shows the images of the downloaded demo
    /// assets (header, features, trainers, workout types) and plays the marketing video again.
    /// </summary>
    public abstract class DemoModeMarketingViewModelBase : DemoModeViewModelBase
    {
        public class NavObject
        {
            public bool UseReplayVideoButton { get; set; }
        }

        protected readonly IWolfAnalytics analytics;

        protected bool isNavigatingAway;

        protected ITouchMonitor StrengthMirrorTouchMonitor { get; }

        public ICommand PlayVideoButtonTap { get; }

        /// <summary>
        /// True when the page was opened after the video played, so its button reads "replay".
        /// </summary>
        public readonly INC<bool> ShowVideoButtonAsReplayButton = new NC<bool>();

        public readonly INC<bool> FinishedUpdatingAssets = new NC<bool>();
        public readonly INC<bool> FoundAllAssetsIntact = new NC<bool>();

        public readonly INCList<string> ImagePathsMarketingHeader = new NCList<string>(new List<string>());
        public readonly INCList<string> ImagePathsFeatures = new NCList<string>(new List<string>());
        public readonly INCList<string> ImagePathsTrainers = new NCList<string>(new List<string>());
        public readonly INCList<string> ImagePathsWorkoutTypes = new NCList<string>(new List<string>());

        protected DemoModeMarketingViewModelBase(
            ILocalSettings localSettings,
            IOldDemoModeService demoMode1Service,
            IWolfAnalytics analytics)
            : base(localSettings, demoMode1Service)
        {
            this.analytics = analytics;
            if (Mvx.TryResolve(out ITouchMonitor touchMonitor))
            {
                StrengthMirrorTouchMonitor = touchMonitor;
            }
            PlayVideoButtonTap = new MvxCommand(PlayVideo);
        }

        public void Init(NavObject nav)
        {
            ShowVideoButtonAsReplayButton.Value = nav?.UseReplayVideoButton ?? false;
        }

        public override async Task OnViewShown()
        {
            await base.OnViewShown();
            ImagePathsMarketingHeader.Value.Clear();
            ImagePathsFeatures.Value.Clear();
            ImagePathsTrainers.Value.Clear();
            ImagePathsWorkoutTypes.Value.Clear();
            UpdateAssetPaths();
        }

        /// <summary>
        /// Fills the image lists from the stored demo assets and sets FinishedUpdatingAssets.
        /// </summary>
        protected abstract void UpdateAssetPaths();

        protected abstract void NavigateToAppropriateVideoVM();

        private void PlayVideo()
        {
            if (isNavigatingAway || isDisposed)
            {
                return;
            }
            isNavigatingAway = true;
            NavigateToAppropriateVideoVM();
        }

        /// <summary>
        /// Adds the full path of a stored asset to the list; false when the asset is not on disk.
        /// </summary>
        protected bool UpdateBindableAssetListWithAssetPath(string assetFileName, INCList<string> list)
        {
            if (DemoMode1Service == null || !DemoMode1Service.DoesAssetExist(assetFileName))
            {
                Log.Error(LogTag, $"Demo mode asset {assetFileName} was not found.");
                return false;
            }
            list.Value.Add(Path.Combine(DemoMode1Service.AssetFolderPath, assetFileName));
            return true;
        }

        /// <summary>
        /// As above, the asset counting only when its download finished whole.
        /// </summary>
        protected bool UpdateBindableAssetListWithAssetPath(string assetFileName, INCList<string> list, Dictionary<string, FileDownloadReport> allAssets)
        {
            if (allAssets == null || !allAssets.TryGetValue(assetFileName, out var report) || report == null || !report.DownloadedSuccessfully)
            {
                Log.Error(LogTag, $"Demo mode asset {assetFileName} was not downloaded whole.");
                return false;
            }
            return UpdateBindableAssetListWithAssetPath(assetFileName, list);
        }
    }
}
