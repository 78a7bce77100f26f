/*
 * Tests that a page's path message reaches the app's deep links through a link service, and that a
 * legacy calendar feed item without a link still opens its log. Each test starts the app against
 * the shared API fixture's URL and then waits on `app.ShownTypes` or `app.Shown` to see which
 * screens were opened. Navigation happens asynchronously, so the assertions wait or poll before
 * checking.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using MvvmCross.Core.Views;
using MvvmCross.Platform;
using Shire.Core.Services;
using Shire.Core.ShireMvx;
using Wolf.Core.Services;
using Wolf.Core.Services.WebView;
using Wolf.Core.ViewModels.Dashboard;
using Wolf.Core.ViewModels.Settings;
using Xunit;
using ApiServerFixture = fenreVio.Api.Tests.ApiServerFixture;

namespace Wolf.Core.Tests
{
    /// <summary>A page's NavigateToPath message, routed by the app's deep links through the link service.</summary>
    public class DeepLinkTests : IClassFixture<ApiServerFixture>
    {
        readonly ApiServerFixture server;

        public DeepLinkTests(ApiServerFixture server) => this.server = server;

        /// <summary>
        /// Link service whose fallback is turned off, so a link can only be handled by its
        /// registered routes.
        /// </summary>
        class Links : AppLinkingServiceBase
        {
            protected override bool ShouldOpenFallback(string destUrl) => false;
        }

        [Fact]
        public async Task APagePathOpensItsScreenOverTheDashboardForASignedInUserOnly()
        {
            var app = await App.Start(server.Url);
            var links = new Links();
            links.Init("ifitcardio", _ => true, _ => false);
            // Built on the same `links` instance that the page is given, so the page's message
            // reaches the app's deep-link routing.
            new AppDeepLinks(links, Mvx.Resolve<IMvxViewDispatcher>(), App.Null<IDeviceInformation>(), Mvx.Resolve<IFeatureFlagManager>(),
                app.Settings, app.Api);
            var page = new NavigateToPathBehaviorProvider(links);
            var settingsPath = new Dictionary<string, string> { ["path"] = "/settings" };

            // Signed out: the link is refused, nothing opens.
            await page.RunBehavior("NavigateToPath", settingsPath, null);
            // Gives any asynchronous navigation time to happen before the test asserts that none
            // did.
            await Task.Delay(300);
            Assert.Empty(app.ShownTypes);

            Assert.Equal(fenreVio.Api.LoginResult.Success, await app.Api.Login("runner@example.com", "stride-4-miles"));
            await page.RunBehavior("NavigateToPath", settingsPath, null);
            // Polls for up to 50 × 100 ms = 5 s until both screens have been shown.
            for (int i = 0; i < 50 && app.ShownTypes.Count < 2; i++)
                await Task.Delay(100);
            // The dashboard opens first and the settings screen opens over it.
            Assert.Equal(new[] { typeof(DashboardViewModel), typeof(SettingsViewModel) }, app.ShownTypes);
        }

        /// <summary>A legacy item of the calendar's feed (its id and app, no link) of the Cardio App opens its log as a
        /// Cardio App workout's, as the item's own link does.</summary>
        [Fact]
        public async Task AFeedItemOfTheCardioAppOpensItsLogAsTheAppsWorkout()
        {
            var app = await App.Start(server.Url);
            Assert.Equal(fenreVio.Api.LoginResult.Success, await app.Api.Login("runner@example.com", "stride-4-miles"));
            // The links are registered as a singleton before the launch and feed screens are
            // built.
            Mvx.RegisterSingleton<IAppLinking>(new Links());
            Mvx.RegisterSingleton(App.Null<MvvmCross.Platform.Core.IMvxMainThreadDispatcher>());
            // The launch screen is shown before the feed is created.
            await new Wolf.Core.ViewModels.LaunchScreen.LaunchScreenViewModel(app.Settings, Mvx.Resolve<Plugin.Connectivity.Abstractions.IConnectivity>(),
                app.Api, Mvx.Resolve<IFeatureFlagManager>()).OnViewShown();
            var feed = new Wolf.Core.ViewModels.Feed.FeedViewModel(app.Settings, App.Null<Shire.Core.Util.Hardware.IHardwareInfo>(), app.Api,
                App.Null<Shire.Core.Wifi.IWifiIconService>(), Mvx.Resolve<IFeatureFlagManager>());
            // Calls from the bridge back to the page are discarded, so only messages coming from
            // the page matter.
            var bridge = new JavascriptBridge { CallJavascript = _ => { } };
            feed.BuildBridge(bridge);

            // This item carries a historical flag, an id and an app name, but no link.
            bridge.HandleMessage("{\"methodName\":\"FeedItemSelected\",\"isHistorical\":\"true\",\"feedItemId\":\"log-100\",\"appName\":\"Cardio App\"}");
            for (int i = 0; i < 50 && app.Shown.Count == 0; i++)
                await Task.Delay(100);

            var log = Assert.Single(app.Shown);
            // Bundle parameters come back as strings, so the boolean flag reads "True".
            Assert.Equal(("log-100", "True"), (log.ParameterValues["ActivityLogId"], log.ParameterValues["FromWolf"]));
        }
    }
}
