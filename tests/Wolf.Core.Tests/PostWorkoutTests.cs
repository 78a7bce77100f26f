using System;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using fenreVio.Api;
using fenreVio.Api.DataObjects;
using MvvmCross.Platform;
using Shire.Core.FitPro.Console.Mock;
using Shire.Core.Services;
using Shire.Core.ShireMvx;
using Wolf.Core.Services;
using Wolf.Core.Services.Sharing;
using Wolf.Core.Services.WorkoutContainer;
using Pelrenia.Core.Connection;
using Wolf.Core.ViewModels.LogScreen;
using Wolf.Core.ViewModels.RateWorkout;
using Xunit;
using ApiServerFixture = fenreVio.Api.Tests.ApiServerFixture;

namespace Wolf.Core.Tests
{
    /// <summary>After a workout, its rating and its log reach the stand-in through the app's own screens.</summary>
    public class PostWorkoutTests : IClassFixture<ApiServerFixture>
    {
        readonly ApiServerFixture server;

        public PostWorkoutTests(ApiServerFixture server) => this.server = server;

        /// <summary>The finished workout as the in-workout screen leaves it: the workout and its stats.</summary>
        internal class Finished : App.NullProxy
        {
            public Workout Workout;
            public ConsoleStateStats Stats;

            protected override object Invoke(MethodInfo method, object[] args)
                => method.Name == "get_Workout" ? Workout : method.Name == "get_Stats" ? Stats : base.Invoke(method, args);
        }

        static IWorkoutContainer Container(Workout workout, double seconds, double meters)
        {
            var container = DispatchProxy.Create<IWorkoutContainer, Finished>();
            var finished = (Finished)(object)container;
            finished.Workout = workout;
            finished.Stats = new ConsoleStateStats();
            var stats = finished.Stats.RunningStats;
            stats.MpsChanges.AddRange(new[] { Tuple.Create(0d, 2.5), Tuple.Create(seconds, 2.5) });
            stats.DistanceChanges.AddRange(new[] { Tuple.Create(0d, 0d), Tuple.Create(seconds, meters) });
            stats.CalorieChanges.AddRange(new[] { Tuple.Create(0d, 0d), Tuple.Create(seconds, meters / 20) });
            return container;
        }

        /// <summary>The post-workout screen as its interactor sees it: the calls it gets.</summary>
        internal class Presenter : App.NullProxy
        {
            public readonly System.Collections.Generic.List<string> Calls = new System.Collections.Generic.List<string>();

            protected override object Invoke(MethodInfo method, object[] args)
            {
                Calls.Add(method.Name);
                return base.Invoke(method, args);
            }
        }

        LogScreenViewModel LogScreen(App app, WorkoutScreenTests.Dialogs dialogs, BaseLogScreenViewModel.LogScreenNavObject nav = null, IWolfSharingService sharing = null)
        {
            var log = new LogScreenViewModel(app.Settings, app.Api, App.Null<fenreVio.Api.Gateway.IIFitGatewayApiService>(), new PreferenceResolver(app.Settings, app.Api),
                App.Null<Shire.Core.Wifi.IWifiIconService>(), sharing ?? App.Null<IWolfSharingService>(), dialogs, Mvx.Resolve<IFeatureFlagManager>(),
                uploadWorkoutLogsService: new UploadWorkoutLogsService(app.Api, app.Settings));
            log.Init(nav ?? new BaseLogScreenViewModel.LogScreenNavObject { PostWorkout = true, FromWolf = true });
            return log;
        }

        /// <summary>A log opened from the history (the feed's item, a link with its id): read from the API, not saved
        /// again; the page's rating of its workout reaches the API through the screen's bridge.</summary>
        [Fact]
        public async Task ALogFromTheHistoryIsReadNotSavedAndItsPagesRatingReachesTheApi()
        {
            var app = await App.Start(server.Url);
            Assert.Equal(LoginResult.Success, await app.Api.Login("runner@example.com", "stride-4-miles"));
            var dialogs = new WorkoutScreenTests.Dialogs();
            Mvx.RegisterSingleton<IDialogPresenter>(dialogs);
            var logs = server.Store.ActivityLogs.Count;

            var log = LogScreen(app, dialogs, new BaseLogScreenViewModel.LogScreenNavObject { ActivityLogId = "log-100", FromFeed = true, FromWolf = true });
            var bridge = new JavascriptBridge();
            log.BuildBridge(bridge);
            await log.OnViewShown();
            bridge.HandleMessage("{\"methodName\":\"logViewPostWorkoutUserRating\",\"rating\":\"3\"}");
            int? Rated() => (int?)server.Store.WorkoutWithRatings(server.Store.Workout("w-hill-1"), "u1")["ratings"]["current_user"];
            for (int i = 0; i < 50 && Rated() != 3; i++)
                await Task.Delay(100);

            Assert.Equal("Rolling Hills", log.WorkoutTitle.Value);
            Assert.Equal(3, Rated());
            Assert.Equal(logs, server.Store.ActivityLogs.Count);
            Assert.Empty(dialogs.Shown);
        }

        /// <summary>The share sheet as the log screen hands it its text.</summary>
        class Shares : Shire.Core.Util.Share.ISocialShareUtil
        {
            public readonly System.Collections.Generic.List<string> Messages = new System.Collections.Generic.List<string>();

            public Task<bool> Share(Shire.Core.Util.Share.SocialShareProvider type, string message, string uri)
            {
                Messages.Add(message);
                return Task.FromResult(true);
            }
        }

        /// <summary>A log from the history shared to Facebook: its text tells the run's distance to two decimals.</summary>
        [Fact]
        public async Task ASharedRunTellsItsDistanceToTwoDecimals()
        {
            var app = await App.Start(server.Url);
            Assert.Equal(LoginResult.Success, await app.Api.Login("runner@example.com", "stride-4-miles"));
            var dialogs = new WorkoutScreenTests.Dialogs();
            Mvx.RegisterSingleton<IDialogPresenter>(dialogs);
            string id;
            lock (server.Store.Gate)
                id = (string)server.Store.AddActivityLog(new System.Text.Json.Nodes.JsonObject { ["workout_id"] = "w-hill-1", ["duration"] = 600000,
                    ["summary"] = new System.Text.Json.Nodes.JsonObject { ["total_meters"] = 1234.5 } }, "u1")["id"];
            var shares = new Shares();
            var log = LogScreen(app, dialogs, new BaseLogScreenViewModel.LogScreenNavObject { ActivityLogId = id, FromFeed = true, FromWolf = true },
                new WolfSharingService(shares, app.Api, null));
            await log.OnViewShown();

            log.FacebookShareWorkout.Execute(null);
            for (int i = 0; i < 50 && shares.Messages.Count == 0; i++)
                await Task.Delay(100);

            Assert.Equal("I just went 1.23 Km on my workout with @ExampleBrand! View workout", Assert.Single(shares.Messages));
        }

        /// <summary>A log from the history whose page says its modal closed (RunBehavior ModalClosed) leaves the log screen.</summary>
        [Fact]
        public async Task TheLogPagesModalClosedLeavesTheLogScreen()
        {
            var app = await App.Start(server.Url);
            var dialogs = new WorkoutScreenTests.Dialogs();
            Mvx.RegisterSingleton<IDialogPresenter>(dialogs);
            Mvx.RegisterSingleton(App.Null<Wolf.Core.Source.Services.Webview.IWebviewSettings>());
            Mvx.RegisterSingleton(App.Null<Wolf.Core.Services.Refreshing.INeedsRefreshService>());
            Mvx.RegisterSingleton(App.Null<MvvmCross.Plugins.Messenger.IMvxMessenger>());

            var log = LogScreen(app, dialogs, new BaseLogScreenViewModel.LogScreenNavObject { ActivityLogId = "log-100", FromFeed = true, FromWolf = true });
            var bridge = new JavascriptBridge();
            log.BuildBridge(bridge);
            bridge.HandleMessage("{\"methodName\":\"RunBehavior\",\"key\":\"ModalClosed\"}");
            for (int i = 0; i < 30 && app.Closed.Count == 0; i++)
                await Task.Delay(100);

            Assert.Contains(log, app.Closed);
        }

        /// <summary>The post-workout page deletes the uploaded log: it is deleted at the API and the screen is left, with no
        /// error dialog.</summary>
        [Fact]
        public async Task ALogDeletedFromThePostWorkoutPageLeavesTheScreenWithNoErrorDialog()
        {
            var app = await App.Start(server.Url);
            Assert.Equal(LoginResult.Success, await app.Api.Login("runner@example.com", "stride-4-miles"));
            string id;
            lock (server.Store.Gate)
                id = (string)server.Store.AddActivityLog(new System.Text.Json.Nodes.JsonObject { ["workout_id"] = "w-hill-1", ["duration"] = 600000 }, "u1")["id"];
            var presenter = DispatchProxy.Create<Wolf.Core.Services.PostWorkout.IPostWorkoutViewPresenter, Presenter>();
            var interactor = new Wolf.Core.Services.PostWorkout.PostWorkoutInteractor(app.Settings, null, null, null, null,
                new Wolf.Core.Services.PostWorkout.ActivityLogRepository(app.Api, app.Settings, null, null, null, null, null, null), null, app.Api, null, null);
            interactor.Initialize(new BaseLogScreenViewModel.LogScreenNavObject { UploadResult = Wolf.Core.Services.UploadWorkoutLogs.UploadResult.Successful }, presenter);

            await interactor.DeleteActivityLog(id);

            lock (server.Store.Gate)
                Assert.Null(server.Store.ActivityLog(id));
            Assert.Equal(new[] { "FinishAndNavigateAway" }, ((Presenter)(object)presenter).Calls);
        }

        /// <summary>A workout whose upload at its end failed (no network) is kept in that upload's queue; the no-Wi-Fi log
        /// screen it opens saved it again (its own queue or the API): it was sent twice once the network was back.</summary>
        [Fact]
        public async Task ALogTheWorkoutsUploadQueuedIsNotSavedAgainByTheLogScreen()
        {
            var app = await App.Start(server.Url);
            Assert.Equal(LoginResult.Success, await app.Api.Login("runner@example.com", "stride-4-miles"));
            var dialogs = new WorkoutScreenTests.Dialogs();
            Mvx.RegisterSingleton<IDialogPresenter>(dialogs);
            int Logs() { lock (server.Store.Gate) return server.Store.ActivityLogs.Count(l => (string)l["workout_id"] == "w-hill-3"); }
            var before = Logs();

            app.Settings.Console = MockFitProConsoleFactory.GetMockConsole(MockType.Treadmill, new MockFitProConsoleOptions());
            app.Settings.WorkoutContainer = Container(await Workout.Get(app.Api, "w-hill-3", true), 120, 265);
            await LogScreen(app, dialogs, new BaseLogScreenViewModel.LogScreenNavObject { PostWorkout = true, UploadLogItemId = Guid.NewGuid(),
                UploadResult = Wolf.Core.Services.UploadWorkoutLogs.UploadResult.NoNetwork }).OnViewShown();

            Assert.Equal(before, Logs());
            Assert.Empty(app.Settings.StackedActivityLogs ?? new System.Collections.Generic.Stack<UploadWorkoutLogsServiceItem>());
            Assert.Empty(dialogs.Shown);
        }

        /// <summary>A network that is lost until the test connects it.</summary>
        internal class Network : Plugin.Connectivity.Abstractions.IConnectivity
        {
            public bool IsConnected { get; set; }
            public Task<bool> IsRemoteReachable(string host, int port = 80, int msTimeout = 5000) => Task.FromResult(IsConnected);
            public event Plugin.Connectivity.Abstractions.ConnectivityChangedEventHandler ConnectivityChanged;
            public void Lose() => Change(false);
            public void Connect() => Change(true);
            void Change(bool connected)
            {
                IsConnected = connected;
                ConnectivityChanged?.Invoke(this, new Plugin.Connectivity.Abstractions.ConnectivityChangedEventArgs { IsConnected = connected });
            }
            public void Dispose() { }
        }

        /// <summary>The network lost on the summary of a workout just done: the refresh service sends LostInternet, the
        /// summary (which reads it as InternetLost) opens the no-Wi-Fi log screen.</summary>
        [Fact]
        public async Task TheNetworkLostOnTheSummaryOpensTheNoWifiLogScreen()
        {
            var app = await App.Start(server.Url);
            var network = new Network();
            Mvx.RegisterSingleton<Wolf.Core.Services.Refreshing.INeedsRefreshService>(new Wolf.Core.Services.Refreshing.NeedsRefreshService(app.Settings, app.Api,
                App.Null<Shire.Core.Services.ISchedulerService>(), network, App.Null<IScreenSaverHandler>(), Mvx.Resolve<IFeatureFlagManager>(), new PreferenceResolver(app.Settings, app.Api)));
            var summary = new Wolf.Core.ViewModels.PostWorkout.PostWorkoutWebviewViewModel(app.Settings, app.Api, App.Null<Wolf.Core.Services.PostWorkout.IPostWorkoutInteractor>(),
                Mvx.Resolve<IFeatureFlagManager>(), null, null, null, null, null, null, null, Mvx.Resolve<Wolf.Core.Services.Refreshing.INeedsRefreshService>(),
                null, null, null, null, App.Null<Wolf.Core.Services.WebView.IWebViewDataService>(), null, null, null, null, null, null);
            await summary.Init(new BaseLogScreenViewModel.LogScreenNavObject { ActivityLogId = "log-100", PostWorkout = true });

            network.Lose();

            Assert.Contains(typeof(NoWifiLogScreenViewModel), app.ShownTypes);
        }

        [Fact]
        public async Task TheRatingAndTheLogOfAWorkoutAreSavedToTheApi()
        {
            var app = await App.Start(server.Url);
            Assert.Equal(LoginResult.Success, await app.Api.Login("runner@example.com", "stride-4-miles"));
            var dialogs = new WorkoutScreenTests.Dialogs();
            Mvx.RegisterSingleton<IDialogPresenter>(dialogs);

            var rate = new RateWorkoutViewModel(app.Settings, app.Api) { WorkoutId = "w-hill-2" };
            await rate.UpdateRatingFromApi();
            await rate.DoSetPopupRatingAsync(4);
            Assert.False(rate.WorkoutRatingSaveError.Value);
            Assert.Equal((4, 4d), (rate.UserWorkoutRating.Value, rate.AvgWorkoutRating.Value));

            app.Settings.Console = MockFitProConsoleFactory.GetMockConsole(MockType.Treadmill, new MockFitProConsoleOptions());
            var workout = await Workout.Get(app.Api, "w-hill-2", true);
            app.Settings.WorkoutContainer = Container(workout, 900, 2250);
            await LogScreen(app, dialogs).OnViewShown();
            var saved = Assert.Single(server.Store.ActivityLogs.Where(l => (string)l["user_id"] == "u1" && (string)l["workout_id"] == "w-hill-2"));
            Assert.Equal(("w-hill-2", 900000L, 2250d), ((string)saved["workout_id"], (long)saved["duration"], (double)saved["summary"]["total_meters"]));
            Assert.Equal(1, (await Workout.GetCompletedCount(app.Api, "w-hill-2")).Count);
            Assert.Empty(dialogs.Shown);

            // A workout under a minute is not saved: the screen says so.
            app.Settings.WorkoutContainer = Container(workout, 40, 100);
            await LogScreen(app, dialogs).OnViewShown();
            Assert.Single(server.Store.ActivityLogs.Where(l => (string)l["user_id"] == "u1" && (string)l["workout_id"] == "w-hill-2"));
            Assert.Equal(Wolf.Core.Resources.AppStrings.workout_too_short_text, Assert.Single(dialogs.Shown).Message);
        }

        /// <summary>A built-in guest's run (no account signed in): its log gets its steps from the stride of no user, and the
        /// calories the console gave none of from the default weight, as the workout's end builds it (a guest's end stopped
        /// there on the account's lookup, 401, and never left the workout screen).</summary>
        [Fact]
        public async Task AGuestsRunLogGetsItsStepsAndCalories()
        {
            var app = await App.Start(server.Url);
            var log = new ActivityLog { Type = Wolf.Core.Services.UploadWorkoutLogs.InWorkout.Activities.Run.Key, Duration = 600000,
                Stats = new ActivityLog.StatGroup { Meters = Enumerable.Range(1, 10).Select(i => new ActivityLog.StatGroup.Stat(i * 1000, i * 2.5)).ToList() } };

            var stats = new Wolf.Core.Services.UploadWorkoutLogs.InWorkout.StatsCalculationService(app.Api);
            await stats.CalculateSteps(log);
            Assert.True(log.Stats.Steps.Last().Value > 0);
            Assert.True(await stats.CalculateTotalCalories(log) > 0);
        }

        /// <summary>A run at 2.5 m/s counts its steps with the running stride (the log's offsets are milliseconds: the speed
        /// was taken per millisecond, always under 2, so each run had the walking stride and a third more steps).</summary>
        [Fact]
        public async Task ARunsStepsAreCountedWithTheRunningStride()
        {
            var app = await App.Start(server.Url);
            var log = new ActivityLog { Type = Wolf.Core.Services.UploadWorkoutLogs.InWorkout.Activities.Run.Key, Duration = 100000,
                Stats = new ActivityLog.StatGroup { Meters = Enumerable.Range(1, 10).Select(i => new ActivityLog.StatGroup.Stat(i * 10000, i * 25.0)).ToList() } };

            await new Wolf.Core.Services.UploadWorkoutLogs.InWorkout.StatsCalculationService(app.Api).CalculateSteps(log);
            Assert.Equal(9 * 26, log.Stats.Steps.Last().Value);
        }

        /// <summary>A ride held at 150 W for 78 s (the simulator's bike): its log's normalized power is 150 W (it was 154.7,
        /// above the ride's max: the first second never left the rolling window, which held 32 seconds over 31).</summary>
        [Fact]
        public void ASteadyRidesNormalizedPowerIsItsPower()
        {
            var watts = new[] { new ActivityLog.StatGroup.Stat(0, 150), new ActivityLog.StatGroup.Stat(78000, 150) }.ToList();

            var power = new Wolf.Core.Services.UploadWorkoutLogs.InWorkout.StatsCalculationService(null).CalculateNormalizedPower(watts, 78000);
            Assert.Equal(150, power, 6);
        }

        /// <summary>A log that has only its summary (no sample series) shows the summary's average heart rate on the log
        /// screen (the missing series threw, and the heart rate stat was dropped).</summary>
        [Fact]
        public void ALogWithOnlyASummaryShowsItsHeartRate()
        {
            var log = new ActivityLog { Duration = 600000, Summary = new ActivityLog.StatSummary { AverageBpm = 120 } };

            var model = Wolf.Core.Util.LogScreenStatModelHelper.Create(Wolf.Core.ControlModels.StatInfoLabelType.HeartRate, log, true);
            Assert.Equal("120", model?.MainValue);
        }

        /// <summary>A built-in guest's summary of a run whose log was posted (anonymously): its stats are the run's, as the
        /// guest cannot read the posted log back (401; the summary showed only its title).</summary>
        [Fact]
        public async Task AGuestsSummaryOfAPostedLogShowsItsRunsStats()
        {
            var app = await App.Start(server.Url);
            var dialogs = new WorkoutScreenTests.Dialogs();
            Mvx.RegisterSingleton<IDialogPresenter>(dialogs);
            app.Settings.Console = MockFitProConsoleFactory.GetMockConsole(MockType.Treadmill, new MockFitProConsoleOptions());
            app.Settings.WorkoutContainer = Container(await Workout.Get(app.Api, "w-hill-3", true), 120, 265);

            var log = LogScreen(app, dialogs, new BaseLogScreenViewModel.LogScreenNavObject { PostWorkout = true, ActivityLogId = "log-1" });
            await log.OnViewShown();
            Assert.NotEmpty(log.SummaryStats.Value);
        }

        /// <summary>The dashboard's week totals count a run whose log the app just posted: the stand-in read the log's start
        /// (epoch milliseconds, which the app sends as a string of digits) as 0, before the week, and left it out.</summary>
        [Fact]
        public async Task TheWeeksTotalsCountARunJustPosted()
        {
            var app = await App.Start(server.Url);
            await app.Api.Login("runner@example.com", "stride-4-miles");
            var week = new Wolf.Core.Util.Dashboard.DashboardActivityStatLoader(app.Api);
            var before = int.Parse((await week.LoadUserStats(true, true)).ActivityLogCount.ValueText);
            var stats = new Shire.Core.Util.MetricStats();
            stats.DistanceChanges.AddRange(new[] { Tuple.Create(0d, 0d), Tuple.Create(65d, 141d) });
            var console = MockFitProConsoleFactory.GetMockConsole(MockType.Treadmill, new MockFitProConsoleOptions());
            await Shire.Core.Util.MetricStatsToActivityLog.FromConsole(stats, console.ConsoleInfo, "u1", 392570, "w-hill-1").Create(app.Api);
            Assert.Equal((before + 1).ToString(), (await week.LoadUserStats(true, true)).ActivityLogCount.ValueText);
        }

        /// <summary>The console a finished workout's log is built from.</summary>
        internal class Consoles : App.NullProxy
        {
            public Shire.Core.FitPro.Console.FenreVioProConsole Console;

            protected override object Invoke(MethodInfo method, object[] args)
                => method.Name == "get_ActiveConsole" ? Console : base.Invoke(method, args);
        }

        /// <summary>A rower's log as the workout's end builds it to post (the secret settings' mock rower): its summary has the
        /// row's average 500 m split, the console's average as the row ended (it was 0: nothing filled the log's average split).</summary>
        [Fact]
        public async Task ARowersLogHasItsAverageSplit()
        {
            var app = await App.Start(server.Url);
            var consoles = DispatchProxy.Create<ICurrentConsoleService, Consoles>();
            ((Consoles)(object)consoles).Console = MockFitProConsoleFactory.GetMockConsole(MockType.Rower, new MockFitProConsoleOptions());
            var stats = new Shire.Core.Util.MetricStats();
            stats.FiveHundredSplitChanges.AddRange(new[] { Tuple.Create(0d, 0d), Tuple.Create(10d, 130d), Tuple.Create(120d, 110d) });
            stats.AvgFiveHundredSplitChanges.AddRange(new[] { Tuple.Create(0d, 0d), Tuple.Create(10d, 130d), Tuple.Create(120d, 120d) });
            var translator = new Wolf.Core.Services.UploadWorkoutLogs.InWorkout.StatsToActivityLogTranslator(app.Settings, app.Api,
                new Wolf.Core.Services.UploadWorkoutLogs.InWorkout.StatsCalculationService(app.Api), consoles, App.Null<IDeviceInformation>(), App.Null<IWorkoutSettings>());
            var log = await translator.ToActivityLog(stats);
            Assert.Equal(120d, log.Summary.AverageFiveHundredSplit);
        }

        /// <summary>A treadmill's run as the workout's end builds its log to post: a run's log (the type the steps and the
        /// calorie estimate read), its steps counted from its metres (it went out as a "Free" log with total_steps 0); a bike's, a
        /// cycling log (it was "Bike").</summary>
        [Fact]
        public async Task ATreadmillsLogIsARunWithItsSteps()
        {
            var app = await App.Start(server.Url);
            var consoles = DispatchProxy.Create<ICurrentConsoleService, Consoles>();
            ((Consoles)(object)consoles).Console = MockFitProConsoleFactory.GetMockConsole(MockType.Treadmill, new MockFitProConsoleOptions());
            var stats = new Shire.Core.Util.MetricStats();
            stats.DistanceChanges.AddRange(new[] { Tuple.Create(0d, 0d), Tuple.Create(30d, 60d), Tuple.Create(65d, 137d) });
            var translator = new Wolf.Core.Services.UploadWorkoutLogs.InWorkout.StatsToActivityLogTranslator(app.Settings, app.Api,
                new Wolf.Core.Services.UploadWorkoutLogs.InWorkout.StatsCalculationService(app.Api), consoles, App.Null<IDeviceInformation>(), App.Null<IWorkoutSettings>());
            var log = await translator.ToActivityLog(stats);
            Assert.Equal("run", log.Type);
            Assert.True(log.Summary.TotalSteps > 0);
            ((Consoles)(object)consoles).Console = MockFitProConsoleFactory.GetMockConsole(MockType.Bike, new MockFitProConsoleOptions());
            Assert.Equal("cycle", (await translator.ToActivityLog(stats)).Type);
        }

        /// <summary>A treadmill's run whose pulse (the console's strap) climbed from 118 to 142 within one second of the board's
        /// clock and held there: the log posted keeps the pulse that held, max 142 (it kept the second's first reading, max_bpm 130).</summary>
        [Fact]
        public async Task ALogKeepsThePulseThatHeldAfterASecondOfReadings()
        {
            var app = await App.Start(server.Url);
            var consoles = DispatchProxy.Create<ICurrentConsoleService, Consoles>();
            ((Consoles)(object)consoles).Console = MockFitProConsoleFactory.GetMockConsole(MockType.Treadmill, new MockFitProConsoleOptions());
            var stats = new Shire.Core.Util.MetricStats();
            stats.DistanceChanges.AddRange(new[] { Tuple.Create(0d, 0d), Tuple.Create(60d, 130d), Tuple.Create(69d, 154d) });
            stats.PulseChanges.AddRange(new[] { Tuple.Create(0d, 118d), Tuple.Create(59d, 120d), Tuple.Create(60d, 130d), Tuple.Create(60d, 140d), Tuple.Create(60d, 142d) });
            var translator = new Wolf.Core.Services.UploadWorkoutLogs.InWorkout.StatsToActivityLogTranslator(app.Settings, app.Api,
                new Wolf.Core.Services.UploadWorkoutLogs.InWorkout.StatsCalculationService(app.Api), consoles, App.Null<IDeviceInformation>(), App.Null<IWorkoutSettings>());
            var log = await translator.ToActivityLog(stats);
            Assert.Equal(142d, log.Summary.MaxBpm);
        }

        /// <summary>The workout's end as its upload answers it: each log too short a distance to be saved.</summary>
        internal class TooShortADistance : App.NullProxy
        {
            protected override object Invoke(MethodInfo method, object[] args) => method.Name == "UploadLog"
                ? Task.FromResult(new Wolf.Core.Services.UploadWorkoutLogs.UploadWorkoutLogItem { UploadResult = Wolf.Core.Services.UploadWorkoutLogs.UploadResult.UnderMinDistance })
                : base.Invoke(method, args);
        }

        /// <summary>The in-workout screen as the workout's end sees it: the texts of the dialogs it is asked to show.</summary>
        internal class Texts : App.NullProxy
        {
            public readonly System.Collections.Generic.List<string> Shown = new System.Collections.Generic.List<string>();

            protected override object Invoke(MethodInfo method, object[] args)
            {
                Shown.AddRange(args.OfType<string>());
                return base.Invoke(method, args);
            }
        }

        /// <summary>A standard-units user's run of a minute with the belt standing still: not saved, the least distance saved
        /// told in feet, the 8 m limit's 26 (it said 24: the metres were converted as yards).</summary>
        [Fact]
        public async Task AWorkoutTooShortADistanceToSaveTellsTheLeastInFeet()
        {
            var app = await App.Start(server.Url);
            var screen = DispatchProxy.Create<Wolf.Core.Source.Services.InWorkout.IInWorkoutUploadViewPresenter, Texts>();
            var end = new Wolf.Core.Services.UploadWorkoutLogs.InWorkout.InWorkoutLogUploadInteractor(app.Settings,
                DispatchProxy.Create<Wolf.Core.Services.UploadWorkoutLogs.IUploadWorkoutLogsService, TooShortADistance>(), app.Api,
                App.Null<Wolf.Core.Services.UploadWorkoutLogs.InWorkout.IStatsToActivityLogTranslator>(), null, App.Null<ICompetitionService>(), app.Settings,
                App.Null<Plugin.Connectivity.Abstractions.IConnectivity>(), null, App.Null<ICurrentConsoleService>(), App.Null<IPreferenceResolver>(), App.Null<IWorkoutSettings>());
            end.Initialize(screen);

            await end.UploadAndNavigateAway(App.Null<Wolf.Core.Services.UploadWorkoutLogs.InWorkout.ILogScreenNavigator>(), false);

            Assert.Contains("Workouts shorter than 26 Feet are not saved.", string.Join(" | ", ((Texts)(object)screen).Shown));
        }

        /// <summary>Finished workouts kept for a later upload, past the cap of kept logs: the newest stay, newest on top, also
        /// after a removal (the rebuilt stack came back reversed: the oldest on top, and the next trim dropped newer logs).</summary>
        [Fact]
        public async Task TheKeptLogsStayNewestFirstPastTheCap()
        {
            var app = await App.Start(server.Url);
            var logs = Enumerable.Range(0, 4).Select(_ => new UploadWorkoutLogsServiceItem { Guid = Guid.NewGuid() }).ToList();
            foreach (var log in logs.Take(3))
                app.Settings.AddNewStackedActivityLog(log, 2);
            Assert.Equal(new[] { logs[2].Guid, logs[1].Guid }, app.Settings.StackedActivityLogs.Select(x => x.Guid));
            app.Settings.AddNewStackedActivityLog(logs[3], 3);
            app.Settings.RemoveActivityLogByGuid(logs[1].Guid);
            Assert.Equal(new[] { logs[3].Guid, logs[2].Guid }, app.Settings.StackedActivityLogs.Select(x => x.Guid));
        }

        /// <summary>The log repository as a disk or cache fault leaves it: each upload throws.</summary>
        internal class ThrowingUpload : App.NullProxy
        {
            protected override object Invoke(MethodInfo method, object[] args) => method.Name == "AttemptToUploadLog"
                ? Task.FromException<Wolf.Core.Services.UploadWorkoutLogs.DetailedUploadResult>(new InvalidOperationException("disk full"))
                : base.Invoke(method, args);
        }

        /// <summary>The retry of a queued log throwing: later removals and adds still run (the failed retry kept the queue's
        /// lock, and every later call waited forever).</summary>
        [Fact]
        public async Task AThrowingRetryOfAQueuedLogLeavesTheQueueUsable()
        {
            var app = await App.Start(server.Url);
            Assert.Equal(LoginResult.Success, await app.Api.Login("runner@example.com", "stride-4-miles"));
            var monitor = new Wolf.Core.Services.UploadWorkoutLogs.FailedUploadMonitor(app.Settings, app.Api, Mvx.Resolve<Plugin.Connectivity.Abstractions.IConnectivity>(),
                DispatchProxy.Create<Wolf.Core.Services.PostWorkout.IActivityLogRepository, ThrowingUpload>(), null, App.Null<IWorkoutSettings>(), "test", false);
            await monitor.AddLogToQueue(new Wolf.Core.Services.UploadWorkoutLogs.UploadWorkoutLogItem { ActivityLog = new ActivityLog() });
            await Assert.ThrowsAsync<InvalidOperationException>(() => monitor.AttemptToUploadOldLogs());
            var remove = monitor.RemoveLogItem(Guid.NewGuid());
            Assert.Same(remove, await Task.WhenAny(remove, Task.Delay(5000)));
        }
    }
}
