using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Akavache;
using fenreVio.Api.Util;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using Pelrenia.Core.Console;
using Shire.Core.ShireMvx;
using Wolf.Core.DemoMode.RetailDemoMode2;
using Wolf.Core.DemoMode.RetailDemoMode2.Repository;
using Wolf.Core.RetailDemo.ViewModels;
using Wolf.Core.Util.Downloader;
using Wolf.Core.ViewModels.Onboarding;
using Xunit;

namespace Wolf.Core.Tests
{
    /// <summary>
    /// Retail demo mode (job 17): a touch on the screensaver opens the marketing page, which returns to the
    /// looping screensaver; leaving (confirmed in the exit dialog, assets deleted) clears the stored demo flag and
    /// goes back to the start.
    /// </summary>
    public class DemoTests
    {
        [Fact]
        public async Task TheDemoLoopsAndLeavingItReturnsToTheStart()
        {
            var app = await App.Start("http://127.0.0.1:9/");
            var folder = Path.Combine(Path.GetTempPath(), "demo-test-" + Path.GetRandomFileName());
            var node = Path.Combine(folder, $"{Manufacturer.NorraNex}-Default");
            Directory.CreateDirectory(node);
            File.WriteAllText(Path.Combine(folder, "assets.json"),
                "[{\"manufacturer\":\"NorraNex\",\"consoleType\":\"Default\",\"screensaverVideo\":{\"fileName\":\"screensaver.mp4\"}}]");
            File.WriteAllText(Path.Combine(node, "screensaver.mp4"), "video");

            var settings = await RetailDemoMode2Settings.CreateAsync(new BlobCacheService(new InMemoryBlobCache(), new InMemoryBlobCache()));
            settings.SetIsInDemoModeWithSelectedManufacturer(Manufacturer.NorraNex);
            var demo = new RetailDemoMode2Service(app.Settings, settings, new RetailDemoMode2Repository(new FileSystem(), folder), null,
                new ExitConfirmed(app.Settings), null, null, new FileSystem());

            demo.ResumeDemoMode();
            Assert.True(await demo.ScreenTouched());
            demo.ReturnToScreensaver();
            Assert.Equal(new[] { typeof(RetailDemoModeVideoViewModel), typeof(RetailDemoMode2MarketingViewModel), typeof(RetailDemoModeVideoViewModel) }, app.ShownTypes);
            Assert.Equal("True", app.Shown.Last().ParameterValues["LoopVideo"]);

            await demo.ExitDemoModeAsync();
            Assert.False(demo.IsInDemoMode);
            Assert.False(Directory.Exists(folder));
            Assert.Equal(typeof(WelcomeViewModel), app.ShownTypes.Last());
        }

        /// <summary>The exit dialog as the user answers it: delete the demo content ticked, then Exit Demo Mode.</summary>
        class ExitConfirmed : IDialogPresenter
        {
            readonly Services.ILocalSettings settings;

            public ExitConfirmed(Services.ILocalSettings settings) => this.settings = settings;

            public void ShowDialog<TDialogViewModel>(IMvxBundle init = null, bool showSafely = false, object arbitraryData = null, bool cancelOnBackgroundTap = false)
            {
                var dialog = new ExitDemoModeDialogViewModel(settings) { ArbitraryData = arbitraryData };
                dialog.DeleteDemoModeChecked.Value = true;
                dialog.ConfirmCommand.Execute(null);
            }

            public ShireBaseViewModel CurrentMainViewModel => null;
            public void ShowDialog(string dialogViewModel, IMvxBundle init = null, bool showSafely = false, object arbitraryData = null, bool cancelOnBackgroundTap = false) { }
            public void ShowDialog<TDialogViewModel, TInit>(TInit init, bool showSafely = false, object arbitraryData = null) { }
            public bool IsDialogShown(string dialogViewModel) => false;
            public bool IsDialogShown<TDialogViewModel>() => false;
            public TDialogViewModel CurrentDialogViewModel<TDialogViewModel>() where TDialogViewModel : ShireBaseViewModel => null;
        }
    }
}
