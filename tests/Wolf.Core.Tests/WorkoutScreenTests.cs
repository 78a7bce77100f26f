using System;
using System.Linq;
using System.Threading.Tasks;
using Akavache;
using fenreVio.Api;
using fenreVio.Api.Util;
using MvvmCross.Platform;
using Pelrenia.Core.Ble.Service;
using Shire.Core.Services;
using Shire.Core.ShireMvx;
using Wolf.Core.Analytics;
using Wolf.Core.ControlModels;
using Wolf.Core.Services;
using Wolf.Core.Util.Dashboard;
using Wolf.Core.ViewModels;
using Wolf.Core.ViewModels.Dashboard;
using Wolf.Core.ViewModels.Library;
using Wolf.Core.ViewModels.PreWorkout;
using Xunit;
using ApiServerFixture = fenreVio.Api.Tests.ApiServerFixture;

namespace Wolf.Core.Tests
{
    /// <summary>
    /// The dashboard's and library's page messages open the pre-workout screen, which shows the
    /// workout from the stand-in with its estimate.
    /// </summary>
    public class WorkoutScreenTests : IClassFixture<ApiServerFixture>
    {
        /// <summary>
        /// xUnit builds a single ApiServerFixture for this class and hands that same instance to
        /// every test, so every test talks to the same server.
        /// </summary>
        readonly ApiServerFixture server;

        public WorkoutScreenTests(ApiServerFixture server) => this.server = server;

        /// <summary>
        /// Polls the condition before each 50 ms wait, up to 200 times (about 10 seconds). When
        /// time runs out it returns without failing, so the caller's next Assert is what reports
        /// the failure.
        /// </summary>
        static async Task Until(Func<bool> done)
        {
            for (int i = 0; i < 200 && !done(); i++)
                await Task.Delay(50);
        }

        static JavascriptBridge Bridge(BaseWebViewViewModel page)
        {
            // The page's calls back into the web view go nowhere, so no real web view is needed.
            var bridge = new JavascriptBridge { CallJavascript = _ => { } };
            // Connects the page to the bridge, so a message given to HandleMessage reaches that
            // page.
            page.BuildBridge(bridge);
            return bridge;
        }

        /// <summary>
        /// Builds the pre-workout screen much as navigation would, using the app's settings and API
        /// and null services for radio, Wi-Fi, analytics and screen saver. Init takes the workout
        /// id and source, and must run before OnViewShown, which loads the workout.
        /// </summary>
        PreWorkoutViewModel PreWorkout(App app, string workoutId, WorkoutSource source)
        {
            var pre = new PreWorkoutViewModel(app.Settings, Mvx.Resolve<IFeatureFlagManager>(), new PreferenceResolver(app.Settings, app.Api), app.Api,
                App.Null<IBleRadioStatusService>(), new BlobCacheService(new InMemoryBlobCache(), new InMemoryBlobCache()), App.Null<fenreVio.Api.Gateway.IIFitGatewayApiService>(),
                App.Null<Shire.Core.Wifi.IWifiIconService>(), App.Null<Wolf.Core.Analytics.IWolfAnalytics>(), App.Null<IScreenSaverHandler>());
            pre.Init(new PreWorkoutViewModel.NavObject { WorkoutId = workoutId, WorkoutSource = source });
            return pre;
        }

        /// <summary>
        /// The given program manager is the only real source of programs. Tiles, stats, scheduling
        /// and the dialog presenter passed in are null proxies, though dialogs the dashboard shows
        /// still reach the Dialogs registered in Mvx.
        /// </summary>
        static DashboardViewModel Dashboard(App app, IProgramWorkoutManager programs)
            => new DashboardViewModel(app.Settings, app.Api, new PreferenceResolver(app.Settings, app.Api), App.Null<Shire.Core.Wifi.IWifiIconService>(),
                App.Null<IDashboardTileLoader>(), App.Null<IDashboardActivityStatLoader>(), App.Null<ISchedulerService>(), null, App.Null<IDialogPresenter>(),
                App.Null<MvvmCross.Platform.Core.IMvxMainThreadDispatcher>(), App.Null<IDataFetcher>(), App.Null<IDormantUpdateChecker>(),
                App.Null<Shire.Core.Util.IWorkoutEstimationCache>(), App.Null<IScreenSaverHandler>(), programs, Mvx.Resolve<IFeatureFlagManager>());

        [Fact]
        public async Task PageMessagesOpenThePreWorkoutScreenWithTheWorkoutAndItsEstimate()
        {
            // Each test starts its own app against the one fixture server.
            var app = await App.Start(server.Url);
            // Signing in gives the session whose favorites the server stores under user u1
            // (checked later).
            Assert.Equal(LoginResult.Success, await app.Api.Login("runner@example.com", "stride-4-miles"));
            var flags = Mvx.Resolve<IFeatureFlagManager>();
            var dialogs = new Dialogs();
            // Any dialog the view models show through the registered presenter is kept here, so
            // the test can check its title or message.
            Mvx.RegisterSingleton<IDialogPresenter>(dialogs);

            // The dashboard's programs are the console's workout groups named so (no console: the app's default software number).
            var consoleWorkouts = new DataFetcher(app.Api);
            // The manager reads the fetcher's console workouts, so they must be fetched on the
            // next line before any program click.
            var programs = new ProgramWorkoutManager(consoleWorkouts);
            await consoleWorkouts.FetchConsoleWorkouts(app.Settings.SoftwareNumber);
            var dashboard = Dashboard(app, programs);
            // The fixture has no usable workouts for Valley Program, so this click shows the load
            // error dialog and navigates nowhere. The Hill click opens the category screen.
            Bridge(dashboard).HandleMessage("{\"methodName\":\"ProgramClicked\",\"description\":\"Valley Program\",\"isAvailable\":\"true\"}");
            Bridge(dashboard).HandleMessage("{\"methodName\":\"ProgramClicked\",\"description\":\"Hill Program\",\"isAvailable\":\"true\"}");
            // Only one navigation is expected from the two clicks, because the Valley click gives
            // a dialog instead.
            await Until(() => app.Shown.Count >= 1);
            Assert.Equal(Wolf.Core.Resources.AppStrings.program_workout_load_error, Assert.Single(dialogs.Shown).Title);
            Assert.Equal(typeof(CategoryViewModel), Assert.Single(app.Shown).ViewModelType);
            // The category screen gets the program's workout ids as a single JSON array string,
            // here the two Hill workouts in order.
            Assert.Equal("[\"w-hill-1\",\"w-hill-2\"]", app.Shown[0].ParameterValues["WorkoutIds"]);
            // Both lists are cleared so the counts below start from zero.
            app.Shown.Clear();
            dialogs.Shown.Clear();

            // A StartWorkout message carries the workout id (tileIndex and isAvailable come along
            // too) and opens the pre-workout screen for w-hill-1.
            Bridge(Dashboard(app, programs)).HandleMessage("{\"methodName\":\"StartWorkout\",\"workoutId\":\"w-hill-1\",\"tileIndex\":\"2\",\"isAvailable\":\"true\"}");
            var library = new LibraryViewModel(app.Settings, app.Api, App.Null<Shire.Core.Wifi.IWifiIconService>(), new PreferenceResolver(app.Settings, app.Api),
                App.Null<IDataFetcher>(), App.Null<IPlatformInformation>(), flags);
            Bridge(library).HandleMessage("{\"methodName\":\"WorkoutSelected\",\"workoutId\":\"w-map-1\"}");
            Bridge(Dashboard(app, programs)).HandleMessage("{\"methodName\":\"FavoritesClicked\"}");
            // Three navigations are expected: pre-workout from the dashboard, pre-workout from the
            // library, then favorites.
            await Until(() => app.Shown.Count >= 3);
            Assert.Equal(new[] { typeof(PreWorkoutViewModel), typeof(PreWorkoutViewModel), typeof(Wolf.Core.ViewModels.Favorites.FavoritesViewModel) }, app.ShownTypes);
            // Only the two pre-workout requests carry a WorkoutId parameter, so just the first two
            // are read.
            Assert.Equal(new[] { "w-hill-1", "w-map-1" }, app.Shown.Take(2).Select(r => r.ParameterValues["WorkoutId"]));

            var hill = PreWorkout(app, "w-hill-1", WorkoutSource.Dashboard);
            var map = PreWorkout(app, "w-map-1", WorkoutSource.Library);
            // Both screens load at once. StartWorkoutEnabled serves below as the sign that loading
            // has finished.
            await Task.WhenAll(hill.OnViewShown(), map.OnViewShown());
            await Until(() => hill.StartWorkoutEnabled && map.StartWorkoutEnabled);
            Assert.Equal(("Rolling Hills", "River Path"), (hill.Title, map.Title));
            // The estimate is only checked to be positive. The message shows the values it got if
            // that fails.
            Assert.True(hill.Calories > 0 && hill.Distance > 0, $"estimate {hill.Calories} kcal, {hill.Distance} {hill.DistanceUnits}");
            // The fixture's River Path workout has three route points.
            Assert.Equal(3, map.Route.Count);
            // Tapping favorite both sets the screen's flag and writes to the server, which keeps
            // it in user u1's workout favorites.
            await hill.FavoriteButtonTap.ExecuteAsync();
            Assert.True(hill.IsFavorite.Value);
            Assert.Equal(new[] { "w-hill-1" }, server.Store.Favorites("u1", "workouts"));

            // A workout the API does not have: the screen shows its error and stays without a workout.
            var missing = PreWorkout(app, "w-none", WorkoutSource.Dashboard);
            // The API has no w-none, so loading ends in a dialog rather than a workout.
            await missing.OnViewShown();
            await Until(() => dialogs.Shown.Count > 0);
            // Start stays off because no workout was loaded.
            Assert.False(missing.StartWorkoutEnabled);
            Assert.Equal(Wolf.Core.Resources.AppStrings.pre_workout_load_workout_error, Assert.Single(dialogs.Shown).Message);
        }

        /// <summary>The library screen's toolbar marks its Library tab, which the toolbar view names DrawLibrary.</summary>
        [Fact]
        public async Task TheLibraryScreensToolbarMarksItsLibraryTab()
        {
            var app = await App.Start(server.Url);
            var library = new LibraryViewModel(app.Settings, app.Api, App.Null<Shire.Core.Wifi.IWifiIconService>(), new PreferenceResolver(app.Settings, app.Api),
                App.Null<IDataFetcher>(), App.Null<IPlatformInformation>(), Mvx.Resolve<IFeatureFlagManager>());

            // The library screen's toolbar mode is DrawLibrary, which marks the Library tab.
            Assert.Equal(MainToolbarViewModel.ToolbarMode.DrawLibrary, library.Mode.Value);
        }

        /// <summary>A phone's toolbar shows its Feed tab (the calendar's place, which the toolbar view gives the feed on a phone).</summary>
        [Fact]
        public async Task APhonesToolbarShowsItsFeedTab()
        {
            var app = await App.Start(server.Url);
            var library = new LibraryViewModel(app.Settings, app.Api, App.Null<Shire.Core.Wifi.IWifiIconService>(), new PreferenceResolver(app.Settings, app.Api),
                App.Null<IDataFetcher>(), App.Null<IPlatformInformation>(), Mvx.Resolve<IFeatureFlagManager>());

            // On this setup the toolbar shows the calendar button, the place a phone gives to the
            // Feed tab.
            Assert.True(library.ShowCalendarButton);
        }

        /// <summary>A workout scheduled on a workout's page (its ModalClosed says the schedule changed) refreshes the calendar's
        /// feed page when it is shown next.</summary>
        [Fact]
        public async Task AWorkoutScheduledOnItsPageRefreshesTheCalendarShownNext()
        {
            var app = await App.Start(server.Url);
            Assert.Equal(LoginResult.Success, await app.Api.Login("runner@example.com", "stride-4-miles"));
            // A null main-thread dispatcher is registered in Mvx before the feed is built.
            Mvx.RegisterSingleton(App.Null<MvvmCross.Platform.Core.IMvxMainThreadDispatcher>());
            var feed = new Wolf.Core.ViewModels.Feed.FeedViewModel(app.Settings, App.Null<Shire.Core.Util.Hardware.IHardwareInfo>(), app.Api,
                App.Null<Shire.Core.Wifi.IWifiIconService>(), Mvx.Resolve<IFeatureFlagManager>());
            var page = new System.Collections.Generic.List<string>();
            // Every script the feed runs is recorded, under a lock because scripts may be run from
            // other threads.
            feed.BuildBridge(new JavascriptBridge { CallJavascript = js => { lock (page) page.Add(js); } });

            // Runs the workout page's ModalClosed behavior with scheduleHasChanged set to "true".
            // The feed should notice this on its next OnViewShown and run a script containing
            // refreshFeed.
            await new Wolf.Core.Services.WebView.CommonWorkoutModalClosedBehaviorProvider(app.Settings, App.Null<Wolf.Core.Source.Services.Webview.IWebviewSettings>(),
                App.Null<Wolf.Core.Services.Refreshing.INeedsRefreshService>()).RunBehavior("ModalClosed",
                new System.Collections.Generic.Dictionary<string, string> { ["scheduleHasChanged"] = "true" }, null);
            await feed.OnViewShown();

            Assert.Contains(page, js => js.Contains("refreshFeed"));
        }

        /// <summary>A calendar item whose log screen cannot be shown (the internet error) leaves the feed's items to tap again.</summary>
        [Fact]
        public async Task ACalendarItemTappedAgainAfterTheInternetErrorTriesAgain()
        {
            var app = await App.Start(server.Url);
            var dialogs = new Dialogs();
            Mvx.RegisterSingleton<IDialogPresenter>(dialogs);
            Mvx.RegisterSingleton(App.Null<IAppLinking>());
            var feed = new Wolf.Core.ViewModels.Feed.FeedViewModel(app.Settings, App.Null<Shire.Core.Util.Hardware.IHardwareInfo>(), app.Api,
                App.Null<Shire.Core.Wifi.IWifiIconService>(), Mvx.Resolve<IFeatureFlagManager>());
            var bridge = new JavascriptBridge { CallJavascript = _ => { } };
            feed.BuildBridge(bridge);

            // No one signed in: the log screen is not shown, the internet error is.
            var tap = "{\"methodName\":\"FeedItemSelected\",\"appDeepLink\":\"ifitcardio://log?id=log-100\",\"isHistorical\":\"true\",\"feedItemId\":\"log-100\"}";
            // With no one signed in, the tap shows the internet connection error instead of the
            // log screen.
            bridge.HandleMessage(tap);
            await Until(() => dialogs.Shown.Count == 1);
            // The same tap again must also reach the dialog. If the first tap had left the feed
            // blocked, Until would time out at one dialog and the count check would fail.
            bridge.HandleMessage(tap);
            await Until(() => dialogs.Shown.Count == 2);

            Assert.Equal(2, dialogs.Shown.Count);
            Assert.All(dialogs.Shown, d => Assert.Equal(Wolf.Core.Resources.AppStrings.internet_connection_error_try_again, d.Message));
        }

        /// <summary>A calendar item whose link has no id opens nothing and leaves the feed's items to tap: its lookup threw and
        /// every later tap was ignored.</summary>
        [Fact]
        public async Task ACalendarItemTappedAfterOneWithoutAnIdStillOpens()
        {
            var app = await App.Start(server.Url);
            var dialogs = new Dialogs();
            Mvx.RegisterSingleton<IDialogPresenter>(dialogs);
            Mvx.RegisterSingleton(App.Null<IAppLinking>());
            var feed = new Wolf.Core.ViewModels.Feed.FeedViewModel(app.Settings, App.Null<Shire.Core.Util.Hardware.IHardwareInfo>(), app.Api,
                App.Null<Shire.Core.Wifi.IWifiIconService>(), Mvx.Resolve<IFeatureFlagManager>());
            var bridge = new JavascriptBridge { CallJavascript = _ => { } };
            feed.BuildBridge(bridge);

            // A link with no id query value can throw KeyNotFoundException out of HandleMessage.
            // That is tolerated here, because the test only cares whether the next tap still
            // works.
            try { bridge.HandleMessage("{\"methodName\":\"FeedItemSelected\",\"appDeepLink\":\"ifitcardio://log\",\"isHistorical\":\"true\"}"); }
            catch (System.Collections.Generic.KeyNotFoundException) { }
            // No one signed in: the second item's log screen is not shown, the internet error is.
            bridge.HandleMessage("{\"methodName\":\"FeedItemSelected\",\"appDeepLink\":\"ifitcardio://log?id=log-100\",\"isHistorical\":\"true\",\"feedItemId\":\"log-100\"}");
            // The second, well-formed tap must still be handled, giving exactly one internet error
            // dialog.
            await Until(() => dialogs.Shown.Count == 1);

            Assert.Equal(Wolf.Core.Resources.AppStrings.internet_connection_error_try_again, Assert.Single(dialogs.Shown).Message);
        }

        /// <summary>The pause screen's Training Mode switch is SmartAdjust: on in a smart-adjust workout, off to the workout's
        /// own levels.</summary>
        [Fact]
        public void ThePauseScreensTrainingModeSwitchIsSmartAdjust()
        {
            // Both subjects are fresh and never pushed in this test, so the state depends only on
            // WorkoutStarting and TurnMode.
            var modes = new ScalingModeStateMachine(new System.Reactive.Subjects.Subject<bool>(), new System.Reactive.Subjects.Subject<bool>());
            // Only smart-adjust is available and enabled. Auto-pilot is unavailable and off, and
            // the workout is not a recovery workout.
            modes.WorkoutStarting(apAvailable: false, saAvailable: true, apSettingTurnedOn: false, smartAdjustEnabled: true, recoveryWorkout: false);

            Assert.True(modes.IsModeEnabled(ScalingMode.TrainingMode));
            // Turning Training Mode off falls back to Legacy, the workout's own levels.
            modes.TurnMode(ScalingMode.TrainingMode, false);
            Assert.Equal(ScalingMode.Legacy, modes.Current);
        }

        /// <summary>A live metric reads its own console value: the time left is the goal's time less the time run, the
        /// speed the speed, the climb the metres gained, the average speed the distance over the time run.</summary>
        [Fact]
        public void EachLiveMetricReadsItsOwnConsoleValue()
        {
            // The proxy answers each property by its name from this dictionary.
            var info = MusicTests.Answers.Of<Shire.Core.FitPro.Console.IConsoleBasicInfo>(new System.Collections.Generic.Dictionary<string, object>
                { ["GoalTime"] = 1800, ["TimeSeconds"] = 600.0, ["Calories"] = 90.0, ["Kph"] = 8.0, ["Grade"] = 2.0, ["VerticalMetersGain"] = 30.0,
                  ["DistanceMeters"] = 1500.0, ["RunningTime"] = 600.0 });

            // Time left is GoalTime less TimeSeconds: 1800 − 600 = 1200.
            Assert.Equal(1200, MetricType.TimeLeft.GetValueFromBasicInfo(info));
            Assert.Equal(8, MetricType.Speed.GetValueFromBasicInfo(info));
            // Vertical gain comes straight from VerticalMetersGain (30), not from Grade.
            Assert.Equal(30, MetricType.VerticalGain.GetValueFromBasicInfo(info));
            // Average speed is 1500 m over 600 s, which is 2.5 m/s, or 9 km/h. It is compared to
            // six decimal places.
            Assert.Equal(9, MetricType.AverageSpeed.GetValueFromBasicInfo(info), 6);
        }

        /// <summary>With the colour scheme on, a workout page's address is the workouts flag's address and its route, the
        /// scheme in its query (the route not after the query).</summary>
        [Fact]
        public async Task AWorkoutPagesRouteComesBeforeItsColorScheme()
        {
            // Starting the app fills the Mvx container, so ILocalSettings can be resolved on the
            // next lines.
            await App.Start(server.Url);
            var flags = System.Reflection.DispatchProxy.Create<IFeatureFlagManager, ColorSchemeFlags>();
            Mvx.RegisterSingleton<Wolf.Core.Services.WebView.IWebViewUrlParameterService>(new Wolf.Core.Services.WebView.WebViewUrlParameterService(
                Mvx.Resolve<ILocalSettings>(), flags, App.Null<Wolf.Core.Services.Theming.IThemeService>(),
                App.Null<Wolf.Core.Source.Services.Webview.IWebviewSettings>(), App.Null<IDeviceInformation>()));

            // GenerateUrl takes the base address from the flags' WolfWorkoutsWebviewUrl string and
            // adds the pre-workout route. Then the registered parameter service appends the
            // colour-scheme query after the route.
            Assert.Equal("http://127.0.0.1/web/workouts/pre?colorScheme=default", BaseWorkoutWebviewViewModel.GenerateUrl(flags, PreWorkoutWebviewViewModel.PreWorkoutRoute));
        }

        /// <summary>A pre-workout page's data keys of the workout scheme (workout://is-pre-workout) are answered by its screen,
        /// as the keys of the base workout provider registered before it are by that one.</summary>
        [Fact]
        public async Task APreWorkoutPagesOwnWorkoutKeysAreAnswered()
        {
            var app = await App.Start(server.Url);
            var data = DataService();
            var page = new PreWorkoutWebviewViewModel(app.Settings, app.Api, Mvx.Resolve<IFeatureFlagManager>(), App.Null<Wolf.Core.Services.UploadWorkoutLogs.IFailedUploadMonitor>(),
                App.Null<IWolfAnalytics>(), App.Null<MvvmCross.Plugins.Messenger.IMvxMessenger>(), App.Null<IVelleNiaService>(),
                App.Null<Wolf.Core.Services.Refreshing.INeedsRefreshService>(), App.Null<Wolf.Core.Services.Api.IWorkoutApiService>(), data,
                App.Null<Wolf.Core.Services.WebView.IWebViewUrlParameterService>(), App.Null<Wolf.Core.Source.Services.Webview.IWebviewSettings>(),
                App.Null<IWorkoutFeatureService>(), App.Null<ICurrentConsoleService>());

            Assert.Equal("true", await data.GetData("workout://is-pre-workout"));
        }

        /// <summary>The toolbar's trophy case opened over a trainer's library page answers its page's library://entry-point (none:
        /// its home) itself, not with the library's trainer path.</summary>
        [Fact]
        public async Task TheTrophyCaseOverTheLibraryAnswersItsOwnEntryPoint()
        {
            var app = await App.Start(server.Url);
            // The library and the trophy case share one data service, as they would when the
            // trophy case opens over the library.
            var data = DataService();
            var library = new LibraryAthenaeumViewModel(app.Settings, app.Api, Mvx.Resolve<IFeatureFlagManager>(), new PreferenceResolver(app.Settings, app.Api),
                App.Null<Wolf.Core.Services.UploadWorkoutLogs.IFailedUploadMonitor>(), App.Null<IWolfAnalytics>(), data, App.Null<Wolf.Core.Services.IModalityChangeService>(),
                App.Null<Wolf.Core.Services.WebView.IWebViewUrlParameterService>(), App.Null<IUpgradeService>(),
                App.Null<Wolf.Core.Source.Services.Webview.IWebviewSettings>(), App.Null<ICurrentConsoleService>());
            library.Init(LibraryAthenaeumViewModel.NavObject.CreateTrainer("t1"));
            var trophies = new Wolf.Core.ViewModels.TrophyCase.TrophyCaseViewModel(app.Settings, app.Api, Mvx.Resolve<IFeatureFlagManager>(),
                App.Null<Wolf.Core.Services.UploadWorkoutLogs.IFailedUploadMonitor>(), data, App.Null<Wolf.Core.Services.IModalityChangeService>(),
                App.Null<Wolf.Core.Services.WebView.IWebViewUrlParameterService>(), App.Null<IUpgradeService>(),
                App.Null<Wolf.Core.Source.Services.Webview.IWebviewSettings>(), App.Null<ICurrentConsoleService>());
            // The trophy case is opened with no navigation object. It registers after the library,
            // so its answer must win.
            trophies.Init(null);

            // With no entry point of its own, the trophy case answers null, not the library's
            // trainer path.
            Assert.Null(await data.GetData("library://entry-point"));
        }

        /// <summary>The pages' data service, with no provider of its own answering.</summary>
        static Wolf.Core.Services.WebView.WebViewDataService DataService()
            => new Wolf.Core.Services.WebView.WebViewDataService(App.Null<Wolf.Core.Services.WebView.IWebViewConsoleInfoProvider>(),
                App.Null<Wolf.Core.Services.WebView.IWebViewApiInfoProvider>(), App.Null<Wolf.Core.Services.WebView.IWebViewDeviceInfoProvider>(),
                App.Null<Wolf.Core.Services.WebView.IWebViewFeatureFlagProvider>(), App.Null<Wolf.Core.Services.WebView.IWebViewUserInfoProvider>(),
                App.Null<Wolf.Core.Services.WebView.IWebViewAppInfoProvider>(), App.Null<Wolf.Core.Services.WebView.IWebViewRecentActivityLogProvider>(),
                App.Null<Wolf.Core.Services.WebView.IWebViewApiProvider>(), App.Null<Wolf.Core.Services.IModalityChangeService>(), App.Null<ICurrentConsoleService>(),
                App.Null<IDeviceInformation>(), App.Null<Wolf.Core.Services.WebView.IAchievementStatsProvider>(),
                App.Null<Wolf.Core.Services.WebView.IWebViewLeaderboardProvider>());

        /// <summary>The flags of a file giving the workouts' address and turning the colour scheme on.</summary>
        public class ColorSchemeFlags : System.Reflection.DispatchProxy
        {
            /// <summary>
            /// GetString returns the workouts address only for WolfWorkoutsWebviewUrl, and
            /// IsFeatureEnabled is true only for WolfColorSchemeFeature. Every other call gets a
            /// default: zero values for value types via Activator.CreateInstance, and null for
            /// reference types and void.
            /// </summary>
            protected override object Invoke(System.Reflection.MethodInfo method, object[] args) => method.Name switch
            {
                "GetString" when (FeatureFlags)args[0] == FeatureFlags.WolfWorkoutsWebviewUrl => "http://127.0.0.1/web/workouts/",
                "IsFeatureEnabled" => (FeatureFlags)args[0] == FeatureFlags.WolfColorSchemeFeature,
                _ => method.ReturnType.IsValueType && method.ReturnType != typeof(void) ? Activator.CreateInstance(method.ReturnType) : null
            };
        }

        /// <summary>Keeps the dialogs the app asks for.</summary>
        public class Dialogs : IDialogPresenter
        {
            /// <summary>
            /// Holds the confirmation data of each dialog shown, in order, under a lock when
            /// written because dialogs may be raised from background tasks.
            /// </summary>
            public readonly System.Collections.Generic.List<Wolf.Core.ViewModels.Dialogs.SimpleConfirmation.ConfirmationInitializationData> Shown = new();
            public ShireBaseViewModel CurrentMainViewModel => null;
            public void ShowDialog(string dialogViewModel, MvvmCross.Core.ViewModels.IMvxBundle init = null, bool showSafely = false, object arbitraryData = null, bool cancelOnBackgroundTap = false) { }
            /// <summary>
            /// Only this overload records anything, and only when arbitraryData is
            /// ConfirmationInitializationData. The other ShowDialog overloads do nothing.
            /// </summary>
            public void ShowDialog<TDialogViewModel>(MvvmCross.Core.ViewModels.IMvxBundle init = null, bool showSafely = false, object arbitraryData = null, bool cancelOnBackgroundTap = false)
            {
                if (arbitraryData is Wolf.Core.ViewModels.Dialogs.SimpleConfirmation.ConfirmationInitializationData data)
                    lock (Shown)
                        Shown.Add(data);
            }
            public void ShowDialog<TDialogViewModel, TInit>(TInit init, bool showSafely = false, object arbitraryData = null) { }
            /// <summary>
            /// Always false, so code that checks for an open dialog before showing one never finds
            /// one.
            /// </summary>
            public bool IsDialogShown(string dialogViewModel) => false;
            public bool IsDialogShown<TDialogViewModel>() => false;
            public TDialogViewModel CurrentDialogViewModel<TDialogViewModel>() where TDialogViewModel : ShireBaseViewModel => null;
        }
    }
}
