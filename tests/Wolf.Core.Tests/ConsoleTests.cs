using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Akavache;
using ConsoleSimulator;
using fenreVio.Api.Util;
using MvvmCross.Core.ViewModels;
using MvvmCross.Core.Views;
using MvvmCross.Platform;
using MvvmCross.Platform.Core;
using Pelrenia.Core.Ble.Service;
using Pelrenia.Core.Connection;
using Pelrenia.FitPro1.Bits;
using Shire.Core.Ble.Scan;
using Shire.Core.FitPro.Console;
using Shire.Core.Services;
using Shire.Core.Services.Fatality;
using Shire.Core.ShireMvx;
using Pelrenia.Core.Tcp;
using Wolf.Core.Services;
using Wolf.Core.Services.BleOnboarding;
using Wolf.Core.Services.WorkoutContainer;
using Wolf.Core.Services.WorkoutContainer.Pages.Sliders;
using Wolf.Core.Source.ViewModels.Dialogs;
using Wolf.Core.ViewModels.Dialogs.SimpleConfirmation;
using Wolf.Core.ViewModels.Onboarding;
using Wolf.Core.ViewModels.SafetyKey;
using Wolf.Core.ViewModels.Settings.EquipmentInfo;
using Xunit;
using ApiServerFixture = fenreVio.Api.Tests.ApiServerFixture;

namespace Wolf.Core.Tests
{
    /// <summary>
    /// Console use through the app's own services and view models, against the console simulator's
    /// board on a free port of 127.0.0.1.
    /// </summary>
    public class ConsoleTests : IClassFixture<ApiServerFixture>
    {
        readonly ApiServerFixture server;

        public ConsoleTests(ApiServerFixture server) => this.server = server;

        /// <summary>The dialogs the app asks for, in order.</summary>
        class Dialogs : IDialogPresenter
        {
            public readonly List<(string Name, object Data)> Shown = new List<(string, object)>();
            public ShireBaseViewModel CurrentMainViewModel => null;
            public void ShowDialog(string dialogViewModel, IMvxBundle init = null, bool showSafely = false, object arbitraryData = null, bool cancelOnBackgroundTap = false)
            {
                lock (Shown) Shown.Add((dialogViewModel, arbitraryData));
            }
            public void ShowDialog<T>(IMvxBundle init = null, bool showSafely = false, object arbitraryData = null, bool cancelOnBackgroundTap = false)
                => ShowDialog(typeof(T).FullName, init, showSafely, arbitraryData, cancelOnBackgroundTap);
            public void ShowDialog<T, TInit>(TInit init, bool showSafely = false, object arbitraryData = null)
                => ShowDialog(typeof(T).FullName, null, showSafely, (object)init ?? arbitraryData);
            public bool IsDialogShown(string dialogViewModel) { lock (Shown) return Shown.Any(x => x.Name == dialogViewModel); }
            public bool IsDialogShown<T>() => IsDialogShown(typeof(T).FullName);
            public T CurrentDialogViewModel<T>() where T : ShireBaseViewModel => null;

            public async Task<object> Next<T>(int after, int seconds = 20)
            {
                for (var until = DateTime.UtcNow.AddSeconds(seconds); DateTime.UtcNow < until; await Task.Delay(50))
                    lock (Shown)
                        if (Shown.Skip(after).Any(x => x.Name == typeof(T).FullName))
                            return Shown.Skip(after).First(x => x.Name == typeof(T).FullName).Data;
                throw new TimeoutException(typeof(T).Name + " not shown");
            }
        }

        static async Task WaitFor(Func<bool> condition, int seconds = 20)
        {
            for (var until = DateTime.UtcNow.AddSeconds(seconds); !condition() && DateTime.UtcNow < until;)
                await Task.Delay(50);
        }

        /// <summary>The app as the start sets up the console path: settings, the current console service, the
        /// Bluetooth console service (a radio that finds nothing), the fatality service.</summary>
        async Task<(App App, Dialogs Dialogs, BleConsoleService Ble, DeveloperSettings Developer)> Start()
        {
            var app = await App.Start(server.Url);
            var dialogs = new Dialogs();
            Mvx.RegisterSingleton<IDialogPresenter>(dialogs);
            Mvx.RegisterSingleton<IMvxMainThreadDispatcher>(Mvx.Resolve<IMvxViewDispatcher>());
            var cache = new BlobCacheService(new InMemoryBlobCache(), new InMemoryBlobCache());
            Mvx.RegisterSingleton<ICurrentConsoleService>(await CurrentConsoleService.CreateAsync(new Pelrenia.Core.Console.FitnessConsoleManager(), cache,
                App.Null<Shire.Core.Util.Hardware.IHardwareInfo>(), App.Null<IPreferenceResolver>(), App.Null<IDeviceInformation>(), App.Null<IWorkoutSettings>()));
            var fatality = new FatalityService();
            Mvx.RegisterSingleton<IFatalityService>(fatality);
            var ble = new BleConsoleService(app.Settings, App.Null<IScanner>(), App.Null<IBleRadioStatusService>(), App.Null<IAppLifecycleService>(),
                null, null, fatality);
            Mvx.RegisterSingleton<IBleConsoleService>(ble);
            var developer = new DeveloperSettings(cache) { MockDevicesEnabled = true };
            return (app, dialogs, ble, developer);
        }

        /// <summary>What the user does at the virtual console's address prompt: types the address, confirms.</summary>
        static void Type(ILocalSettings settings, object prompt, string address)
        {
            var dialog = new PromptForInputDialogViewModel(settings) { ArbitraryData = prompt };
            dialog.FieldInput.Value = address;
            dialog.Confirm.Execute(null);
        }

        /// <summary>The virtual console paired through the connecting service, the address typed at its prompt.</summary>
        static async Task<FenreVioProConsole> Pair(App app, Dialogs dialogs, BleConsoleService ble, DeveloperSettings developer, int port)
        {
            var connecting = new BleOnboardingConnectingService(app.Settings, ble,
                new BleTcpConnectionService(app.Settings, Mvx.Resolve<IMvxMainThreadDispatcher>(), dialogs, developer));
            var shown = dialogs.Shown.Count;
            var connected = connecting.Connect(TcpDevice.SharedDevice, System.Threading.CancellationToken.None);
            Type(app.Settings, await dialogs.Next<PromptForInputDialogViewModel>(shown), $"127.0.0.1:{port}");
            await connected;
            return ble.Console;
        }

        /// <summary>The dashboard's machine picker with no console connected, a treadmill the last one paired: the treadmill
        /// picked is the machine already shown, no change, and strength picked is a change (the treadmill was taken for
        /// strength equipment, so the strength pick was dropped as no change).</summary>
        [Fact]
        public async Task TheMachinePickerTakesTheLastPairedTreadmillAsATreadmill()
        {
            var app = await App.Start(server.Url);
            var consoles = System.Reflection.DispatchProxy.Create<ICurrentConsoleService, LastPairedTreadmill>();
            var modality = new ModalityChangeService(App.Null<IStartWorkoutService>(), consoles, App.Null<IDialogPresenter>(), app.Api,
                App.Null<IDeviceInformation>(), App.Null<IBleConsoleService>());
            await Assert.ThrowsAsync<NotChangingModalityException>(() => modality.ChangeNonConnectedModality(MockType.TreadmillFreeRun));
            await Assert.ThrowsAsync<ModalityChangeErroredException>(() => modality.ChangeNonConnectedModality(MockType.Strength));
        }

        /// <summary>No console now, the treadmill the last one known.</summary>
        internal class LastPairedTreadmill : App.NullProxy
        {
            protected override object Invoke(System.Reflection.MethodInfo method, object[] args)
                => method.Name == "get_LastKnownConsoleType" ? Pelrenia.Core.ConsoleType.Treadmill : base.Invoke(method, args);
        }

        /// <summary>The in-workout leaderboard's rows: the trainer's row (as the competition's participants make it) shows
        /// the trainer's icon and subtitle, the user's "you".</summary>
        /// <summary>The console's fan and volume keys: what the overlay shows.</summary>
        class FanKeys : App.NullProxy
        {
            public readonly System.Reactive.Subjects.Subject<Wolf.Core.Services.FanVolume.FanVolumeUpdate> Updates = new System.Reactive.Subjects.Subject<Wolf.Core.Services.FanVolume.FanVolumeUpdate>();

            protected override object Invoke(System.Reflection.MethodInfo method, object[] args) =>
                method.Name == "get_WhenFanOrVolumeChange" ? Updates : base.Invoke(method, args);
        }

        [Fact]
        public async Task TheOverlayOpenedByTheVolumeKeyShowsTheFanWhenItsKeyFollows()
        {
            var app = await App.Start(server.Url);
            DependencySetup.InitializeDependencySupport();
            var keys = System.Reflection.DispatchProxy.Create<Wolf.Core.Services.FanVolume.IFanVolumeHandler, FanKeys>();
            var overlay = new Wolf.Core.ViewModels.Dialog.FanVolumeDialogViewModel(app.Settings, keys) { ArbitraryData = new Wolf.Core.Services.FanVolume.FanVolumeUpdate(6) };
            await overlay.OnViewShown();
            Assert.True(overlay.IsVolumeMode);
            var raised = new List<string>();
            overlay.PropertyChanged += (s, e) => raised.Add(e.PropertyName);
            ((FanKeys)(object)keys).Updates.OnNext(new Wolf.Core.Services.FanVolume.FanVolumeUpdate { IsFanUpdate = true, UpdateValue = 2 });
            Assert.Contains(nameof(overlay.IsVolumeMode), raised);
            Assert.False(overlay.IsVolumeMode);
            ((FanKeys)(object)keys).Updates.OnNext(new Wolf.Core.Services.FanVolume.FanVolumeUpdate { IsUnknownFanUpdate = true });
        }

        [Fact]
        public void LeaderboardRowsShowTheTrainerAndTheUser()
        {
            var trainer = new Wolf.Core.ViewModels.InWorkout.LeaderboardParticipantItemViewModel(
                new Shire.Core.Services.Competition.CompetitionParticipant { Name = "Dana K.", Type = Shire.Core.Services.Competition.ParticipantType.Trainer }, false);
            var user = new Wolf.Core.ViewModels.InWorkout.LeaderboardParticipantItemViewModel(
                new Shire.Core.Services.Competition.CompetitionParticipant { Name = "Sam R.", Type = Shire.Core.Services.Competition.ParticipantType.You }, false);
            Assert.True(trainer.ShowTrainerIcon.Value);
            Assert.Equal(Wolf.Core.Resources.AppStrings.trainer, trainer.Subtitle.Value);
            Assert.Equal("you", user.Subtitle.Value);
        }

        /// <summary>The native leaderboard shown again for a normal competition after a map workout gets the participants'
        /// updates.</summary>
        [Fact]
        public async Task TheNativeLeaderboardShownForACompetitionAfterAMapWorkoutGetsItsUpdates()
        {
            var app = await App.Start(server.Url);
            var updates = new System.Reactive.Subjects.Subject<bool>();
            var values = new Dictionary<string, object> { ["IsGoogleMap"] = true, ["ParticipantsUpdated"] = updates,
                ["Participants"] = new List<Shire.Core.Services.Competition.CompetitionParticipant> { new Shire.Core.Services.Competition.CompetitionParticipant { Name = "Sam R." } } };
            var leaderboard = new Wolf.Core.ViewModels.InWorkout.NativeLeaderboardViewModel(app.Settings,
                MusicTests.Answers.Of<Shire.Core.Services.Competition.INativeCompetitionService>(values), null);
            leaderboard.IsVisible = true;
            leaderboard.IsVisible = false;
            values["IsGoogleMap"] = false;
            leaderboard.IsVisible = true;
            updates.OnNext(true);
            Assert.Equal("Sam R.", Assert.Single(leaderboard.Participants).Name.Value);
        }

        /// <summary>The in-workout leaderboard's page that never loads: once its reloader's tries are spent (Fail), the
        /// leaderboard asks for its web view to be built again.</summary>
        [Fact]
        public async Task ALeaderboardPageThatNeverLoadsIsBuiltAgainOnceItsRetriesAreSpent()
        {
            await App.Start(server.Url);
            using var leaderboard = new Wolf.Core.Services.Leaderboard.LeaderboardWebViewDelegate(null, null, null, Mvx.Resolve<IFeatureFlagManager>(),
                null, null, Mvx.Resolve<Plugin.Connectivity.Abstractions.IConnectivity>(), null, null, null, null, null);
            leaderboard.Init(null, "w-hill-1", false, null, null, null, null);
            var rebuilt = new TaskCompletionSource<bool>();
            leaderboard.RetryLoadWebView = () => rebuilt.TrySetResult(true);
            leaderboard.GetViewUrl = () => "about:blank";
            leaderboard.AutomaticWebviewReloader.Properties.RetryDelay = TimeSpan.Zero;
            leaderboard.AutomaticWebviewReloader.Properties.LoadingTimeout = TimeSpan.FromMilliseconds(100);

            leaderboard.OnWebViewErrorLoading(null, EventArgs.Empty);

            Assert.Same(rebuilt.Task, await Task.WhenAny(rebuilt.Task, Task.Delay(10000)));
        }

        /// <summary>A coaching message the workout posts is shown by the in-workout screen's notifications, and hidden once
        /// dismissed.</summary>
        [Fact]
        public void ACoachingMessagePostedIsShownAndItsDismissalHidesIt()
        {
            var service = new Shire.Core.Services.InAppNotifications.InAppNotificationService();
            var shown = new List<string>();
            var hidden = new List<string>();
            using var presenter = new Wolf.Core.ViewModels.InWorkout.Notifications.NotificationsPresenterModel(service)
                { OnShowCoachNotification = shown.Add, OnDismissCoachNotification = hidden.Add };
            var message = new Shire.Core.Services.InAppNotifications.CoachingMessageNotificationData(
                Shire.Core.Services.Howl.HowlSmartAdjustType.TurnOnSmartAdjust, TimeSpan.FromMinutes(1));

            service.Post(message);
            service.Dismiss(message.Id);

            Assert.Equal(new[] { message.Id }, shown);
            Assert.Equal(new[] { message.Id }, hidden);
        }

        /// <summary>A smart-adjust coaching message (the howl's adaptive training) shows as Training Mode's, not with Active
        /// Pulse's heart.</summary>
        [Fact]
        public async Task ASmartAdjustCoachingMessageShowsAsTrainingModes()
        {
            var app = await App.Start(server.Url);
            var service = new Shire.Core.Services.InAppNotifications.InAppNotificationService();
            var message = new Shire.Core.Services.InAppNotifications.CoachingMessageNotificationData(
                Shire.Core.Services.Howl.HowlSmartAdjustType.TurnOnSmartAdjust, TimeSpan.FromMinutes(1));
            service.Post(message);
            var coach = new Wolf.Core.ViewModels.InWorkout.Notifications.CoachingNotificationViewModel(app.Settings, app.Api, service,
                new Shire.Core.Services.Howl.HowlService(app.Api), Mvx.Resolve<IWorkoutSettings>());

            await coach.Init(message.Id);

            Assert.Equal((Shire.Core.Services.Howl.HowlTriggerType.TrainingMode, Wolf.Core.Resources.AppStrings.training_mode),
                (coach.TriggerType.Value, coach.NotificationType.Value));
        }

        /// <summary>A console the scan finds: its name, and its pair key (none where it advertises none).</summary>
        internal class Found : App.NullProxy
        {
            public string Name, PairKey;
            public Guid Id = Guid.NewGuid();

            protected override object Invoke(System.Reflection.MethodInfo method, object[] args)
                => method.Name == "get_Name" ? Name : method.Name == "get_PairKey" ? PairKey : method.Name == "get_Id" ? Id : base.Invoke(method, args);
        }

        /// <summary>A radio whose scan finds the given consoles.</summary>
        internal class Finds : App.NullProxy
        {
            public Pelrenia.Core.Ble.Connection.IDevice[] Consoles;

            protected override object Invoke(System.Reflection.MethodInfo method, object[] args)
                => method.Name == nameof(IScanner.ScanWithFilter) ? Consoles.ToObservable() : base.Invoke(method, args);
        }

        /// <summary>Two consoles nearby that advertise no pair key are both offered for pairing (the scan passed one console
        /// per pair key: the second keyless one was never listed).</summary>
        [Fact]
        public async Task TwoConsolesWithoutAPairKeyAreBothOffered()
        {
            var (app, _, ble, developer) = await Start();
            Pelrenia.Core.Ble.Connection.IBleDevice Console(string name)
            {
                var device = System.Reflection.DispatchProxy.Create<Pelrenia.Core.Ble.Connection.IBleDevice, Found>();
                ((Found)(object)device).Name = name;
                return device;
            }
            var scanner = System.Reflection.DispatchProxy.Create<IScanner, Finds>();
            ((Finds)(object)scanner).Consoles = new Pelrenia.Core.Ble.Connection.IDevice[] { Console("Treadmill A"), Console("Treadmill B") };
            var scanning = new BleOnboardingScanningService(app.Settings, ble, scanner, developer) { IsNewPairing = true };

            await scanning.StartScan();
            await WaitFor(() => scanning.Devices.ToList().Count(x => x.Name.StartsWith("Treadmill ")) == 2);
            Assert.Equal(new[] { "Treadmill A", "Treadmill B" }, scanning.Devices.ToList().Select(x => x.Name).Where(x => x.StartsWith("Treadmill ")).OrderBy(x => x));
        }

        [Fact]
        public async Task PairingTheVirtualConsoleConnectsToTheSimulatorAndItsInfoShows()
        {
            using var board = new TreadmillBoard();
            board.Start(0);
            var (app, dialogs, ble, developer) = await Start();
            var scanning = new BleOnboardingScanningService(app.Settings, ble, App.Null<IScanner>(), developer);
            var connecting = new BleOnboardingConnectingService(app.Settings, ble,
                new BleTcpConnectionService(app.Settings, Mvx.Resolve<IMvxMainThreadDispatcher>(), dialogs, developer));
            var pairing = new BleOnboardingWebViewModel(app.Settings, Mvx.Resolve<IFeatureFlagManager>(), app.Api,
                App.Null<Shire.Core.Services.Login.IThirdPartyLoginService>(), App.Null<Wolf.Core.ViewModels.Dashboard.IDashboardWebviewCalls>(),
                App.Null<Wolf.Core.Services.UploadWorkoutLogs.IFailedUploadMonitor>(), App.Null<Wolf.Core.Analytics.IWolfAnalytics>(),
                scanning, connecting, App.Null<IBleDeviceSupplementaryDataService>(), App.Null<Shire.Core.Util.Hardware.IHardwareInfo>(),
                App.Null<Wolf.Core.Services.InAppPurchase.IInAppPurchaseService>(), App.Null<ISecondaryUsersService>(),
                App.Null<Wolf.Core.Services.WebView.IWebViewUrlParameterService>(), App.Null<Wolf.Core.Source.Services.Webview.IWebviewSettings>(),
                App.Null<Wolf.Core.Services.WebView.IWebViewDataService>());
            pairing.Init(new BleOnboardingWebViewModel.NavObject { NewPairing = true });
            var page = new List<string>();
            var bridge = new JavascriptBridge { CallJavascript = js => { lock (page) page.Add(js); } };
            pairing.BuildBridge(bridge);
            string Said(string method) { lock (page) return page.LastOrDefault(x => x.Contains(method)); }

            // The page asks to pair; with Bluetooth and location on, the view starts the scan: the virtual console is offered.
            bridge.HandleMessage("{\"methodName\":\"userWantsPair\",\"value\":\"true\"}");
            pairing.LocationServicesEnabled.Execute(null);
            var pairKey = TcpDevice.SharedDevice.PairKey;
            await WaitFor(() => Said("setPairOptions")?.Contains(pairKey) == true);
            Assert.Contains(pairKey, Said("setPairOptions"));

            // A wrong address: the app's error, and the page hears that the pairing failed.
            bridge.HandleMessage($"{{\"methodName\":\"pairDevice\",\"id\":\"{pairKey}\"}}");
            Type(app.Settings, await dialogs.Next<PromptForInputDialogViewModel>(0), "127.0.0.1:99999");
            var error = (ConfirmationInitializationData) await dialogs.Next<SimpleConfirmationDialogViewModel>(0);
            Assert.Equal("Invalid port number", error.Message);
            await WaitFor(() => Said("pairDeviceResult") != null);
            Assert.Contains("false", Said("pairDeviceResult"));

            // The simulator's address: connected, a treadmill.
            var shown = dialogs.Shown.Count;
            bridge.HandleMessage($"{{\"methodName\":\"pairDevice\",\"id\":\"{pairKey}\"}}");
            Type(app.Settings, await dialogs.Next<PromptForInputDialogViewModel>(shown), $"127.0.0.1:{board.Port}");
            await WaitFor(() => Said("pairDeviceResult")?.Contains("treadmill") == true, 40);
            Assert.Contains("treadmill", Said("pairDeviceResult"));
            Assert.True(ble.IsConnectedToConsole);

            // Equipment info: the simulator's model, firmware and limits.
            var info = new MachineInfoViewModel(app.Settings);
            Assert.Equal("Treadmill", info.MachineType.Value);
            Assert.Equal(TreadmillBoard.PartNumber.ToString(), info.PartNo.Value);
            Assert.Equal("20", info.MaxKph.Value);
            Assert.Equal("12.4", info.MaxMph.Value);
            Assert.Equal("15", info.MaxIncline.Value);
            Assert.Equal("-3", info.MinIncline.Value);
            Assert.NotEqual(Wolf.Core.Resources.AppStrings.not_available, info.Version.Value);
            ble.Console.Dispose();
        }

        /// <summary>A phone's equipment-found screen (the scan found machines to pick from) says they were found.</summary>
        [Fact]
        public async Task APhonesFoundEquipmentScreenSaysTheEquipmentWasFound()
        {
            var (app, _, _, _) = await Start();
            var found = new Wolf.Core.ViewModels.Ble.BleFoundViewModel(app.Settings, App.Null<IScanner>(), App.Null<IBleRadioStatusService>());
            Assert.Equal("Equipment Found", found.TitleText.Value);
        }

        /// <summary>A treadmill's incline calibration screen on a phone tells to keep clear of the belt.</summary>
        [Fact]
        public async Task APhonesInclineCalibrationOnATreadmillSpeaksOfTheBelt()
        {
            var (app, _, _, _) = await Start();
            app.Settings.Console = Shire.Core.FitPro.Console.Mock.MockFitProConsoleFactory.GetMockConsole(MockType.Treadmill, new Shire.Core.FitPro.Console.Mock.MockFitProConsoleOptions());
            Assert.Contains("Keep clear of the belt", new Wolf.Core.ViewModels.PhoneCalibrateInclineViewModel(app.Settings).InstructionDetails);
        }

        [Fact]
        public async Task TheSpeedAndInclineSlidersDriveTheBeltWithinItsLimitsAndFollowItsKeys()
        {
            using var board = new TreadmillBoard();
            board.Start(0);
            var (app, dialogs, ble, developer) = await Start();
            var console = await Pair(app, dialogs, ble, developer, board.Port);
            var container = Container.For(console);
            var speed = new SpeedSlider(container);
            var incline = new InclineSlider(container);
            // a treadmill's incline is its grade, in percent (as the console and the incline metric give it)
            Assert.Equal("Incline (%)", incline.MetricLabel);
            board.Input("speed 3");
            await WaitFor(() => speed.MetricValue == 3);

            // Past the limits: held at the console's 20 kph and -3 %.
            speed.RequestUserInitiatedChange(25);
            await WaitFor(() => (double) board.Get(BitField.Kph) == 20);
            Assert.Equal(20d, (double) board.Get(BitField.Kph));
            incline.RequestUserInitiatedChange(-10);
            await WaitFor(() => (double) board.Get(BitField.Grade) == -3);
            Assert.Equal(-3d, (double) board.Get(BitField.Grade));

            // The person at the machine presses its keys: the app's sliders follow.
            await Task.Delay(3000);
            board.Input("speed 8");
            board.Input("incline 4");
            await WaitFor(() => speed.MetricValue == 8 && incline.MetricValue == 4);
            Assert.Equal(8, speed.MetricValue, 1);
            Assert.Equal(4, incline.MetricValue, 1);
            console.Dispose();
        }

        /// <summary>In a warm-up: the workout's speed slider follows the belt's key and its + steps up from it (it stayed
        /// at 0.0, so + slowed a 5 kph belt to 0.8).</summary>
        [Fact]
        public async Task InAWarmUpTheSpeedSliderFollowsTheBeltAndStepsUpFromIt()
        {
            using var board = new TreadmillBoard();
            board.Start(0);
            var (app, dialogs, ble, developer) = await Start();
            var console = await Pair(app, dialogs, ble, developer, board.Port);
            var speed = new SpeedSlider(Container.For(console));
            console.StartWarmUp(2, 0, 0, 0);
            await WaitFor(() => console.LatestBasicInfo.CurrentState == Pelrenia.Core.Console.ConsoleState.WarmUp);
            board.Input("speed 5");
            await WaitFor(() => speed.MetricValue == 5, 10);
            speed.StepUp();
            await WaitFor(() => (double) board.Get(BitField.Kph) != 5, 10);
            Assert.True((double) board.Get(BitField.Kph) > 5);
            console.Dispose();
        }

        /// <summary>In a cool-down: the speed slider takes the cool-down's speed and the belt's key, and its + steps up
        /// from it (it held the run's last 7.9, so + took a 6 kph belt to 8).</summary>
        [Fact]
        public async Task InACoolDownTheSpeedSliderFollowsTheBeltAndStepsUpFromIt()
        {
            using var board = new TreadmillBoard();
            board.Start(0);
            var (app, dialogs, ble, developer) = await Start();
            var console = await Pair(app, dialogs, ble, developer, board.Port);
            var speed = new SpeedSlider(Container.For(console));
            console.StartWorkout(8, 0, 0, 0);
            await WaitFor(() => speed.MetricValue == 8);
            console.StartCoolDown(3, 0, 0, 0);
            await WaitFor(() => console.LatestBasicInfo.CurrentState == Pelrenia.Core.Console.ConsoleState.CoolDown);
            board.Input("speed 5");
            await WaitFor(() => speed.MetricValue == 5, 10);
            speed.StepUp();
            await WaitFor(() => (double) board.Get(BitField.Kph) != 5, 10);
            Assert.InRange((double) board.Get(BitField.Kph), 5.05, 5.5);
            console.Dispose();
        }

        /// <summary>A console disposed as its warm-up runs on into the workout, before the speed slider, the workout's
        /// remaining estimates and its runner hear of it (the race a console disposed on the test's thread met on the board's
        /// timer), leaves them quiet (each read the disposed console's metrics, null, and the throw on the timer ended the app).</summary>
        [Fact]
        public async Task AConsoleDisposedAsItsWarmUpRunsOnLeavesItsWorkoutQuiet()
        {
            using var board = new TreadmillBoard();
            board.Start(0);
            var (app, dialogs, ble, developer) = await Start();
            var console = await Pair(app, dialogs, ble, developer, board.Port);
            var disposed = false;
            console.WhenStateChanged.Where(x => x.Current == Pelrenia.Core.Console.ConsoleState.Running).Subscribe(_ => { console.Dispose(); disposed = true; });
            var speed = new SpeedSlider(Container.For(console));
            var container = await ManualWorkout(app);
            await ((Shire.Core.Services.Playback.IWorkoutRunner) container.WorkoutRunner).Start();
            await WaitFor(() => console.LatestBasicInfo.CurrentState == Pelrenia.Core.Console.ConsoleState.WarmUp);
            console.StartWorkout(8, 0, 0, 0);
            await WaitFor(() => disposed);
            Assert.True(disposed);
        }

        /// <summary>The HUD's lap counter (an interval metric) counts the laps run while the console runs (it waited for
        /// a state no console reports: LAP 0 the whole workout).</summary>
        [Fact]
        public async Task TheLapCounterCountsWhileTheBeltRuns()
        {
            using var board = new TreadmillBoard();
            board.Start(0);
            var (app, dialogs, ble, developer) = await Start();
            var console = await Pair(app, dialogs, ble, developer, board.Port);
            var lap = new Wolf.Core.Services.WorkoutContainer.Metrics.Interval.LapCurrentMetric(Container.For(console), 400,
                Wolf.Core.Services.WorkoutContainer.Metrics.Interval.IntervalMetricBase.IntervalType.Distance);
            console.StartWorkout(12, 0, 0, 0);
            await WaitFor(() => lap.Metric == "1");
            Assert.Equal("1", lap.Metric);
            console.Dispose();
        }

        /// <summary>A time interval's distance is the metres run in the current interval (it took the interval's start
        /// second from the metres run, so it grew with the workout).</summary>
        [Fact]
        public async Task ATimeIntervalsDistanceIsTheMetresRunInIt()
        {
            using var board = new TreadmillBoard();
            board.Start(0);
            var (app, dialogs, ble, developer) = await Start();
            var console = await Pair(app, dialogs, ble, developer, board.Port);
            var distance = new Wolf.Core.Services.WorkoutContainer.Metrics.Interval.IntervalDistanceMetric(Container.For(console), 3,
                Wolf.Core.Services.WorkoutContainer.Metrics.Interval.IntervalMetricBase.IntervalType.Time);
            console.StartWorkout(12, 0, 0, 0);
            await WaitFor(() => console.LatestBasicInfo.TimeSeconds >= 13);
            Assert.InRange(double.Parse(distance.Metric, System.Globalization.CultureInfo.InvariantCulture), 0, 11);
            console.Dispose();
        }

        /// <summary>A page's console type once the simulator's treadmill is paired (it asked the current console
        /// service, which the pairing never told: Undefined).</summary>
        [Fact]
        public async Task APagesConsoleTypeIsThePairedConsoles()
        {
            using var board = new TreadmillBoard();
            board.Start(0);
            var (app, dialogs, ble, developer) = await Start();
            var console = await Pair(app, dialogs, ble, developer, board.Port);
            var type = await new Wolf.Core.Services.WebView.WebViewConsoleInfoProvider(Mvx.Resolve<ICurrentConsoleService>()).GetData(new Uri("consoleinfo://console-type"));
            Assert.Equal(Pelrenia.Core.ConsoleType.Treadmill.ToString(), type);
            console.Dispose();
        }

        /// <summary>On a bike (the simulator's FitnessBike, 20 levels): the resistance slider sets the board's level, one past
        /// its top is held at it, and the rider's resistance key shows on the slider.</summary>
        [Fact]
        public async Task TheResistanceSliderDrivesABikesLevelWithinItsRangeAndFollowsItsKey()
        {
            using var board = new TreadmillBoard(Pelrenia.FitPro1.DataObjects.Device.FitnessBike);
            board.Start(0);
            var (app, dialogs, ble, developer) = await Start();
            var console = await Pair(app, dialogs, ble, developer, board.Port);
            Assert.Equal(Pelrenia.Core.ConsoleType.Bike, console.ConsoleInfo.MachineType);
            Assert.False(console.ConsoleInfo.CanSetKph);
            var resistance = new ResistanceSlider(Container.For(console));
            console.StartWorkout(0, 0, 3, 0);
            await WaitFor(() => resistance.MetricValue == 3);

            resistance.RequestUserInitiatedChange(25);
            await WaitFor(() => (double) board.Get(BitField.Resistance) == 20);
            Assert.Equal(20d, (double) board.Get(BitField.Resistance));

            await Task.Delay(3000);
            board.Input("resistance 7");
            await WaitFor(() => resistance.MetricValue == 7);
            Assert.Equal(7, resistance.MetricValue);

            // A bike's workout: its watts flipper, and its charts (the rpm line) ready.
            var container = await ManualWorkout(app);
            Assert.Contains(container.ConsoleConfiguration.FlipperGroup5, x => x is Wolf.Core.Services.WorkoutContainer.Metrics.Watts.WattsMetric);
            await WaitFor(() => container.ChartData.DataInitialized.Value);
            Assert.True(container.ChartData.DataInitialized.Value);
            console.Dispose();
        }

        [Fact]
        public async Task ThePulledSafetyKeyBringsItsDialogAndAHungBoardTheErrorDialog()
        {
            using var board = new TreadmillBoard();
            board.Start(0);
            var (app, dialogs, ble, developer) = await Start();
            using var safetyKey = new SafetyKeyHandler(app.Settings, App.Null<IScreenSaverHandler>());
            new FatalityHandler(app.Settings, Mvx.Resolve<IFatalityService>());
            var console = await Pair(app, dialogs, ble, developer, board.Port);

            board.Input("speed 3");
            await WaitFor(() => console.LatestBasicInfo.CurrentState == Pelrenia.Core.Console.ConsoleState.Running);
            var shown = dialogs.Shown.Count;
            board.Input("key out");
            await dialogs.Next<SafetyKeyDialogViewModel>(shown);
            Assert.Equal(0, console.LatestBasicInfo.Kph);

            shown = dialogs.Shown.Count;
            var unobserved = 0;
            EventHandler<UnobservedTaskExceptionEventArgs> count = (s, e) => { if (e.Exception.ToString().Contains("was not exchanged")) unobserved++; };
            TaskScheduler.UnobservedTaskException += count;
            board.Input("fault");
            var error = (ConfirmationInitializationData) await dialogs.Next<SimpleConfirmationDialogViewModel>(shown, 60);
            Assert.Equal("Lost communication with the console", error.Message);
            // the reads the hung board did not answer are no crash reports (each was one, with the logs uploaded)
            await Task.Delay(8000);
            GC.Collect();
            GC.WaitForPendingFinalizers();
            TaskScheduler.UnobservedTaskException -= count;
            Assert.Equal(0, unobserved);
            // the lost console is seen as lost at the app's next write (a workout writes each second; here a speed), as a
            // workout's reconnect banner reads it; it pairs again, connected once the new console is, not as the device
            // connects again (that read as the lost console connected)
            var write = console.EquipmentConsole.SetBasicValuesAsync(new Shire.Core.FitPro.Equipment.DataObjects.BasicEquipmentValues { Kph = 3 });
            await WaitFor(() => ble.ConnectionState == ConsoleConnectionState.NotConnected);
            Assert.Equal(ConsoleConnectionState.NotConnected, ble.ConnectionState);
            Assert.False(await write.WaitAsync(TimeSpan.FromSeconds(20)));
            board.Input("fault off");
            FenreVioProConsole again, atConnected = null;
            using (ble.WhenConnectionStateChanged.Subscribe(x => atConnected ??= x == ConsoleConnectionState.Connected ? app.Settings.Console : null))
                again = await Pair(app, dialogs, ble, developer, board.Port);
            Assert.NotSame(console, again);
            Assert.Same(again, atConnected);
            again.Dispose();
        }

        /// <summary>A built-in's fatality reported before its dialogs can show (no presenter yet) and recovered before the
        /// handler's try again 2 s later: no restart dialog for the recovered fault.</summary>
        [Fact]
        public async Task AFatalityRecoveredBeforeItsDialogCouldShowBringsNoDialog()
        {
            var app = await App.Start(server.Url);
            app.Settings.IsBuiltIn = true;
            var fatality = new FatalityService();
            new FatalityHandler(app.Settings, fatality);
            fatality.ReportFatalEvent(new TimeoutException(), "Lost communication with the console");
            fatality.RecoverIfNeeded(typeof(TimeoutException), "Communication restored");
            var dialogs = new Dialogs();
            Mvx.RegisterSingleton<IDialogPresenter>(dialogs);
            Mvx.RegisterSingleton<IMvxMainThreadDispatcher>(Mvx.Resolve<IMvxViewDispatcher>());
            await Task.Delay(3000);
            Assert.Empty(dialogs.Shown);
        }

        /// <summary>The Bluetooth console service as a workout sees it: the connection states it reports.</summary>
        internal class Link : App.NullProxy
        {
            public readonly System.Reactive.Subjects.Subject<ConsoleConnectionState> States = new System.Reactive.Subjects.Subject<ConsoleConnectionState>();

            protected override object Invoke(System.Reflection.MethodInfo method, object[] args)
                => method.Name == "get_WhenConnectionStateChanged" ? States : base.Invoke(method, args);
        }

        /// <summary>The console lost in a workout (the service reports NotConnected, as for a lost device): the workout's
        /// reconnect countdown starts from its 600 s, at whose end the workout ends with an error.</summary>
        [Fact]
        public async Task AConsoleLostInAWorkoutStartsItsReconnectCountdown()
        {
            var (app, _, _, _) = await Start();
            app.Settings.Console = Shire.Core.FitPro.Console.Mock.MockFitProConsoleFactory.GetMockConsole(MockType.Treadmill, new Shire.Core.FitPro.Console.Mock.MockFitProConsoleOptions());
            var ble = System.Reflection.DispatchProxy.Create<IBleConsoleService, Link>();
            Mvx.RegisterSingleton(App.Null<IWorkoutFeatureService>()); // the app's, as the start registers one
            using var workout = new Wolf.Core.ViewModels.InWorkout.InWorkoutViewModel(app.Settings, App.Null<Wolf.Core.Hollywood.Services.VideoBufferMonitoring.IVideoBufferMonitoringService>(),
                App.Null<Shire.Core.Hollywood.IVideoService>(), App.Null<IMvxViewModelLoader>(), ble);
            await workout.Init();

            ((Link)(object)ble).States.OnNext(ConsoleConnectionState.NotConnected);
            await WaitFor(() => workout.BLEDisconnectTimeoutSecondsRemaining.Value > 0, 5);

            Assert.InRange(workout.BLEDisconnectTimeoutSecondsRemaining.Value, 590, 600);
            // connected again: the countdown and the reconnect stop, so nothing of this workout outlives the test
            ((Link)(object)ble).States.OnNext(ConsoleConnectionState.Connected);
        }

        /// <summary>Settings -> In-Workout's Show Sliders, switched on and off again, is what the next workout's
        /// screen reads to set up its sliders.</summary>
        [Fact]
        public async Task TheShowSlidersSwitchSetsTheWorkoutsSliders()
        {
            var (app, _, _, _) = await Start();
            DependencySetup.InitializeDependencySupport();
            app.Settings.Console = Shire.Core.FitPro.Console.Mock.MockFitProConsoleFactory.GetMockConsole(MockType.Treadmill, new Shire.Core.FitPro.Console.Mock.MockFitProConsoleOptions());
            Mvx.RegisterSingleton(App.Null<IWorkoutFeatureService>());
            Mvx.RegisterSingleton(App.Null<IDeviceInformation>());
            Mvx.RegisterSingleton(App.Null<IPersonalTrainingSettings>());
            var settings = new Wolf.Core.ViewModels.Settings.InWorkout.SettingsInWorkoutViewModel(app.Settings, null, app.Api, null, null,
                App.Null<IWorkoutFeatureService>(), null, null, null);
            settings.ShowSlidersClicked.Execute(null);
            settings.ShowSlidersClicked.Execute(null);
            using var workout = new Wolf.Core.ViewModels.InWorkout.InWorkoutViewModel(app.Settings, App.Null<Wolf.Core.Hollywood.Services.VideoBufferMonitoring.IVideoBufferMonitoringService>(),
                App.Null<Shire.Core.Hollywood.IVideoService>(), App.Null<IMvxViewModelLoader>(), System.Reflection.DispatchProxy.Create<IBleConsoleService, Link>());

            Assert.False(workout.ShowSlidersOnStartUp);
        }

        /// <summary>The console back in the workout's countdown (the service reports Connected again): the reconnect banner
        /// goes and the countdown stops, so the workout does not end with an error at its 600 s.</summary>
        [Fact]
        public async Task AConsoleBackInAWorkoutStopsItsReconnectCountdown()
        {
            var (app, _, _, _) = await Start();
            app.Settings.Console = Shire.Core.FitPro.Console.Mock.MockFitProConsoleFactory.GetMockConsole(MockType.Treadmill, new Shire.Core.FitPro.Console.Mock.MockFitProConsoleOptions());
            var ble = System.Reflection.DispatchProxy.Create<IBleConsoleService, Link>();
            Mvx.RegisterSingleton(App.Null<IWorkoutFeatureService>());
            using var workout = new Wolf.Core.ViewModels.InWorkout.InWorkoutViewModel(app.Settings, App.Null<Wolf.Core.Hollywood.Services.VideoBufferMonitoring.IVideoBufferMonitoringService>(),
                App.Null<Shire.Core.Hollywood.IVideoService>(), App.Null<IMvxViewModelLoader>(), ble);
            await workout.Init();
            ((Link)(object)ble).States.OnNext(ConsoleConnectionState.NotConnected);
            await WaitFor(() => workout.BLEDisconnectTimeoutSecondsRemaining.Value is > 0 and < 600, 5);

            ((Link)(object)ble).States.OnNext(ConsoleConnectionState.Connected);
            await Task.Delay(2500);
            var left = workout.BLEDisconnectTimeoutSecondsRemaining.Value;
            await Task.Delay(3000);
            Assert.False(workout.Reconnecting.Value);
            Assert.InRange(workout.BLEDisconnectTimeoutSecondsRemaining.Value, left, 600);
        }

        /// <summary>The screensaver (a built-in's: the system app reports version 1.0.47): no touch for its 300 s
        /// shows it once the console is in a state its rule takes (here the key pulled), not while the belt runs;
        /// a touch on it closes it and the screen is bright again; shown again, the key put back closes it.</summary>
        [Fact]
        public async Task IdleTimeBringsTheScreensaverAndATouchClosesIt()
        {
            using var board = new TreadmillBoard();
            board.Start(0);
            var (app, dialogs, ble, developer) = await Start();
            Mvx.RegisterSingleton<Shire.Core.Eru.IVersionInfo>(new EruVersions());
            var screen = new Screen();
            var handler = new ScreenSaverHandler(app.Settings, Mvx.Resolve<IMvxMainThreadDispatcher>(), dialogs, screen,
                App.Null<Wolf.Core.Interfaces.ILastTouch>(), null);
            var console = await Pair(app, dialogs, ble, developer, board.Port);
            await WaitFor(() => screen.Levels.Count > 0);
            Assert.Equal(1f, screen.Levels.Last());

            board.Input("speed 3");
            await WaitFor(() => app.Settings.Console.LatestBasicInfo.CurrentState == Pelrenia.Core.Console.ConsoleState.Running);
            app.Settings.LastObservedTouch = DateTime.Now.AddSeconds(-301);
            await Task.Delay(6000);
            Assert.False(dialogs.IsDialogShown<Wolf.Core.ScreenSaver.ScreenSaverDialogViewModel>());

            board.Input("key out");
            await dialogs.Next<Wolf.Core.ScreenSaver.ScreenSaverDialogViewModel>(0, 10);
            Assert.True(handler.IsScreenSaverVisible);
            await WaitFor(() => screen.Levels.Last() == 0.1f);

            new Wolf.Core.ScreenSaver.ScreenSaverDialogViewModel(app.Settings, handler).ScreenTouched.Execute(null);
            Assert.False(handler.IsScreenSaverVisible);
            await WaitFor(() => screen.Levels.Last() == 1f);
            Assert.Equal(1f, screen.Levels.Last());

            app.Settings.LastObservedTouch = DateTime.Now.AddSeconds(-301);
            await WaitFor(() => handler.IsScreenSaverVisible);
            Assert.True(handler.IsScreenSaverVisible);
            new Wolf.Core.ScreenSaver.ScreenSaverDialogViewModel(app.Settings, handler);
            board.Input("key in");
            await WaitFor(() => !handler.IsScreenSaverVisible);
            Assert.False(handler.IsScreenSaverVisible);
            handler.Dispose();
            console.Dispose();
        }

        /// <summary>The screensaver on a built-in set to Eastern time: the system app's last touch (UTC, as GetLastTouch
        /// reads it) long past, no touch for 300 s still shows it (the local zone is the process's: no other test runs then).</summary>
        [Collection("TimeZone")]
        public class InAnotherTimeZone : IClassFixture<ApiServerFixture>
        {
            readonly ApiServerFixture server;

            public InAnotherTimeZone(ApiServerFixture server) => this.server = server;

            class LastTouch : Wolf.Core.Interfaces.ILastTouch
            {
                public Task<DateTime> GetLastTouchAysnc() => Task.FromResult(DateTime.UtcNow.AddSeconds(-400));
            }

            [Fact]
            public async Task IdleTimeBringsTheScreensaverWhateverTheTimeZone()
            {
                var zone = Environment.GetEnvironmentVariable("TZ");
                Environment.SetEnvironmentVariable("TZ", "America/New_York");
                TimeZoneInfo.ClearCachedData();
                try
                {
                    using var board = new TreadmillBoard();
                    board.Start(0);
                    var (app, dialogs, ble, developer) = await new ConsoleTests(server).Start();
                    Mvx.RegisterSingleton<Shire.Core.Eru.IVersionInfo>(new EruVersions());
                    var screen = new Screen();
                    using var handler = new ScreenSaverHandler(app.Settings, Mvx.Resolve<IMvxMainThreadDispatcher>(), dialogs, screen, new LastTouch(), null);
                    using var console = await Pair(app, dialogs, ble, developer, board.Port);
                    await WaitFor(() => screen.Levels.Count > 0);

                    board.Input("key out");
                    await WaitFor(() => app.Settings.Console.LatestBasicInfo.CurrentState == Pelrenia.Core.Console.ConsoleState.Dmk);
                    app.Settings.LastObservedTouch = DateTime.Now.AddSeconds(-301);
                    await dialogs.Next<Wolf.Core.ScreenSaver.ScreenSaverDialogViewModel>(0, 10);
                    Assert.True(handler.IsScreenSaverVisible);
                }
                finally
                {
                    Environment.SetEnvironmentVariable("TZ", zone);
                    TimeZoneInfo.ClearCachedData();
                }
            }
        }

        class Screen : Wolf.Core.Interfaces.IScreenBrightness
        {
            public readonly List<float> Levels = new List<float>();
            public bool IsDimmed { get; set; }
            public Task SetBrightness(float percentage) { lock (Levels) Levels.Add(percentage); return Task.CompletedTask; }
            public Task<float> GetSavedBrightness() => Task.FromResult(1f);
        }

        class EruVersions : Shire.Core.Eru.IVersionInfo
        {
            public string EruVersion => "1.0.47";
            public string WolfVersion => null;
            public string LauncherVersion => null;
            public string BrainboardVersion => null;
            public int SoftwareNumber => 0;
            public string SystemVersion => null;
            public string IpAddress => null;
            public string MacAddress => null;
            public Task GetVersions() => Task.CompletedTask;
        }

        [Fact]
        public async Task TheStartKeyOnTheSimulatorStartsAManualWorkoutFromTheDashboard()
        {
            using var board = new TreadmillBoard();
            board.Start(0);
            var (app, dialogs, ble, developer) = await Start();
            Mvx.RegisterSingleton<IPlatformInformation>(new Tablet());
            var screenSaver = App.Null<IScreenSaverHandler>();
            Mvx.RegisterSingleton<IStartWorkoutService>(new StartWorkoutService(app.Settings));
            var console = await Pair(app, dialogs, ble, developer, board.Port);
            var dashboard = new Wolf.Core.ViewModels.Dashboard.DashboardViewModel(app.Settings, app.Api, App.Null<IPreferenceResolver>(),
                App.Null<Shire.Core.Wifi.IWifiIconService>(), App.Null<Wolf.Core.Util.Dashboard.IDashboardTileLoader>(),
                App.Null<Wolf.Core.Util.Dashboard.IDashboardActivityStatLoader>(), App.Null<ISchedulerService>(), new Version(), dialogs,
                Mvx.Resolve<IMvxMainThreadDispatcher>(), App.Null<IDataFetcher>(), App.Null<IDormantUpdateChecker>(),
                App.Null<Shire.Core.Util.IWorkoutEstimationCache>(), screenSaver, App.Null<IProgramWorkoutManager>(),
                Mvx.Resolve<IFeatureFlagManager>(), ble);
            await dashboard.OnViewShown();
            app.Shown.Clear();

            Assert.Equal("start requested", board.Input("start"));
            await WaitFor(() => app.ShownTypes.Contains(typeof(Wolf.Core.ViewModels.InWorkout.PreparingWorkoutViewModel)));
            var preparing = app.Shown.First(x => x.ViewModelType == typeof(Wolf.Core.ViewModels.InWorkout.PreparingWorkoutViewModel));
            // A manual workout: no workout id.
            Assert.True(preparing.ParameterValues == null || !preparing.ParameterValues.TryGetValue("WorkoutId", out var id) || string.IsNullOrEmpty(id));
            console.Dispose();
        }

        /// <summary>The progress dialog a start waits on, whose console stream ends with no state, closes and answers the
        /// wait with an error (it waited for ever).</summary>
        [Fact]
        public async Task AProgressDialogWhoseStreamEndsWithNoValueAnswersWithAnError()
        {
            var app = await App.Start(server.Url);
            var tcs = new TaskCompletionSource<Wolf.Core.ViewModels.Dialogs.Progress.ProgressDialogResult>();
            var progress = new Wolf.Core.ViewModels.Dialogs.Progress.ProgressDialogViewModel(app.Settings, null)
            {
                ArbitraryData = new Wolf.Core.ViewModels.Dialogs.Progress.ProgressInitializationData("", Observable.Empty<object>(), null, null, tcs, TimeSpan.Zero)
            };
            await progress.OnViewShown();

            Assert.Same(tcs.Task, await Task.WhenAny(tcs.Task, Task.Delay(5000)));
            Assert.False(tcs.Task.Result.Success);
        }

        /// <summary>The console's Start key on a workout's pre-workout screen shown again (its activity paused and resumed)
        /// starts that workout, as at its first showing (hiding it turned the key and its request off, and nothing turned them on again).</summary>
        [Fact]
        public async Task TheStartKeyOnThePreWorkoutScreenShownAgainStartsItsWorkout()
        {
            using var board = new TreadmillBoard();
            board.Start(0);
            var (app, dialogs, ble, developer) = await Start();
            Assert.Equal(fenreVio.Api.LoginResult.Success, await app.Api.Login("runner@example.com", "stride-4-miles"));
            Mvx.RegisterSingleton<IPlatformInformation>(new Tablet());
            Mvx.RegisterSingleton<IStartWorkoutService>(new StartWorkoutService(app.Settings));
            var console = await Pair(app, dialogs, ble, developer, board.Port);
            var pre = new Wolf.Core.ViewModels.PreWorkout.PreWorkoutViewModel(app.Settings, Mvx.Resolve<IFeatureFlagManager>(), new PreferenceResolver(app.Settings, app.Api),
                app.Api, App.Null<IBleRadioStatusService>(), new BlobCacheService(new InMemoryBlobCache(), new InMemoryBlobCache()),
                App.Null<fenreVio.Api.Gateway.IIFitGatewayApiService>(), App.Null<Shire.Core.Wifi.IWifiIconService>(), App.Null<Wolf.Core.Analytics.IWolfAnalytics>(),
                App.Null<IScreenSaverHandler>(), ble);
            pre.Init(new Wolf.Core.ViewModels.PreWorkout.PreWorkoutViewModel.NavObject { WorkoutId = "w-hill-1", WorkoutSource = Wolf.Core.Analytics.WorkoutSource.Dashboard });
            pre.IsVisible = true;
            await WaitFor(() => pre.StartWorkoutEnabled);
            pre.IsVisible = false;
            pre.IsVisible = true;
            await Task.Delay(1000);
            app.Shown.Clear();

            board.Input("start");
            await WaitFor(() => app.ShownTypes.Contains(typeof(Wolf.Core.ViewModels.InWorkout.PreparingWorkoutViewModel)));
            var preparing = Assert.Single(app.Shown, x => x.ViewModelType == typeof(Wolf.Core.ViewModels.InWorkout.PreparingWorkoutViewModel));
            Assert.Equal("w-hill-1", preparing.ParameterValues["WorkoutId"]);
            console.Dispose();
        }

        /// <summary>A pairing dialog shown again (its activity paused and resumed) still swaps to the update
        /// screen when a console's update starts, as at its first showing (hiding it dropped its watch of the updater).</summary>
        [Fact]
        public async Task ATryAgainDialogShownAgainOpensTheUpdateScreenWhenAnUpdateStarts()
        {
            var app = await App.Start(server.Url);
            var updater = new Updater();
            Mvx.RegisterSingleton<Shire.Core.Services.Update.Updater.IUpdater>(updater);
            var tryAgain = new Wolf.Core.ViewModels.Dialogs.TryAgain.TryAgainViewModel(app.Settings);
            tryAgain.IsVisible = true;
            tryAgain.IsVisible = false;
            tryAgain.IsVisible = true;

            updater.Updating.OnNext(true);

            Assert.Contains(typeof(Wolf.Core.ViewModels.Settings.Maintenance.SettingsUpdateViewModel), app.ShownTypes);
        }

        /// <summary>A console's updater whose update starts when the test says.</summary>
        class Updater : Shire.Core.Services.Update.Updater.IUpdater
        {
            public readonly System.Reactive.Subjects.Subject<bool> Updating = new System.Reactive.Subjects.Subject<bool>();
            public int UpdateSize => -1;
            public IObservable<int> WhenProgressChanged => System.Reactive.Linq.Observable.Never<int>();
            public IObservable<bool> WhenIsUpdatingChanged => Updating;
            public IObservable<Shire.Core.Services.Update.UpdateState> WhenUpdateStateChanged => System.Reactive.Linq.Observable.Never<Shire.Core.Services.Update.UpdateState>();
            public Task AttemptUpdateAsync(Shire.Core.Services.Update.Updater.UpdateArgs args) => Task.CompletedTask;
            public void Dispose() { }
        }

        /// <summary>A manual workout's container (or that workout's), made as the preparing screen makes it, and set as the current one.</summary>
        static async Task<IWorkoutContainer> ManualWorkout(App app, fenreVio.Api.DataObjects.Workout workout = null)
        {
            var factory = new WorkoutContainerFactory(app.Settings, new PreferenceResolver(app.Settings, app.Api), App.Null<IScanner>(),
                Mvx.Resolve<Plugin.Connectivity.Abstractions.IConnectivity>(), App.Null<Wolf.Core.Analytics.IWolfAnalytics>(), App.Null<IBleRadioStatusService>(),
                new BlobCacheService(new InMemoryBlobCache(), new InMemoryBlobCache()), App.Null<Shire.Core.Hollywood.IVideoService>(), app.Api,
                App.Null<ICompetitionService>(), App.Null<Wolf.Core.Util.Dashboard.IDashboardActivityStatLoader>());
            var container = await factory.Create(true, 75, 1.8, workout ?? fenreVio.Api.DataObjects.Workout.ManualWorkout(true, 0, 0),
                new Wolf.Core.Analytics.AnalyticsSource(Wolf.Core.Analytics.WorkoutSource.NA));
            app.Settings.WorkoutContainer = container;
            // its charts are made on a pool thread, each subscribing to the console: none may meet the console the test disposes
            await WaitFor(() => container?.ChartData?.DataInitialized.Value != false);
            return container;
        }

        /// <summary>A manual workout on one of the secret settings' mock consoles, the app's console.</summary>
        static async Task<(IWorkoutContainer, Shire.Core.FitPro.Console.FenreVioProConsole)> MockWorkout(App app, MockType type)
        {
            var console = Shire.Core.FitPro.Console.Mock.MockFitProConsoleFactory.GetMockConsole(type,
                new Shire.Core.FitPro.Console.Mock.MockFitProConsoleOptions { TickTimeSpan = TimeSpan.FromMilliseconds(200) });
            app.Settings.Console = console;
            return (await ManualWorkout(app), console);
        }

        /// <summary>The workout started, its warm-up skipped as its button does, and the board running.</summary>
        static async Task PastWarmUp(IWorkoutContainer container, FenreVioProConsole console)
        {
            var runner = (Shire.Core.Services.Playback.IWorkoutRunner) container.WorkoutRunner;
            await runner.Start();
            await WaitFor(() => console.LatestBasicInfo.CurrentState == Pelrenia.Core.Console.ConsoleState.WarmUp);
            await runner.FinishWarmUp();
            await WaitFor(() => console.LatestBasicInfo.CurrentState == Pelrenia.Core.Console.ConsoleState.Running);
        }

        /// <summary>In the warm-up the console's stop key pauses the workout (it ended it at once), and the safety key pulled and
        /// put back leaves it paused (it ran the belt as a workout the app never counted as entered: its log was lost); each time the
        /// start key resumes the warm-up.</summary>
        [Fact]
        public async Task TheStopKeyOrTheSafetyKeyInTheWarmUpPausesItAndTheStartKeyResumesTheWarmUp()
        {
            using var board = new TreadmillBoard();
            board.Start(0);
            var (app, dialogs, ble, developer) = await Start();
            var console = await Pair(app, dialogs, ble, developer, board.Port);
            var container = await ManualWorkout(app);
            await ((Shire.Core.Services.Playback.IWorkoutRunner) container.WorkoutRunner).Start();
            await WaitFor(() => console.LatestBasicInfo.CurrentState == Pelrenia.Core.Console.ConsoleState.WarmUp);
            board.Input("stop");
            await WaitFor(() => console.LatestBasicInfo.CurrentState != Pelrenia.Core.Console.ConsoleState.WarmUp);
            Assert.Equal(Pelrenia.Core.Console.ConsoleState.Pause, console.LatestBasicInfo.CurrentState);
            board.Input("start");
            await WaitFor(() => console.LatestBasicInfo.CurrentState != Pelrenia.Core.Console.ConsoleState.Pause);
            Assert.Equal(Pelrenia.Core.Console.ConsoleState.WarmUp, console.LatestBasicInfo.CurrentState);
            board.Input("key out");
            board.Input("key in");
            await WaitFor(() => console.LatestBasicInfo.CurrentState == Pelrenia.Core.Console.ConsoleState.Pause);
            board.Input("start");
            await WaitFor(() => console.LatestBasicInfo.CurrentState != Pelrenia.Core.Console.ConsoleState.Pause);
            Assert.Equal(Pelrenia.Core.Console.ConsoleState.WarmUp, console.LatestBasicInfo.CurrentState);
            console.Dispose();
        }

        [Fact]
        public async Task AManualWorkoutOnTheSimulatorShowsItsLiveValuesAndItsLogIsPosted()
        {
            using var board = new TreadmillBoard();
            board.Start(0);
            var (app, dialogs, ble, developer) = await Start();
            Assert.Equal(fenreVio.Api.LoginResult.Success, await app.Api.Login("runner@example.com", "stride-4-miles"));
            var console = await Pair(app, dialogs, ble, developer, board.Port);
            var container = await ManualWorkout(app);
            var speed = new Wolf.Core.Services.WorkoutContainer.Metrics.Speed.SpeedMetric(container);
            var incline = new Wolf.Core.Services.WorkoutContainer.Metrics.Incline.InclineMetric(container);
            var time = new Wolf.Core.Services.WorkoutContainer.Metrics.Time.TimeMetric(container);
            var distance = new Wolf.Core.Services.WorkoutContainer.Metrics.Distance.DistanceInMetersMetric(container);
            var calories = new Wolf.Core.Services.WorkoutContainer.Metrics.Calories.CaloriesBurnedMetric(container);

            await PastWarmUp(container, console);
            board.Input("speed 12");
            board.Input("incline 2");
            // Past a minute (shorter logs are not saved), the in-workout values are the board's.
            await WaitFor(() => (int) board.Get(BitField.RunningTime) >= 70, 120);
            double Shown(Wolf.Core.Services.WorkoutContainer.Metrics.MetricBase metric) =>
                double.Parse(metric.Metric, System.Globalization.CultureInfo.InvariantCulture);
            var said = $"{speed.Metric} {incline.Metric} {time.Metric} {distance.Metric} {calories.Metric}";
            Assert.True(Math.Abs(Shown(speed) - 12) < 0.1, said);
            Assert.True(Math.Abs(Shown(incline) - 2) < 0.1, said);
            Assert.InRange(Shown(distance), (int) board.Get(BitField.CurrentDistance) - 15, (int) board.Get(BitField.CurrentDistance));
            Assert.InRange(Shown(calories), 1, (double) board.Get(BitField.CurrentCalories));
            Assert.StartsWith("1:", time.Metric.TrimStart('0'));

            // The person ends it at the machine: paused, then results; the log screen posts the log.
            board.Input("stop");
            board.Input("stop");
            await WaitFor(() => console.LatestBasicInfo.CurrentState == Pelrenia.Core.Console.ConsoleState.Results);
            var meters = (int) board.Get(BitField.CurrentDistance);
            var log = new Wolf.Core.ViewModels.LogScreen.LogScreenViewModel(app.Settings, app.Api, App.Null<fenreVio.Api.Gateway.IIFitGatewayApiService>(),
                new PreferenceResolver(app.Settings, app.Api), App.Null<Shire.Core.Wifi.IWifiIconService>(), App.Null<Wolf.Core.Services.Sharing.IWolfSharingService>(),
                dialogs, Mvx.Resolve<IFeatureFlagManager>(), uploadWorkoutLogsService: new UploadWorkoutLogsService(app.Api, app.Settings));
            log.Init(new Wolf.Core.ViewModels.LogScreen.BaseLogScreenViewModel.LogScreenNavObject { PostWorkout = true, FromWolf = true });
            await log.OnViewShown();
            var saved = server.Store.ActivityLogs.Last(l => (string) l["user_id"] == "u1");
            Assert.InRange((double) saved["summary"]["total_meters"], meters - 15, meters + 1);
            console.Dispose();
        }

        /// <summary>A walk at the belt's least speed (0.8 kph) averages over an hour a km; the Avg Pace flipper shows it
        /// as hours and minutes, and its unit says hours, as the Pace flipper's does.</summary>
        [Fact]
        public async Task TheAveragePaceOfASlowWalkIsInHoursPerKm()
        {
            using var board = new TreadmillBoard();
            board.Start(0);
            var (app, dialogs, ble, developer) = await Start();
            var console = await Pair(app, dialogs, ble, developer, board.Port);
            var container = await ManualWorkout(app);
            var pace = new Wolf.Core.Services.WorkoutContainer.Metrics.Pace.AveragePaceMetric(container);
            await PastWarmUp(container, console);
            board.Input("speed 0.8");
            await WaitFor(() => pace.Metric == "1:15", 120);
            Assert.Equal("1:15", pace.Metric);
            Assert.Equal("hrs\u00A0\u2044\u00A0km", pace.UnitLabel);
            console.Dispose();
        }

        /// <summary>The Avg HR flipper (a treadmill's heart-rate flippers) follows the board's pulse as it rises with the speed,
        /// as the Max HR flipper does.</summary>
        [Fact]
        public async Task TheAverageHeartRateFollowsTheBoardsPulse()
        {
            using var board = new TreadmillBoard();
            board.Start(0);
            var (app, dialogs, ble, developer) = await Start();
            var console = await Pair(app, dialogs, ble, developer, board.Port);
            var container = await ManualWorkout(app);
            var average = new Wolf.Core.Services.WorkoutContainer.Metrics.HeartRate.AverageHeartRateMetric(container);
            await PastWarmUp(container, console);
            // At 8 kph the board's pulse is 118 for some seconds, then 130 at 10 kph.
            board.Input("speed 8");
            await Task.Delay(8000);
            board.Input("speed 10");
            await WaitFor(() => double.TryParse(average.Metric, out var bpm) && bpm > 95, 40);
            Assert.True(double.Parse(average.Metric) > 95, average.Metric);
            console.Dispose();
        }

        /// <summary>w-hill-2's 3000 m at a slow 2 kph leave more than an hour: its Remaining Time shows hours, minutes and
        /// seconds (the workout clocks show hours and minutes only from 10 hours on, where their "hrs" label starts), not "1:29",
        /// which reads as a minute and a half.</summary>
        [Fact]
        public async Task ARemainingTimeOfOverAnHourShowsItsHoursMinutesAndSeconds()
        {
            using var board = new TreadmillBoard();
            board.Start(0);
            var (app, dialogs, ble, developer) = await Start();
            await app.Api.Login("runner@example.com", "stride-4-miles");
            var console = await Pair(app, dialogs, ble, developer, board.Port);
            var container = await ManualWorkout(app, await fenreVio.Api.DataObjects.Workout.Get(app.Api, "w-hill-2", true));
            var remaining = new Wolf.Core.Services.WorkoutContainer.Metrics.Time.TimeRemainingMetric(container);
            await PastWarmUp(container, console);
            board.Input("speed 2");
            await Task.Delay(5000);
            Assert.Matches(@"^1:\d\d:\d\d$", remaining.Metric);
            console.Dispose();
        }

        /// <summary>The HUD's lap count of a time workout (w-hill-1, 20 minutes) is its current lap alone: it showed "1/3",
        /// the 1200 s target counted as 1200 m of 400 m laps.</summary>
        [Fact]
        public async Task ATimeWorkoutsHudLapCountHasNoTotalFromItsSeconds()
        {
            using var board = new TreadmillBoard();
            board.Start(0);
            var (app, dialogs, ble, developer) = await Start();
            await app.Api.Login("runner@example.com", "stride-4-miles");
            var console = await Pair(app, dialogs, ble, developer, board.Port);
            app.Settings.IsMetric = true;
            var container = await ManualWorkout(app, await fenreVio.Api.DataObjects.Workout.Get(app.Api, "w-hill-1", true));
            await PastWarmUp(container, console);
            board.Input("speed 10");
            await WaitFor(() => container.ConsoleConfiguration.HudWheelBottomMetric.Metric?.StartsWith("1") == true, 10);
            Assert.Equal("1", container.ConsoleConfiguration.HudWheelBottomMetric.Metric);
            console.Dispose();
        }

        /// <summary>On a rower (the secret settings' mock devices): the Avg 500M Split flipper shows the console's average split
        /// as it comes, as the 500M Split flipper shows the split.</summary>
        [Fact]
        public async Task ARowersAverageSplitIsShown()
        {
            var (app, _, _, _) = await Start();
            var (container, console) = await MockWorkout(app, MockType.Rower);
            var average = new Wolf.Core.Services.WorkoutContainer.Metrics.FiveHundredSplit.AvgFiveHundredSplitMetric(container);
            await PastWarmUp(container, console);
            await WaitFor(() => average.Metric != Wolf.Core.Resources.AppStrings.blank_stat, 10);
            Assert.Matches(@"^\d:\d\d$", average.Metric);
            console.Dispose();
        }

        /// <summary>On a rower (the secret settings' mock rower): the charts page's 500 m split line, the rower's first chart, starts
        /// switched on, its board reporting the split (it waited for a field no board reports, and started off).</summary>
        [Fact]
        public async Task ARowersSplitChartStartsSwitchedOn()
        {
            var (app, _, _, _) = await Start();
            var (container, console) = await MockWorkout(app, MockType.Rower);
            var split = container.ChartData.Groups.Single(x => x.GroupType.ToString() == "FiveHundredSplit");
            Assert.False(container.ChartData.IsInitiallyDisabled(split));
            console.Dispose();
        }

        /// <summary>A manual workout on a mock console and the in-workout charts page (the HUD's) over it, set up as it is shown.</summary>
        static async Task<(Wolf.Core.ViewModels.InWorkout.Hud.InWorkoutChartsHudViewModel, FenreVioProConsole)> ChartsHud(App app, MockType type)
        {
            var (_, console) = await MockWorkout(app, type);
            var hud = new Wolf.Core.ViewModels.InWorkout.Hud.InWorkoutChartsHudViewModel(app.Settings, App.Null<ISettingsRouter>(), app.Api,
                App.Null<IHRTrainingService>(), App.Null<IWorkoutFeatureService>(), System.Reflection.DispatchProxy.Create<IHeartRateService, NoStrap>());
            await hud.Init();
            return (hud, console);
        }

        /// <summary>The heart-rate service with no strap known.</summary>
        internal class NoStrap : App.NullProxy
        {
            protected override object Invoke(System.Reflection.MethodInfo method, object[] args)
                => method.Name == "get_HeartRate" ? App.Null<Shire.Core.Ble.HeartRate.IHeartRateHelper>() : base.Invoke(method, args);
        }

        /// <summary>The charts page's line of the given metric: its index among the page's lines, and its configuration.</summary>
        static (int, Shire.Core.Charts.ChartMetricConfiguration) Line(Wolf.Core.ViewModels.InWorkout.Hud.InWorkoutChartsHudViewModel hud,
            Shire.Core.Charts.ChartMetricConfiguration.MetricType metric)
        {
            var index = Array.FindIndex(hud.ChartData.MetricModels, x => x?.DataConfig.Metric == metric);
            return (index, hud.ChartData.MetricModels[index].DataConfig);
        }

        /// <summary>On a treadmill and an elliptical (the mock consoles): the charts page draws the incline line at the
        /// console's grade on the left axis, whose range the page sets from the console's grades (it went through the elevation
        /// scaler, made for metres climbed, onto the heart rate's right axis).</summary>
        [Fact]
        public async Task TheInclineIsChartedAtItsGradeOnTheLeftAxis()
        {
            var (app, _, _, _) = await Start();
            foreach (var type in new[] { MockType.Treadmill, MockType.Elliptical })
            {
                var (hud, console) = await ChartsHud(app, type);
                var (index, incline) = Line(hud, Shire.Core.Charts.ChartMetricConfiguration.MetricType.Incline);
                var grade = console.ConsoleInfo.MaxIncline;
                Assert.Equal(grade, hud.ScalerForMetric(index)?.ScaleValue(grade) ?? grade);
                Assert.True(incline.IsLeftAxis, type.ToString());
                Assert.InRange(grade, hud.LeftMin.Value, hud.LeftMax.Value);
                console.Dispose();
            }
        }

        /// <summary>On a bike, an incline bike and a rower (the mock consoles): the charts page draws the resistance line on the left
        /// axis, whose range the page sets from the console's levels, and a bike's RPM on the right one (they were the other way round:
        /// the RPM ran off the top of the left axis, the levels lay flat at the foot of the right).</summary>
        [Fact]
        public async Task TheResistanceIsChartedOnTheLeftAxisAndABikesRpmOnTheRight()
        {
            var (app, _, _, _) = await Start();
            foreach (var type in new[] { MockType.Bike, MockType.InclineBike, MockType.Rower })
            {
                var (hud, console) = await ChartsHud(app, type);
                Assert.True(Line(hud, Shire.Core.Charts.ChartMetricConfiguration.MetricType.Resistance).Item2.IsLeftAxis, type.ToString());
                Assert.InRange(console.ConsoleInfo.MaxResistanceLevel, hud.LeftMin.Value, hud.LeftMax.Value);
                if (type != MockType.Rower)
                    Assert.False(Line(hud, Shire.Core.Charts.ChartMetricConfiguration.MetricType.Rpm).Item2.IsLeftAxis, type.ToString());
                console.Dispose();
            }
        }

        /// <summary>On each machine (the mock consoles): the charts page draws the heart rate on the right axis, the heart-rate
        /// zones' one, with its zone lines shown (no chart group was the heart rate's, so neither was drawn).</summary>
        [Fact]
        public async Task TheHeartRateIsChartedOnTheRightAxisWithItsZones()
        {
            var (app, _, _, _) = await Start();
            foreach (var type in new[] { MockType.Treadmill, MockType.Bike, MockType.Elliptical, MockType.Rower })
            {
                var (hud, console) = await ChartsHud(app, type);
                Assert.True(hud.ShowHRZoneLabels, type.ToString());
                Assert.False(Line(hud, Shire.Core.Charts.ChartMetricConfiguration.MetricType.HeartRate).Item2.IsLeftAxis, type.ToString());
                console.Dispose();
            }
        }

        /// <summary>A club console whose owner set Max Workout Pause Time to 2 min (Equipment Settings): its workout's start gives
        /// the console a 120 s pause timeout (it kept its 600 s).</summary>
        [Fact]
        public async Task AClubsMaxPauseTimeIsTheConsolesPauseTimeout()
        {
            var (app, _, _, _) = await Start();
            var club = await ClubLocalSettings.CreateAsync(new BlobCacheService(new InMemoryBlobCache(), new InMemoryBlobCache()), null, null);
            club.ClubMaxPauseTimeMinutes = 2;
            Mvx.RegisterSingleton<ISettingsRouter>(new ClubUserClubSettingsRouter(app.Settings, club, app.Api, null, null));
            var (container, console) = await MockWorkout(app, MockType.Treadmill);
            await PastWarmUp(container, console);
            Assert.Equal(120, console.ConsoleInfo.PauseTimeoutSeconds);
            console.Dispose();
        }

        /// <summary>On an elliptical and a spin bike (the secret settings' mock devices): the Calories / Hour flipper
        /// works out the rate from the machine's watts, as on a bike.</summary>
        [Fact]
        public async Task AnEllipticalsAndASpinBikesCaloriesPerHourAreShown()
        {
            var (app, _, _, _) = await Start();
            foreach (var type in new[] { MockType.Elliptical, MockType.SpinBike })
            {
                var (container, console) = await MockWorkout(app, type);
                var perHour = new Wolf.Core.Services.WorkoutContainer.Metrics.Calories.CaloriesPerHourMetric(container);
                await PastWarmUp(container, console);
                await WaitFor(() => perHour.Metric != "0", 10);
                Assert.True(double.Parse(perHour.Metric) > 0, type + ": " + perHour.Metric);
                console.Dispose();
            }
        }

        /// <summary>Equipment Settings' units turned to standard on a rower: the notice that a rower's workout data is shown in
        /// metric (its board reports ConsoleType.Rower).</summary>
        [Fact]
        public async Task ARowersUnitsTurnedToStandardShowTheMetricNotice()
        {
            var (app, dialogs, _, _) = await Start();
            var console = Shire.Core.FitPro.Console.Mock.MockFitProConsoleFactory.GetMockConsole(MockType.Rower,
                new Shire.Core.FitPro.Console.Mock.MockFitProConsoleOptions());
            app.Settings.Console = console;
            Mvx.RegisterSingleton(App.Null<IDeviceInformation>());
            var settings = new Wolf.Core.ViewModels.Settings.EquipmentSettings.EquipmentSettingsViewModel(app.Settings, app.Api,
                App.Null<IPreferenceResolver>(), App.Null<Wolf.Core.Services.ISettingsRouter>(), App.Null<Wolf.Core.Services.ITelevisionTunerService>(),
                App.Null<Wolf.Core.Analytics.IWolfAnalytics>(), App.Null<Wolf.Core.Services.ISetUnitsService>());
            await ((IMvxAsyncCommand)settings.DoUnitOfMeasurement).ExecuteAsync();
            var notice = (ConfirmationInitializationData) await dialogs.Next<SimpleConfirmationDialogViewModel>(0, 5);
            Assert.Equal("Rower workout data is shown in metric units.", notice.Message);
            console.Dispose();
        }

        /// <summary>Equipment Settings on a console with a TV (a TV URL in the secret settings): its TV captions switch is
        /// named, as the in-workout settings' is.</summary>
        [Fact]
        public async Task TheEquipmentSettingsTvCaptionsSwitchHasItsTitle()
        {
            var (app, _, _, _) = await Start();
            Mvx.RegisterSingleton(App.Null<IDeviceInformation>());
            var settings = new Wolf.Core.ViewModels.Settings.EquipmentSettings.EquipmentSettingsViewModel(app.Settings, app.Api,
                App.Null<IPreferenceResolver>(), App.Null<Wolf.Core.Services.ISettingsRouter>(), App.Null<Wolf.Core.Services.ITelevisionTunerService>(),
                App.Null<Wolf.Core.Analytics.IWolfAnalytics>(), App.Null<Wolf.Core.Services.ISetUnitsService>());
            Assert.Equal("TV Closed Captions", settings.TvClosedCaptionsTitle.Value);
        }

        /// <summary>The dashboard page's setup names the machine's kind: a bike's and a spin bike's is cycling (their
        /// boards report ConsoleType.Bike and SpinBike).</summary>
        [Fact]
        public async Task TheDashboardPageIsToldABikeIsForCycling()
        {
            await Start();
            var text = typeof(Wolf.Core.ViewModels.Dashboard.DashboardViewModel).GetMethod("EquipmentTypeText",
                System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
            foreach (var type in new[] { MockType.Bike, MockType.SpinBike })
            {
                var console = Shire.Core.FitPro.Console.Mock.MockFitProConsoleFactory.GetMockConsole(type,
                    new Shire.Core.FitPro.Console.Mock.MockFitProConsoleOptions());
                Assert.Equal("cycling", text.Invoke(null, new object[] { console.ConsoleInfo?.MachineType }));
                console.Dispose();
            }
        }

        /// <summary>The in-workout configuration of each machine the app's consoles stand for (the mock consoles' types: treadmill,
        /// bike, incline bike, spin bike, elliptical, rower, hybrid) loads as the workout's start asks the configuration
        /// factory for it: its embedded JSON file is there and builds the screen's layout; its warm-up is the one the
        /// in-workout settings' picker keeps.</summary>
        [Fact]
        public async Task EachMachinesWorkoutConfigurationLoads()
        {
            var (app, _, _, _) = await Start();
            Mvx.Resolve<IWorkoutSettings>().WarmUpSeconds = 5 * 60;
            foreach (var type in new[] { MockType.Treadmill, MockType.Bike, MockType.InclineBike, MockType.SpinBike, MockType.Elliptical, MockType.Rower, MockType.Hybrid })
            {
                app.Settings.Console = Shire.Core.FitPro.Console.Mock.MockFitProConsoleFactory.GetMockConsole(type, new Shire.Core.FitPro.Console.Mock.MockFitProConsoleOptions());
                var container = await ManualWorkout(app);
                Assert.True(container?.ConsoleConfiguration is Wolf.Core.Services.WorkoutContainer.Configurations.JsonConsoleConfiguration, type.ToString());
                Assert.NotEmpty(container.ConsoleConfiguration.FlipperGroup1);
                Assert.Equal(5 * 60, container.WorkoutRunner.Warmup.TargetValue);
            }
        }

        /// <summary>A program workout: its warm-up page counts down the board's warm-up clock, and a pause there resumes the warm-up; each segment sets the board's speed and incline when the workout's time
        /// reaches it (the board's read-back of what the app wrote is no key pressed), the person's own speed key holds over
        /// the next segment while its incline still follows, and the workout goes to its cool-down by itself at its length.</summary>
        [Fact]
        public async Task AProgramWorkoutsSegmentsSetTheBoardAndItEndsAtItsLength()
        {
            using var board = new TreadmillBoard();
            board.Start(0);
            var (app, dialogs, ble, developer) = await Start();
            var console = await Pair(app, dialogs, ble, developer, board.Port);
            fenreVio.Api.DataObjects.Workout.Control At(double at, fenreVio.Api.DataObjects.Workout.Control.ControlType type, double value) =>
                new fenreVio.Api.DataObjects.Workout.Control { At = at, Type = type, Value = value };
            var mps = fenreVio.Api.DataObjects.Workout.Control.ControlType.Mps;
            var grade = fenreVio.Api.DataObjects.Workout.Control.ControlType.Incline;
            var workout = new fenreVio.Api.DataObjects.Workout
            {
                Id = "w-short", Title = "Short Hills", Target = fenreVio.Api.DataObjects.Workout.TargetType.Seconds, TargetValue = 16,
                Controls = new List<fenreVio.Api.DataObjects.Workout.Control> { At(0, mps, 2), At(0, grade, 1), At(6, mps, 2.5), At(6, grade, 3), At(11, mps, 3), At(11, grade, 2) }
            };
            var container = await ManualWorkout(app, workout);
            // the warm-up page counts down the board's warm-up clock
            var runner = (Shire.Core.Services.Playback.IWorkoutRunner) container.WorkoutRunner;
            await runner.Start();
            await WaitFor(() => console.LatestBasicInfo.CurrentState == Pelrenia.Core.Console.ConsoleState.WarmUp);
            var warmUp = new Wolf.Core.ViewModels.InWorkout.Pages.InWorkoutWarmCoolViewModel(app.Settings,
                App.Null<Wolf.Core.Hollywood.Services.VideoBufferMonitoring.IVideoBufferMonitoringService>());
            await WaitFor(() => warmUp.TimeRemainingToDisplay == "2:57", 10);
            Assert.Equal("2:57", warmUp.TimeRemainingToDisplay);
            // paused in the warm-up and resumed, the board goes on with its warm-up, its clock where it stopped (the running stats and
            // the workout's entry wait for the warm-up's end: resumed as running, its log was lost)
            console.PauseWorkout();
            await WaitFor(() => console.LatestBasicInfo.CurrentState == Pelrenia.Core.Console.ConsoleState.Pause);
            console.ResumeWorkout();
            await WaitFor(() => console.LatestBasicInfo.CurrentState != Pelrenia.Core.Console.ConsoleState.Pause);
            Assert.Equal(Pelrenia.Core.Console.ConsoleState.WarmUp, console.LatestBasicInfo.CurrentState);
            Assert.InRange((int) board.Get(BitField.CurrentTime), 165, 178);
            await runner.FinishWarmUp();
            await WaitFor(() => console.LatestBasicInfo.CurrentState == Pelrenia.Core.Console.ConsoleState.Running);
            await WaitFor(() => (int) board.Get(BitField.RunningTime) >= 8, 30);
            Assert.Equal(9.0, (double) board.Get(BitField.Kph), 1);
            Assert.Equal(3.0, (double) board.Get(BitField.Grade), 1);
            board.Input("speed 8");
            await WaitFor(() => (int) board.Get(BitField.RunningTime) >= 13, 30);
            Assert.Equal(8.0, (double) board.Get(BitField.Kph), 1);
            Assert.Equal(2.0, (double) board.Get(BitField.Grade), 1);
            await WaitFor(() => console.LatestBasicInfo.CurrentState == Pelrenia.Core.Console.ConsoleState.CoolDown, 30);
            Assert.InRange((int) board.Get(BitField.RunningTime), 16, 19);
            console.Dispose();
        }

        /// <summary>The map workout (w-map-1, a route) on the simulator: the runner's place on the map (the current user's
        /// position update, which moves the in-workout map's marker) goes along the route with the distance the board reports.</summary>
        [Fact]
        public async Task AMapWorkoutsRunnerGoesAlongItsRouteWithTheBoardsDistance()
        {
            using var board = new TreadmillBoard();
            board.Start(0);
            var (app, dialogs, ble, developer) = await Start();
            Assert.Equal(fenreVio.Api.LoginResult.Success, await app.Api.Login("runner@example.com", "stride-4-miles"));
            var console = await Pair(app, dialogs, ble, developer, board.Port);
            var workout = await fenreVio.Api.DataObjects.Workout.Get(app.Api, "w-map-1", true);
            Mvx.RegisterSingleton(App.Null<fenreVio.Api.Gateway.IIFitGatewayApiService>());
            var container = await ManualWorkout(app, workout);
            var runner = Assert.Single(container.ConsoleConfiguration.UserUpdates);
            await PastWarmUp(container, console);
            board.Input("speed 16");
            await WaitFor(() => runner.Meter >= 20, 60);
            var path = workout.Geo.Path;
            Assert.True(runner.Location.GetDistanceTo(Shire.Core.Util.LatLngConverter.ToGoogleLatLng(path.LatLngAtMeter(runner.Meter))) < 5);
            Assert.True(runner.Location.GetDistanceTo(Shire.Core.Util.LatLngConverter.ToGoogleLatLng(path.LatLngAtMeter(0))) >= 15);
            console.Dispose();
        }

        /// <summary>The pulse of the chest strap the board receives is the workout's live heart rate (the
        /// workout's strap helper passes it on, the stats page shows its heart-rate flippers); the hand grips' pulse is,
        /// by the helper's rule, no strap link.</summary>
        [Fact]
        public async Task TheConsolesStrapPulseIsTheLiveHeartRateAndItsHandGripsAreNoStrapLink()
        {
            using var board = new TreadmillBoard();
            board.Start(0);
            var (app, dialogs, ble, developer) = await Start();
            Assert.Equal(fenreVio.Api.LoginResult.Success, await app.Api.Login("runner@example.com", "stride-4-miles"));
            var console = await Pair(app, dialogs, ble, developer, board.Port);
            var container = await ManualWorkout(app);
            var stats = new Wolf.Core.ViewModels.InWorkout.Header.Pages.StatsHeaderPageViewModel(app.Settings);
            var heartRate = new Wolf.Core.Services.WorkoutContainer.Metrics.HeartRate.HeartRateMetric(container);
            await PastWarmUp(container, console);

            // At 8 kph the board's pulse is 118, from its chest strap.
            board.Input("speed 8");
            await WaitFor(() => heartRate.Metric == "118" && stats.ConnectedToHeartRateMonitor.Value, 40);
            Assert.Equal("118", heartRate.Metric);
            Assert.True(container.HeartRateHelper.IsConnected);
            Assert.True(stats.ConnectedToHeartRateMonitor.Value);

            board.Input("pulse hand");
            await WaitFor(() => !container.HeartRateHelper.IsConnected);
            Assert.False(container.HeartRateHelper.IsConnected);
            console.Dispose();
        }

        /// <summary>The workout's strap connected reaches the feature service, whose scaling mode turns ActivePulse on
        /// with it (Smart HR Training on): nothing told it, so a video workout's ActivePulse stayed off with the strap's pulse shown.
        /// The idle board's first pulse (no source) counts, by the helper's rule, as a link, so the grips' pulse comes first.</summary>
        [Fact]
        public async Task TheWorkoutsStrapConnectedReachesTheFeatureService()
        {
            using var board = new TreadmillBoard();
            board.Start(0);
            var (app, dialogs, ble, developer) = await Start();
            Assert.Equal(fenreVio.Api.LoginResult.Success, await app.Api.Login("runner@example.com", "stride-4-miles"));
            var console = await Pair(app, dialogs, ble, developer, board.Port);
            var features = new WorkoutFeatureService(Mvx.Resolve<IFeatureFlagManager>(), App.Null<IDeviceInformation>(), app.Api);
            Mvx.RegisterSingleton<IWorkoutFeatureService>(features);
            Mvx.RegisterSingleton<IPersonalTrainingSettings>(new PersonalTrainingSettings(app.Api));
            var container = await ManualWorkout(app);
            await PastWarmUp(container, console);

            board.Input("pulse hand");
            board.Input("speed 8");
            await WaitFor(() => console.LatestBasicInfo.CurrentPulse?.PulseSource == Pelrenia.Core.DataObjects.Pulse.Source.Hand && !features.HeartRateMonitorConnected, 40);
            Assert.False(features.HeartRateMonitorConnected);
            board.Input("pulse chest");
            await WaitFor(() => features.HeartRateMonitorConnected, 40);
            Assert.True(features.HeartRateMonitorConnected);
            console.Dispose();
        }

        /// <summary>The demo's marketing page's workout start, through its presenter as the demo service makes
        /// it, with the simulator's idle board paired: the demo's stored workout goes to the start.</summary>
        [Fact]
        public async Task TheDemoWorkoutStartsOnTheIdleConsole()
        {
            using var board = new TreadmillBoard();
            board.Start(0);
            var (app, dialogs, ble, developer) = await Start();
            var start = new StartWorkoutService(app.Settings);
            Mvx.RegisterSingleton<IStartWorkoutService>(start);
            Mvx.RegisterSingleton(App.Null<IDeviceInformation>());
            Mvx.RegisterSingleton(App.Null<Wolf.Core.Media.Services.IMediaSettings>());
            Mvx.RegisterSingleton(App.Null<Wolf.Core.Services.Platform.IPlatformMediaVolumeService>());
            Mvx.RegisterSingleton(App.Null<Pelrenia.Core.Facades.IVolumeFacade>());
            var console = await Pair(app, dialogs, ble, developer, board.Port);
            var folder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "demo-workout-" + System.IO.Path.GetRandomFileName());
            var repository = new Wolf.Core.DemoMode.RetailDemoMode2.Repository.RetailDemoMode2Repository(new Wolf.Core.Util.Downloader.FileSystem(), folder);
            var node = repository.NodeFolder(Pelrenia.Core.Console.Manufacturer.NorraNex, Pelrenia.Core.ConsoleType.Default);
            System.IO.Directory.CreateDirectory(node);
            System.IO.File.WriteAllText(repository.AssetsListPath, "[{\"manufacturer\":\"NorraNex\",\"consoleType\":\"Default\",\"workoutVideo\":{\"fileName\":\"workout.mp4\"},\"workoutData\":{\"fileName\":\"workout.json\"}}]");
            System.IO.File.WriteAllText(System.IO.Path.Combine(node, "workout.mp4"), "video");
            System.IO.File.WriteAllText(System.IO.Path.Combine(node, "workout.json"), "{\"id\":\"w-demo-1\",\"title\":\"Store Demo Walk\"}");
            repository.Select(Pelrenia.Core.Console.Manufacturer.NorraNex, Pelrenia.Core.ConsoleType.Default);
            string started = null;
            using (start.WhenWorkoutStarted.Subscribe(x => started = x.WorkoutId))
            {
                var presenter = new Wolf.Core.DemoMode.RetailDemoMode2.Workout.RetailDemoMode2WorkoutPresenter(Mvx.Resolve<ICurrentConsoleService>(), start,
                    new Wolf.Core.DemoMode.RetailDemoMode2.Workout.RetailDemoMode2LocalWorkoutService(new Wolf.Core.Util.Downloader.FileSystem(), repository.Selected),
                    new Wolf.Core.ViewModels.BaseViewModel(app.Settings));
                Assert.Equal(Pelrenia.Core.Console.ConsoleState.Idle, console.LatestBasicInfo.CurrentState);
                Assert.True(await presenter.StartWorkoutAsync(0.5f));
            }
            Assert.Equal("w-demo-1", started);
            Assert.DoesNotContain(dialogs.Shown, x => x.Name.Contains("SimpleConfirmation"));
            console.Dispose();
            System.IO.Directory.Delete(folder, true);
        }

        /// <summary>On a built-in: in a video workout the console's own volume keys bring up the music controls
        /// (the board reports its volume as MetricType.Volume).</summary>
        [Fact]
        public async Task ABuiltInsVolumeKeyInAVideoWorkoutShowsTheMusicControls()
        {
            using var board = new TreadmillBoard();
            board.Start(0);
            var (app, dialogs, ble, developer) = await Start();
            var console = await Pair(app, dialogs, ble, developer, board.Port);
            // the board's first report (its idle state, its volume) in before the workout
            var reported = false;
            using (console.WhenMetricChanged.Subscribe(x => reported |= x.Metric == MetricChange.MetricType.Volume))
                await WaitFor(() => reported, 5);
            console.StartWorkout(8, 0, 0, 0);
            await WaitFor(() => console.LatestBasicInfo.CurrentState == Pelrenia.Core.Console.ConsoleState.Running);
            app.Settings.IsBuiltIn = true;
            Mvx.RegisterSingleton(App.Null<IWorkoutFeatureService>());
            app.Settings.WorkoutContainer = MusicTests.Answers.Of<IWorkoutContainer>(new Dictionary<string, object>
                { ["Console"] = console, ["WorkoutRunner"] = App.Null<Shire.Core.Services.Playback.IWorkoutRunner>(),
                  ["Workout"] = new fenreVio.Api.DataObjects.Workout { BrightcoveVideoId = "vid-100" } });
            var video = MusicTests.Answers.Of<Shire.Core.Hollywood.IVideoService>(new Dictionary<string, object>
                { ["PreBufferedVideoPlayer"] = App.Null<fenreVio.Video.ICombinedAudioVideoPlayer>() });
            var screen = new Wolf.Core.ViewModels.InWorkout.InWorkoutViewModel(app.Settings,
                App.Null<Wolf.Core.Hollywood.Services.VideoBufferMonitoring.IVideoBufferMonitoringService>(), video, App.Null<IMvxViewModelLoader>());
            await screen.Init();
            var shown = dialogs.Shown.Count;
            board.Input("volume 8");
            await dialogs.Next<Wolf.Core.Music.ViewModels.InWorkoutMusicControlsViewModel>(shown);
            console.Dispose();
        }

        /// <summary>A tap on the Feed.fm notification in a workout brings up the music controls (the notification
        /// asks for them by a message).</summary>
        [Fact]
        public async Task ATapOnTheFeedFmNotificationInAWorkoutShowsTheMusicControls()
        {
            using var board = new TreadmillBoard();
            board.Start(0);
            var (app, dialogs, ble, developer) = await Start();
            var console = await Pair(app, dialogs, ble, developer, board.Port);
            var messenger = new MvvmCross.Plugins.Messenger.MvxMessengerHub();
            Mvx.RegisterSingleton<MvvmCross.Plugins.Messenger.IMvxMessenger>(messenger);
            Mvx.RegisterSingleton(App.Null<IWorkoutFeatureService>());
            app.Settings.WorkoutContainer = MusicTests.Answers.Of<IWorkoutContainer>(new Dictionary<string, object>
                { ["Console"] = console, ["WorkoutRunner"] = App.Null<Shire.Core.Services.Playback.IWorkoutRunner>(),
                  ["Workout"] = new fenreVio.Api.DataObjects.Workout() });
            var video = MusicTests.Answers.Of<Shire.Core.Hollywood.IVideoService>(new Dictionary<string, object>
                { ["PreBufferedVideoPlayer"] = App.Null<fenreVio.Video.ICombinedAudioVideoPlayer>() });
            var screen = new Wolf.Core.ViewModels.InWorkout.InWorkoutViewModel(app.Settings,
                App.Null<Wolf.Core.Hollywood.Services.VideoBufferMonitoring.IVideoBufferMonitoringService>(), video, App.Null<IMvxViewModelLoader>());
            await screen.Init();
            var notification = new Wolf.Core.Music.FeedFm.Notifications.FeedFmNotificationViewModel(
                new Shire.Core.Services.InAppNotifications.InAppNotificationService(), null,
                App.Null<Wolf.Core.Media.Analytics.IFeedFmAnalyticsService>(), messenger);
            var shown = dialogs.Shown.Count;

            notification.HandleNotificationTap();

            await dialogs.Next<Wolf.Core.Music.ViewModels.InWorkoutMusicControlsViewModel>(shown);
            console.Dispose();
        }

        /// <summary>The post-workout page opened with the safety key out asks for the key (the consoles report
        /// the key out as Dmk).</summary>
        [Fact]
        public async Task ThePostWorkoutPageAsksForTheSafetyKeyLeftOut()
        {
            using var board = new TreadmillBoard();
            board.Start(0);
            var (app, dialogs, ble, developer) = await Start();
            var console = await Pair(app, dialogs, ble, developer, board.Port);
            board.Input("key out");
            await WaitFor(() => console.LatestBasicInfo.CurrentState == Pelrenia.Core.Console.ConsoleState.Dmk);
            var interactor = new Wolf.Core.Services.PostWorkout.PostWorkoutInteractor(app.Settings, dialogs, null, null, null, null, null, null,
                Mvx.Resolve<ICurrentConsoleService>(), null);
            interactor.CheckAndShowSafetyKeyDialog();
            Assert.True(dialogs.IsDialogShown<SafetyKeyDialogViewModel>());
            console.Dispose();
        }

        /// <summary>As the console goes into its cool-down, the in-workout heart-rate widget is taken down
        /// (WidgetManager.DestroyWidgetsForCooldown; the consoles report the cool-down as CoolDown).</summary>
        [Fact]
        public async Task TheCoolDownTakesDownTheHeartRateWidget()
        {
            using var board = new TreadmillBoard();
            board.Start(0);
            var (app, dialogs, ble, developer) = await Start();
            var console = await Pair(app, dialogs, ble, developer, board.Port);
            var widgets = new Wolf.Core.ViewModels.InWorkout.Widgets.WidgetManager(null, app.Settings,
                App.Null<Shire.Core.Services.InAppNotifications.IInAppNotificationService>(), Mvx.Resolve<ICurrentConsoleService>(),
                Mvx.Resolve<IWorkoutSettings>(), null, null);
            widgets.Add(Wolf.Core.ViewModels.InWorkout.Widgets.WidgetType.HRTarget, App.Null<Wolf.Core.ViewModels.InWorkout.Widgets.IWidgetAnimator>());
            console.StartWorkout(8, 0, 0, 0);
            await WaitFor(() => console.LatestBasicInfo.CurrentState == Pelrenia.Core.Console.ConsoleState.Running);
            console.StartCoolDown(3, 0, 0, 0);
            await WaitFor(() => console.LatestBasicInfo.CurrentState == Pelrenia.Core.Console.ConsoleState.CoolDown);
            await WaitFor(() => !widgets.Contains(Wolf.Core.ViewModels.InWorkout.Widgets.WidgetType.HRTarget), 5);
            Assert.False(widgets.Contains(Wolf.Core.ViewModels.InWorkout.Widgets.WidgetType.HRTarget));
            console.Dispose();
        }

        /// <summary>The screensaver shown again (its screen hidden and shown) moves its picture once each 30 s
        /// (its intervals were made again at each showing, the old ones kept, so it moved twice).</summary>
        [Fact]
        public async Task TheScreenSaverShownAgainMovesItsPictureOnceEachTime()
        {
            var app = await App.Start(server.Url);
            var scheduler = new System.Reactive.Concurrency.HistoricalScheduler();
            var saver = new Wolf.Core.ScreenSaver.ScreenSaverDialogViewModel(app.Settings, App.Null<IScreenSaverHandler>());
            typeof(Wolf.Core.ViewModels.BaseViewModel).GetField("intervalScheduler", System.Reflection.BindingFlags.NonPublic
                | System.Reflection.BindingFlags.Instance).SetValue(saver, scheduler);
            saver.IsVisible = true;
            await Task.Delay(1000);
            saver.IsVisible = false;
            saver.IsVisible = true;
            await Task.Delay(1000);
            scheduler.AdvanceBy(TimeSpan.FromSeconds(30));
            Assert.Equal(1, saver.CurrentPositionIndex.Value);
        }

        /// <summary>A built-in's safety-key alert shown again (its screen hidden and shown) counts its 300 s down a
        /// second a second (its countdown was started again at each showing, the old one kept, so it fell two a second).</summary>
        [Fact]
        public async Task TheSafetyKeyAlertShownAgainCountsDownOneASecond()
        {
            using var board = new TreadmillBoard();
            board.Start(0);
            var (app, dialogs, ble, developer) = await Start();
            var console = await Pair(app, dialogs, ble, developer, board.Port);
            board.Input("key out");
            await WaitFor(() => console.LatestBasicInfo.CurrentState == Pelrenia.Core.Console.ConsoleState.Dmk);
            app.Settings.IsBuiltIn = true;
            var scheduler = new System.Reactive.Concurrency.HistoricalScheduler();
            var alert = new SafetyKeyDialogViewModel(app.Settings);
            typeof(Wolf.Core.ViewModels.BaseViewModel).GetField("intervalScheduler", System.Reflection.BindingFlags.NonPublic
                | System.Reflection.BindingFlags.Instance).SetValue(alert, scheduler);
            alert.IsVisible = true;
            await WaitFor(() => alert.CountdownVisible.Value);
            alert.IsVisible = false;
            alert.IsVisible = true;
            await Task.Delay(1000);
            scheduler.AdvanceBy(TimeSpan.FromSeconds(3));
            Assert.Equal(297, alert.SecondsRemaining.Value);
            console.Dispose();
        }

        class Tablet : IPlatformInformation
        {
            public bool IsTablet => true;
            public double DisplaySizeInches => 10;
        }

        class Version : AppVersionService
        {
            public override string AppVersion => "1.0";
            public override int BuildNumber => 1;
        }

        /// <summary>A workout container holding only the console, as the sliders see it (metric units).</summary>
        public class Container : System.Reflection.DispatchProxy
        {
            FenreVioProConsole console;
            ConsoleStateStats stats;

            public static IWorkoutContainer For(FenreVioProConsole console)
            {
                var container = Create<IWorkoutContainer, Container>();
                ((Container) (object) container).console = console;
                return container;
            }

            protected override object Invoke(System.Reflection.MethodInfo method, object[] args) => method.Name switch
            {
                "get_Console" => console,
                "get_IsMetric" => true,
                "get_Stats" => stats ??= new ConsoleStateStats(console),
                _ => method.ReturnType.IsValueType && method.ReturnType != typeof(void) ? Activator.CreateInstance(method.ReturnType) : null,
            };
        }

        /// <summary>The manual start asked twice within a bike's six-second pedalling watch: the first request ends (it is
        /// replaced) and reports no start (its watch was dropped without an answer, and its caller waited forever).</summary>
        [Fact]
        public async Task AManualStartAskedAgainOnABikeEndsTheFirstRequest()
        {
            var app = await App.Start(server.Url);
            var start = new StartWorkoutService(app.Settings);
            var first = start.StartCyclicalManualWorkout(null, null);
            var second = start.StartCyclicalManualWorkout(null, null);
            Assert.Same(first, await Task.WhenAny(first, Task.Delay(3000)));
            Assert.False(await first);
            start.Dispose();
        }
    }

    [CollectionDefinition("TimeZone", DisableParallelization = true)]
    public class TimeZoneCollection
    {
    }
}
