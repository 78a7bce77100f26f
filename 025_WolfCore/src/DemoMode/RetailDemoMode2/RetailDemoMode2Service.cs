/*
 * Runs the second retail demo mode as a loop driven by the screens it opens. Entering picks a
 * manufacturer, selects that node in the main repository, downloads its files when they are
 * missing, selects it again, stores the flag and opens the screensaver. The screensaver and
 * marketing view models call back into the service through their delegate interfaces: a touch
 * opens marketing, and marketing's menu returns to the screensaver or starts the workout. The
 * settings' demo flag and selected manufacturer are the shared state. The constructor and
 * ResumeDemoMode select from them again after a restart, and both exit paths clear the flag before
 * going to the welcome screen.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using fenreVio.Logger;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using Pelrenia.Core;
using Shire.Core.ShireMvx;
using Wolf.Core.DemoMode.RetailDemoMode2.Repository;
using Wolf.Core.DemoMode.RetailDemoMode2.Repository.Download;
using Wolf.Core.DemoMode.RetailDemoMode2.Services;
using Wolf.Core.DemoMode.RetailDemoMode2.Workout;
using Wolf.Core.RetailDemo.Services;
using Wolf.Core.RetailDemo.ViewModels;
using Wolf.Core.Services;
using Wolf.Core.Util.Downloader;
using Wolf.Core.ViewModels;
using Wolf.Core.ViewModels.Onboarding;

namespace Wolf.Core.DemoMode.RetailDemoMode2
{
    /// <summary>
    /// The second retail demo mode of a built-in console. Entering asks for the manufacturer, downloads that
    /// node's assets when they are not on the device, stores the demo flag and shows the screensaver. Its loop:
    /// the screensaver video plays over and over; a touch opens the marketing page, whose menu returns to the
    /// screensaver, starts the demo workout or exits. Exiting (asked first) clears the flag, deletes the assets
    /// when asked to, and goes back to the start.
    /// </summary>
    public class RetailDemoMode2Service : MvxNavigatingObject, IDemoModeService, RetailDemoMode2MarketingViewModel.IDelegate, DemoModeVideoViewModel.IDelegate
    {
        private const string LogTag = nameof(RetailDemoMode2Service);
        private readonly ILocalSettings localSettings;
        private readonly IRetailDemoMode2Settings settings;
        private readonly IRetailDemoMode2Repository repository;
        private readonly IRetailDemoMode2DownloaderFactory downloaderFactory;
        private readonly IDialogPresenter dialogPresenter;
        private readonly Shire.Core.Services.ICurrentConsoleService currentConsoleService;
        private readonly IStartWorkoutService startWorkoutService;
        private readonly IFileSystem fileSystem;

        public RetailDemoMode2Service(ILocalSettings localSettings, IRetailDemoMode2Settings settings, IRetailDemoMode2RepositoryFactory repositories,
            IRetailDemoMode2DownloaderFactory downloaderFactory, IDialogPresenter dialogPresenter, Shire.Core.Services.ICurrentConsoleService currentConsoleService,
            IStartWorkoutService startWorkoutService, IFileSystem fileSystem)
        {
            this.localSettings = localSettings;
            this.settings = settings;
            this.downloaderFactory = downloaderFactory;
            this.dialogPresenter = dialogPresenter;
            this.currentConsoleService = currentConsoleService;
            this.startWorkoutService = startWorkoutService;
            this.fileSystem = fileSystem;
            // Only the main repository is used, and its Selected node is where every screen below
            // reads its file paths.
            repository = repositories.GetMainRepository();
            // A stored flag means the device was left in demo mode, so the node is selected at
            // once; otherwise Selected stays null until entering.
            if (settings.IsInDemoMode)
                repository.Select(settings.SelectedManufacturer, CurrentConsoleType);
        }

        /// <summary>
        /// Falls back to ConsoleType.Default when the physical console or its info is unknown; the
        /// repository still prefers the stored list's console type when it has one.
        /// </summary>
        private ConsoleType CurrentConsoleType => currentConsoleService?.PhysicalConsole?.ConsoleInfo?.MachineType ?? ConsoleType.Default;

        public string Id => "RetailDemoMode2";
        public bool IsInDemoMode => settings.IsInDemoMode;
        public bool RequiresDownload => repository.RequiresDownload;

        /// <summary>
        /// A console's own tablet (a store's floor model) may show the demo.
        /// </summary>
        public bool CanEnterDemoMode() => localSettings.IsBuiltIn;

        public async Task EnterDemoModeAsync()
        {
            try
            {
                var manufacturer = await new PromptForManufacturerPresenter(dialogPresenter).PromptAsync().ConfigureAwait(false);
                repository.Select(manufacturer, CurrentConsoleType);
                if (!repository.Selected.AreAssetsReady())
                {
                    await new DownloadProgressViewPresenter(repository.Selected, downloaderFactory).ShowDownloadProgressAsync().ConfigureAwait(false);
                    // Selects again after the download: the node made before it holds the list
                    // that was read from disk at that time, possibly none, so its paths and
                    // readiness would not reflect the newly stored list.
                    repository.Select(manufacturer, CurrentConsoleType);
                }
                // The flag and manufacturer are written only once the node is ready or downloaded,
                // so a cancel or failure before this point leaves the stored settings unchanged.
                settings.SetIsInDemoModeWithSelectedManufacturer(manufacturer);
                Log.Trace(LogTag, $"Retail demo mode entered for {manufacturer} {CurrentConsoleType}.");
                ShowScreensaver();
            }
            catch (OperationCanceledException)
            {
                Log.Trace(LogTag, "Entering retail demo mode was canceled.");
            }
            catch (Exception ex)
            {
                // The setup screen has offered retry or exit and gone back already.
                Log.Error(LogTag, "Retail demo mode could not be entered.", ex);
            }
        }

        /// <summary>
        /// Used when the app starts again in demo mode. The stored manufacturer's node must still
        /// have all its files; otherwise demo mode is left through the forced path, which asks
        /// nothing and deletes nothing.
        /// </summary>
        public void ResumeDemoMode()
        {
            repository.Select(settings.SelectedManufacturer, CurrentConsoleType);
            if (repository.Selected.AreAssetsReady())
                ShowScreensaver();
            else
                ForceExitDemoMode();
        }

        public async Task ExitDemoModeAsync()
        {
            // A canceled prompt throws here and leaves the device in demo mode.
            var deleteAssets = await new PromptToExitDemoModePresenter(dialogPresenter).PromptAsync().ConfigureAwait(false);
            // The flag is cleared before any deletion, so an exception while deleting still leaves
            // the device out of demo mode.
            settings.SetIsInDemoModeFalse();
            if (deleteAssets)
                DeleteAllAssets();
            Log.Trace(LogTag, "Retail demo mode exited" + (deleteAssets ? ", its assets deleted." : "."));
            ReturnToStart();
        }

        public void ForceExitDemoMode()
        {
            settings.SetIsInDemoModeFalse();
            ReturnToStart();
        }

        /// <summary>
        /// Both deletion calls go through the deletable interface; a repository without it reports
        /// false and deletes nothing.
        /// </summary>
        public bool CanDeleteAssets() => (repository as IRetailDemoMode2DeletableRepository)?.CanDeleteAssets() == true;

        public void DeleteAllAssets() => (repository as IRetailDemoMode2DeletableRepository)?.DeleteAllAssets();

        /// <summary>
        /// Ignored once demo mode has been left, so a workout ending after an exit does not bring
        /// the screensaver back.
        /// </summary>
        public void DemoWorkoutCompleted()
        {
            if (IsInDemoMode)
                ShowScreensaver();
        }

        /// <summary>
        /// Clearing the navigation stack leaves no demo screen to go back to.
        /// </summary>
        private void ReturnToStart() =>
            InvokeOnMainThread(() => ShowViewModel<WelcomeViewModel>(null, ShireViewParams.ClearStackToRequested()));

        private void ShowScreensaver()
        {
            var node = repository.Selected;
            // The screensaver's view model takes this service as its delegate: a touch comes back here.
            Mvx.RegisterSingleton<DemoModeVideoViewModel.IDelegate>(this);
            // The looped screensaver replaces the whole stack and hides its skip and volume
            // buttons. It starts at the stored volume, and changes come back through
            // ScreensaverVolumeChanged.
            InvokeOnMainThread(() => ShowViewModel<RetailDemoModeVideoViewModel>(new DemoModeVideoViewModel.NavObject
            {
                VideoFilePath = node.ScreensaverVideoFilePath,
                LoopVideo = true,
                HideSkipButton = true,
                HideVolumeButton = true,
                InitialVolume = settings.ScreensaverVolume
            }, ShireViewParams.ClearStackToRequested()));
        }

        private void ShowMarketing()
        {
            var node = repository.Selected;
            // The four feature slots are filled from the node's list in order, and
            // ElementAtOrDefault leaves unused slots null: two features leave slots three and four
            // null.
            var features = node.MarketingFeaturesFilenames;
            // Pushed onto the stack without clearing it, unlike the screensaver.
            InvokeOnMainThread(() => ShowViewModel<RetailDemoMode2MarketingViewModel>(new RetailDemoMode2MarketingViewModel.NavObject
            {
                ImagePathMarketingHeader = node.MarketingHeaderFilename,
                ImagePathFeature1 = features.ElementAtOrDefault(0),
                ImagePathFeature2 = features.ElementAtOrDefault(1),
                ImagePathFeature3 = features.ElementAtOrDefault(2),
                ImagePathFeature4 = features.ElementAtOrDefault(3),
                ImagePathTrainers = node.MarketingTrainersFilename,
                ImagePathWorkoutTypes = node.MarketingWorkoutsFilename,
                VideoPathScreenSaver = node.ScreensaverVideoFilePath
            }));
        }

        #region The screensaver's delegate

        /// <summary>
        /// Reports the touch as handled after opening marketing.
        /// </summary>
        public Task<bool> ScreenTouched()
        {
            ShowMarketing();
            return Task.FromResult(true);
        }

        public void ScreensaverVolumeChanged(float volume) => settings.ScreensaverVolume = volume;

        #endregion

        #region The marketing page's delegate

        /// <summary>
        /// Each run builds a new presenter and local workout service over the currently selected
        /// node, starting at the screensaver's stored volume.
        /// </summary>
        public Task<bool> RepeatWorkout() =>
            new RetailDemoMode2WorkoutPresenter(currentConsoleService, startWorkoutService,
                    new RetailDemoMode2LocalWorkoutService(fileSystem, repository.Selected), new BaseViewModel(localSettings))
                .StartWorkoutAsync(settings.ScreensaverVolume);

        public void ReturnToScreensaver() => ShowScreensaver();

        /// <summary>
        /// The marketing page reads and writes the same stored volume as the screensaver, so the
        /// two screens share one persisted setting.
        /// </summary>
        public float GetScreensaverVolume() => settings.ScreensaverVolume;

        public void SetScreensaverVolume(float volume) => settings.ScreensaverVolume = volume;

        #endregion
    }
}
