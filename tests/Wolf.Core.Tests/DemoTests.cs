using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Akavache;
using fenreVio.Api.Util;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using Pelrenia.Core.Console;
using Shire.Core.ShireMvx;
using Wolf.Core.DemoMode;
using Wolf.Core.DemoMode.RetailDemoMode2;
using Wolf.Core.DemoMode.RetailDemoMode2.Repository;
using Wolf.Core.RetailDemo.ViewModels;
using Wolf.Core.Util.Downloader;
using Wolf.Core.ViewModels.InWorkout;
using Wolf.Core.Hollywood.Services.VideoBufferMonitoring;
using Shire.Core.Hollywood;
using Wolf.Core.ViewModels.Onboarding;
using Xunit;

namespace Wolf.Core.Tests
{
    /// <summary>
    /// Retail demo mode: a touch on the screensaver opens the marketing page, which returns to the
    /// looping screensaver; leaving (confirmed in the exit dialog, assets deleted) clears the stored demo flag and
    /// goes back to the start. A demo workout's end goes back to the loop's screensaver (unlogged). The setup screen's
    /// Exit on its no-Wi-Fi dialog leaves without trying again. The screensaver's volume is the console's volume key's,
    /// not the board's own volume that it reports first.
    /// </summary>
    public class DemoTests
    {
        [Fact]
        public async Task TheDemoLoopsAndLeavingItReturnsToTheStart()
        {
            var app = await App.Start("http://127.0.0.1:9/");
            var (demo, folder) = await InDemo(app);

            // Starts the demo on its screensaver; `ScreenTouched` then opens the marketing page
            // and reports true.
            demo.ResumeDemoMode();
            Assert.True(await demo.ScreenTouched());
            demo.ReturnToScreensaver();
            // The screens are screensaver, marketing page, then screensaver again.
            Assert.Equal(new[] { typeof(RetailDemoModeVideoViewModel), typeof(RetailDemoMode2MarketingViewModel), typeof(RetailDemoModeVideoViewModel) }, app.ShownTypes);
            Assert.Equal("True", app.Shown.Last().ParameterValues["LoopVideo"]);

            // `ExitConfirmed` answers the exit dialog with deletion ticked, so the folder made by
            // `InDemo` is removed.
            await demo.ExitDemoModeAsync();
            Assert.False(demo.IsInDemoMode);
            Assert.False(Directory.Exists(folder));
            Assert.Equal(typeof(WelcomeViewModel), app.ShownTypes.Last());
        }

        /// <summary>The demo's manufacturer prompt: the radio picked first is cleared when the other is picked.</summary>
        [Fact]
        public async Task TheManufacturerPickedLastIsTheOnlyOneChecked()
        {
            var app = await App.Start("http://127.0.0.1:9/");
            // Dependency support is initialized before the prompt is created.
            DependencySetup.InitializeDependencySupport();
            var prompt = new Wolf.Core.DemoMode.RetailDemoMode2.ViewModels.EnableDemoModeDialogViewModel(app.Settings);
            prompt.EnableNorraNexCommand.Execute(null);
            var raised = new System.Collections.Generic.List<string>();
            // Subscribing only after the first pick means that only the second pick's
            // notifications are recorded.
            prompt.PropertyChanged += (s, e) => raised.Add(e.PropertyName);
            prompt.EnablePritaRixCommand.Execute(null);
            Assert.Contains(nameof(prompt.NorraNexEnabled), raised);
            Assert.False(prompt.NorraNexEnabled);
        }

        [Fact]
        public async Task TheDemoWorkoutsEndGoesBackToTheScreensaver()
        {
            var app = await App.Start("http://127.0.0.1:9/");
            var (demo, _) = await InDemo(app);
            // The workout screen finds the demo through these registrations.
            Mvx.RegisterSingleton<IDemoModeService>(demo);
            Mvx.RegisterSingleton(App.Null<Shire.Core.Services.ICurrentConsoleService>());
            var workout = new InWorkoutViewModel(app.Settings, App.Null<IVideoBufferMonitoringService>(), App.Null<IVideoService>(), App.Null<IMvxViewModelLoader>());

            await workout.NavigateAway();
            // Only the screensaver is shown after the workout, with no screen for the workout's
            // log.
            Assert.Equal(new[] { typeof(RetailDemoModeVideoViewModel) }, app.ShownTypes);
        }

        [Fact]
        public async Task TheSetupsExitOnNoWifiLeavesWithoutTryingAgain()
        {
            var app = await App.Start("http://127.0.0.1:9/");
            Mvx.RegisterSingleton(App.Null<Plugin.Connectivity.Abstractions.IConnectivity>());
            Mvx.RegisterSingleton(App.Null<Services.IWolfTrackingService>());
            var dialogs = new Dialogs();
            // The presenter records each dialog's data without answering it, so the test can
            // confirm the dialog itself.
            Mvx.RegisterSingleton<IDialogPresenter>(dialogs);
            var left = new SetupLeft();
            var setup = new RetailDemoModeSetupViewModel(app.Settings, App.Null<RetailDemo.Services.IOldRetailDemoMode1Service>(), null,
                App.Null<Services.IWolfTrackingService>(), left);

            // With connectivity stubbed out, showing the setup brings up exactly one dialog, the
            // no-Wi-Fi one.
            await setup.OnViewShown();
            var noWifi = Assert.Single(dialogs.Shown);
            // Confirming a confirmation dialog that carries that dialog's data stands in for the
            // user pressing Exit.
            new ViewModels.Dialogs.SimpleConfirmation.SimpleConfirmationDialogViewModel(app.Settings) { ArbitraryData = noWifi }.Confirm.Execute(null);
            // Waits up to 5 s for the setup to report failure to its delegate.
            Assert.True(left.Failed.Task.Wait(5000));
            // Still only one dialog, so the setup did not try again.
            Assert.Single(dialogs.Shown);
        }

        /// <summary>The setup left while its download runs: the download is stopped, and the screen left goes nowhere.</summary>
        [Fact]
        public async Task TheSetupLeftMidDownloadStopsTheDownloadAndGoesNowhere()
        {
            var app = await App.Start("http://127.0.0.1:9/");
            Mvx.RegisterSingleton(App.Null<Services.IWolfTrackingService>());
            Mvx.RegisterSingleton<IDialogPresenter>(new Dialogs());
            var download = new SetupDownloading();
            var setup = new RetailDemoModeSetupViewModel(app.Settings, App.Null<RetailDemo.Services.IOldRetailDemoMode1Service>(), null,
                App.Null<Services.IWolfTrackingService>(), download);

            await setup.OnViewShown();
            // Waits until the setup has started the download and handed over its token.
            Assert.True(download.Started.Task.Wait(5000));
            // Disposing the setup cancels the token, which makes the progress stream error out.
            setup.Dispose();
            Assert.True(download.Started.Task.Result.IsCancellationRequested);
            await Task.Delay(500);
            // After 500 ms, neither completion callback has run, so leaving the screen went
            // nowhere.
            Assert.False(download.Left);
        }

        [Fact]
        public async Task TheBoardsOwnVolumeDoesNotReplaceTheScreensaversVolume()
        {
            var app = await App.Start("http://127.0.0.1:9/");
            Mvx.RegisterSingleton(App.Null<Shire.Core.Services.ICurrentConsoleService>());
            Mvx.RegisterSingleton(App.Null<IDeviceInformation>());
            var consoles = new Pelrenia.Core.Console.FitnessConsoleManager();
            var volumes = new Volumes();
            // The volume facade reads from this console manager, so a board set on it later still
            // reaches the screensaver.
            var screensaver = new RetailDemoModeVideoViewModel(app.Settings, null, null, null, App.Null<Media.Services.IMediaSettings>(),
                App.Null<Services.Platform.IPlatformMediaVolumeService>(), new Pelrenia.Core.Facades.VolumeFacade(consoles), volumes);
            await screensaver.Init(new DemoModeVideoViewModel.NavObject { LoopVideo = true, InitialVolume = 0.3f });

            // the board connects after the screensaver has opened: its first report, then the console's volume key
            var board = System.Reflection.DispatchProxy.Create<Pelrenia.Core.Console.IFitnessConsole, Board>();
            // The board is attached only after the screensaver has opened.
            consoles.CurrentConsole = board;
            var values = ((Board)(object)board).Info;
            // The board's own first report is 5; the volume key then sends 40.
            values.SetValue(Pelrenia.Core.FitnessValue.Volume, 5);
            values.SetValue(Pelrenia.Core.FitnessValue.Volume, 40);
            // Only the key's value reaches the delegate, scaled from 40 to 0.4f; neither the
            // initial 0.3f nor the board's 5 is reported.
            Assert.Equal(new[] { 0.4f }, volumes.Changed);
        }

        /// <summary>The first demo mode's marketing page shown again (its activity paused and resumed)
        /// lists each of its pictures once (its lists were filled again at each showing, so each came twice).</summary>
        [Fact]
        public async Task TheMarketingPageShownAgainListsEachPictureOnce()
        {
            var app = await App.Start("http://127.0.0.1:9/");
            Mvx.RegisterSingleton(App.Null<Shire.Core.Services.ICurrentConsoleService>());
            var marketing = new RetailDemoModeMarketingViewModel(app.Settings,
                System.Reflection.DispatchProxy.Create<RetailDemo.Services.IOldRetailDemoMode1Service, Assets>(), null, null);
            // Visible, hidden, visible again stands in for the page being paused and resumed.
            marketing.IsVisible = true;
            marketing.IsVisible = false;
            marketing.IsVisible = true;
            await Task.Delay(500);
            // With one stored asset, each list holds one entry despite the two showings.
            Assert.Equal((1, 1), (marketing.ImagePathsMarketingHeader.Value.Count, marketing.ImagePathsTrainers.Value.Count));
        }

        /// <summary>A first demo mode's service whose assets are all stored.</summary>
        internal class Assets : App.NullProxy
        {
            /// <summary>
            /// `DispatchProxy` passes property getters as `get_` methods. Any member not matched
            /// here falls back to the base proxy.
            /// </summary>
            protected override object Invoke(System.Reflection.MethodInfo targetMethod, object[] args) => targetMethod.Name switch
            {
                "DoesAssetExist" => true,
                "GetStoredAssetList" => new System.Collections.Generic.List<string> { "marketing-header.jpg" },
                "get_AssetFolderPath" => "/demo",
                _ => base.Invoke(targetMethod, args)
            };
        }

        /// <summary>
        /// Records every screensaver volume change and never reports a touch.
        /// </summary>
        class Volumes : DemoModeVideoViewModel.IDelegate
        {
            public readonly System.Collections.Generic.List<float> Changed = new System.Collections.Generic.List<float>();
            public Task<bool> ScreenTouched() => Task.FromResult(false);
            public void ScreensaverVolumeChanged(float volume) => Changed.Add(volume);
        }

        /// <summary>A console's board whose values are read into its basic info.</summary>
        internal class Board : App.NullProxy
        {
            public readonly Pelrenia.Core.Console.ConsoleBasicInfo Info = new Pelrenia.Core.Console.ConsoleBasicInfo();
            /// <summary>
            /// Only `WhenValueChanged` is answered, so values set on `Info` reach whoever
            /// subscribes through the console.
            /// </summary>
            protected override object Invoke(System.Reflection.MethodInfo targetMethod, object[] args) =>
                targetMethod.Name == "get_WhenValueChanged" ? Info.WhenValueChanged : base.Invoke(targetMethod, args);
        }

        class SetupLeft : RetailDemoModeSetupViewModel.IDelegate
        {
            /// <summary>
            /// Completes when the setup reports a failure.
            /// </summary>
            public readonly TaskCompletionSource<bool> Failed = new TaskCompletionSource<bool>();
            /// <summary>
            /// Returns no task.
            /// </summary>
            public Task<System.IObservable<DownloadProgress>> StartDownloadAsync(System.Threading.CancellationToken cancellationToken) => null;
            public void DownloadCompleted() { }
            public void DownloadFailed(System.Exception exception) => Failed.TrySetResult(true);
        }

        /// <summary>A download that runs until its token is cancelled.</summary>
        class SetupDownloading : RetailDemoModeSetupViewModel.IDelegate
        {
            /// <summary>
            /// Completes with the token the setup passed in, so the test can check its
            /// cancellation.
            /// </summary>
            public readonly TaskCompletionSource<System.Threading.CancellationToken> Started = new TaskCompletionSource<System.Threading.CancellationToken>();
            /// <summary>
            /// Set by either completion callback.
            /// </summary>
            public bool Left;
            public Task<System.IObservable<DownloadProgress>> StartDownloadAsync(System.Threading.CancellationToken cancellationToken)
            {
                var progress = new System.Reactive.Subjects.Subject<DownloadProgress>();
                // Cancelling the token errors the stream with an `OperationCanceledException`
                // carrying that token; no progress is ever sent.
                cancellationToken.Register(() => progress.OnError(new System.OperationCanceledException(cancellationToken)));
                Started.TrySetResult(cancellationToken);
                return Task.FromResult<System.IObservable<DownloadProgress>>(progress);
            }
            public void DownloadCompleted() => Left = true;
            public void DownloadFailed(System.Exception exception) => Left = true;
        }

        /// <summary>The dialogs asked for, kept unanswered.</summary>
        class Dialogs : IDialogPresenter
        {
            public readonly System.Collections.Generic.List<object> Shown = new System.Collections.Generic.List<object>();
            /// <summary>
            /// Only this generic overload records anything, and it stores the dialog's data; the
            /// other overloads do nothing.
            /// </summary>
            public virtual void ShowDialog<TDialogViewModel>(IMvxBundle init = null, bool showSafely = false, object arbitraryData = null, bool cancelOnBackgroundTap = false) => Shown.Add(arbitraryData);
            public ShireBaseViewModel CurrentMainViewModel => null;
            public void ShowDialog(string dialogViewModel, IMvxBundle init = null, bool showSafely = false, object arbitraryData = null, bool cancelOnBackgroundTap = false) { }
            public void ShowDialog<TDialogViewModel, TInit>(TInit init, bool showSafely = false, object arbitraryData = null) { }
            public bool IsDialogShown(string dialogViewModel) => false;
            public bool IsDialogShown<TDialogViewModel>() => false;
            public TDialogViewModel CurrentDialogViewModel<TDialogViewModel>() where TDialogViewModel : ShireBaseViewModel => null;
        }

        static async Task<(RetailDemoMode2Service, string)> InDemo(App app)
        {
            // A random name gives each call its own folder.
            var folder = Path.Combine(Path.GetTempPath(), "demo-test-" + Path.GetRandomFileName());
            // The folder name joins the manufacturer and console type, matching the one entry in
            // assets.json.
            var node = Path.Combine(folder, $"{Manufacturer.NorraNex}-Default");
            Directory.CreateDirectory(node);
            // The manifest lists a single screensaver video for that manufacturer and console
            // type.
            File.WriteAllText(Path.Combine(folder, "assets.json"),
                "[{\"manufacturer\":\"NorraNex\",\"consoleType\":\"Default\",\"screensaverVideo\":{\"fileName\":\"screensaver.mp4\"}}]");
            // Only the video file's existence matters, not its content.
            File.WriteAllText(Path.Combine(node, "screensaver.mp4"), "video");

            // In-memory caches keep the demo flag from persisting between tests.
            var settings = await RetailDemoMode2Settings.CreateAsync(new BlobCacheService(new InMemoryBlobCache(), new InMemoryBlobCache()));
            // Marks demo mode as on, with the manufacturer whose assets were just written.
            settings.SetIsInDemoModeWithSelectedManufacturer(Manufacturer.NorraNex);
            // The repository reads from the temporary folder; `ExitConfirmed` is the dialog
            // presenter, so exiting needs no user.
            return (new RetailDemoMode2Service(app.Settings, settings, new RetailDemoMode2Repository(new FileSystem(), folder), null,
                new ExitConfirmed(app.Settings), null, null, new FileSystem()), folder);
        }

        /// <summary>The exit dialog as the user answers it: delete the demo content ticked, then Exit Demo Mode.</summary>
        class ExitConfirmed : Dialogs
        {
            readonly Services.ILocalSettings settings;

            public ExitConfirmed(Services.ILocalSettings settings) => this.settings = settings;

            /// <summary>
            /// Builds the exit dialog with the same data the service passed in, ticks delete, and
            /// confirms it straight away. This override records nothing in `Shown`.
            /// </summary>
            public override void ShowDialog<TDialogViewModel>(IMvxBundle init = null, bool showSafely = false, object arbitraryData = null, bool cancelOnBackgroundTap = false)
            {
                var dialog = new ExitDemoModeDialogViewModel(settings) { ArbitraryData = arbitraryData };
                dialog.DeleteDemoModeChecked.Value = true;
                dialog.ConfirmCommand.Execute(null);
            }
        }
    }
}
