using System.Threading.Tasks;
using Akavache;
using fenreVio.Api.DataObjects;
using fenreVio.Api.Util;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using Shire.Core.Services;
using Wolf.Core.Services.LockPin;
using Wolf.Core.Services.LockScreen;
using Wolf.Core.ViewModels.Dashboard;
using Wolf.Core.ViewModels.Dialogs;
using Wolf.Core.ViewModels.LockScreen;
using Shire.Core.Wifi;
using Wolf.Core.ViewModels.Settings.EquipmentInfo;
using Wolf.Core.ViewModels.Settings.Wifi;
using Xunit;
using ApiServerFixture = fenreVio.Api.Tests.ApiServerFixture;

namespace Wolf.Core.Tests
{
    /// <summary>
    /// Settings: a change is saved and shown; the lock PIN set in settings opens the lock screen, a wrong
    /// one does not.
    /// </summary>
    public class SettingsTests : IClassFixture<ApiServerFixture>
    {
        readonly ApiServerFixture server;

        public SettingsTests(ApiServerFixture server) => this.server = server;

        [Fact]
        public async Task AUnitChangeIsSavedAndShownAndOnlyTheRightLockPinOpens()
        {
            var app = await App.Start(server.Url);

            // With no one signed in the row flips the units this device keeps.
            var guestInfo = new EquipmentInfoViewModel(app.Settings, app.Api);
            await guestInfo.Init();
            var guestMetric = app.Settings.IsMetric;
            await ((IMvxAsyncCommand)guestInfo.DoUnitOfMeasurement).ExecuteAsync();
            Assert.Equal(!guestMetric, app.Settings.IsMetric);

            Assert.Equal(fenreVio.Api.LoginResult.Success, await app.Api.Login("runner@example.com", "stride-4-miles"));

            // Units: the equipment info's row flips them; the row shows the new unit, the app and the account keep it.
            var equipmentInfo = new EquipmentInfoViewModel(app.Settings, app.Api);
            await equipmentInfo.Init();
            var wasMetric = app.Settings.IsMetric;
            await ((IMvxAsyncCommand)equipmentInfo.DoUnitOfMeasurement).ExecuteAsync();
            Assert.Equal(!wasMetric, app.Settings.IsMetric);
            Assert.Contains(wasMetric ? "MPH" : "KPH", equipmentInfo.UnitOfMeasurementContent.Value);
            var me = await User.GetMe(app.Api, true, true);
            Assert.Equal(!wasMetric, (await me.GetSettings(app.Api, true)).IsMetric);

            // The lock PIN: typed twice in the settings' PIN dialog, then kept.
            var pinSettings = await PersistentLockPinSettings.CreateAsync(new BlobCacheService(new InMemoryBlobCache(), new InMemoryBlobCache()));
            var lockPin = new LockPinService(pinSettings, Mvx.Resolve<IFeatureFlagManager>(), App.Null<ICurrentConsoleService>());
            var pinDialog = new LockPinDialogViewModel(app.Settings, lockPin);
            pinDialog.ClickBack.Execute();
            for (var twice = 0; twice < 2; twice++)
            {
                foreach (var digit in new[] { "1", "2", "3", "4" })
                    ((IMvxCommand<string>)pinDialog.ClickNumber).Execute(digit);
                pinDialog.ClickConfirm.Execute();
            }
            Assert.Equal("1234", pinSettings.LockPinNumber);

            // The lock screen: a wrong PIN is refused and nothing opens; the right one opens the dashboard.
            var lockScreen = new LockScreenDialogViewModel(app.Settings, app.Api, lockPin, App.Null<ILockScreenHandler>());
            var press = (MvxAsyncCommand<string>)lockScreen.ClickNumber;
            foreach (var digit in new[] { "9", "9", "9", "9" })
                await press.ExecuteAsync(digit);
            Assert.True(lockScreen.LockPinDoesntMatch.Value);
            Assert.DoesNotContain(typeof(DashboardViewModel), app.ShownTypes);

            foreach (var digit in new[] { "1", "2", "3", "4" })
                await press.ExecuteAsync(digit);
            Assert.False(lockScreen.LockPinDoesntMatch.Value);
            Assert.Contains(typeof(DashboardViewModel), app.ShownTypes);
        }

        /// <summary>The console's pause in a workout: the lock screen's "workout ends in" follows its countdown.</summary>
        class Paused : App.NullProxy
        {
            public object Console;
            public readonly System.Reactive.Subjects.Subject<int> Remaining = new System.Reactive.Subjects.Subject<int>();

            protected override object Invoke(System.Reflection.MethodInfo method, object[] args) => method.Name switch
            {
                "get_Console" => Console,
                "get_IsInWorkout" => true,
                "get_PauseTimeoutSecondsRemaining" => 600,
                "get_WhenPausedTimeRemainingChanged" => Remaining,
                _ => base.Invoke(method, args),
            };
        }

        /// <summary>The units step of the set-up: a unit picked on its list is still the saved one when the step is shown
        /// again (the step wrote back the unit it was made with).</summary>
        [Fact]
        public async Task TheSetUpsPickedUnitIsKeptWhenItsStepIsShownAgain()
        {
            var app = await App.Start(server.Url);
            app.Settings.IsMetric = false;
            var units = new ViewModels.Onboarding.Measurements.MeasurementSelectionViewModel(app.Settings);
            await units.OnViewShown();
            units.SelectUnit.Execute(units.Measurements[1]);
            await units.OnViewShown();
            Assert.True(app.Settings.IsMetric);
        }

        [Fact]
        public async Task TheLockScreensWorkoutEndsInFollowsThePausedConsolesCountdown()
        {
            var app = await App.Start(server.Url);
            DependencySetup.InitializeDependencySupport();
            var console = System.Reflection.DispatchProxy.Create<Shire.Core.FitPro.Console.FenreVioProConsole, Paused>();
            var consoles = System.Reflection.DispatchProxy.Create<ICurrentConsoleService, Paused>();
            ((Paused)(object)consoles).Console = console;
            Mvx.RegisterSingleton(consoles);

            var lockScreen = new LockScreenDialogViewModel(app.Settings, app.Api, App.Null<ILockPinService>(), App.Null<ILockScreenHandler>());
            Assert.Equal("10:00", lockScreen.PauseTimeoutRemainingText);
            var raised = new System.Collections.Generic.List<string>();
            lockScreen.PropertyChanged += (s, e) => raised.Add(e.PropertyName);
            ((Paused)(object)console).Remaining.OnNext(590);
            Assert.Contains(nameof(LockScreenDialogViewModel.PauseTimeoutRemainingText), raised);
            Assert.Equal("9:50", lockScreen.PauseTimeoutRemainingText);
        }

        /// <summary>My Profile's name dialog: its Save follows the names typed.</summary>
        [Fact]
        public async Task TheFullNameDialogsSaveTurnsOffForANameItRefuses()
        {
            var app = await App.Start(server.Url);
            DependencySetup.InitializeDependencySupport();
            var dialog = new FullNameDialogViewModel(app.Settings, app.Api);
            dialog.Init(new FullNameDialogViewModel.NavObj { First = "Rae", Last = "Runner" });
            Assert.True(dialog.CanSave);
            var raised = new System.Collections.Generic.List<string>();
            dialog.PropertyChanged += (s, e) => raised.Add(e.PropertyName);
            dialog.LastName.Value = "R2D2";
            Assert.Contains(nameof(FullNameDialogViewModel.CanSave), raised);
            Assert.False(dialog.CanSave);
        }

        [Fact]
        public async Task MyProfilesNameAndTheInWorkoutTopSpeedAreKeptByTheAccount()
        {
            var app = await App.Start(server.Url);
            Assert.Equal(fenreVio.Api.LoginResult.Success, await app.Api.Login("cyclist@example.com", "pedal-hard"));

            // My Profile's name dialog: the name, trimmed, is the account's
            var nameDialog = new FullNameDialogViewModel(app.Settings, app.Api);
            nameDialog.Init(new FullNameDialogViewModel.NavObj { First = " Cora ", Last = "Cycle" });
            await ((IMvxAsyncCommand)nameDialog.SaveIt).ExecuteAsync();
            Assert.Equal("Cora", (await User.GetMe(app.Api, true, true)).Firstname);

            // the in-workout settings' top treadmill speed is the account's workout setting
            var me = await User.GetMe(app.Api, true, true);
            (await me.GetWorkoutScalingSettings(app.Api)).MaxTreadmillMPS = 3.5;
            await me.UpdateWorkoutScalingSettings(app.Api);
            Assert.Equal(3.5, (await (await User.GetMe(app.Api, true, true)).GetWorkoutScalingSettings(app.Api)).MaxTreadmillMPS);
        }

        /// <summary>My Profile's height picked in centimetres (a metric account) is the one shown when it is opened
        /// again (201 cm, saved as 2.01 m, came back as 200 cm: 2.01 * 100 is 200.99999999999997, cut to its whole part).</summary>
        [Fact]
        public async Task MyProfilesHeightInCentimetresIsTheOneSaved()
        {
            var app = await App.Start(server.Url);
            Assert.Equal(fenreVio.Api.LoginResult.Success, await app.Api.Login("coach@example.com", "family-of-four"));
            var me = await User.GetMe(app.Api, true, true);
            me.Height = 201 / 100.0;
            await me.Update(app.Api);
            var profile = new Wolf.Core.ViewModels.Settings.MyProfile.MyProfileViewModel(app.Settings, app.Api, new Wolf.Core.Services.PreferenceResolver(app.Settings, app.Api));
            await profile.OnViewShown();
            Assert.Equal(201, profile.SelectedHeight.Value.Height);
        }

        /// <summary>My Profile's name dialog accepted with the last name left empty, the profile not loaded (its names
        /// null): the invalid name error.</summary>
        [Fact]
        public async Task MyProfilesNameDialogWithAnEmptyLastNameShowsTheError()
        {
            var app = await App.Start(server.Url);
            var profile = new Wolf.Core.ViewModels.Settings.MyProfile.MyProfileViewModel(app.Settings, app.Api, new Wolf.Core.Services.PreferenceResolver(app.Settings, app.Api));
            profile.OpenDialog.Execute(Wolf.Core.ViewModels.Settings.MyProfile.MyProfileViewModel.DialogType.DisplayNameDialog);
            profile.InputText1.Value = "Rae";
            profile.AcceptButtonCommand.Execute(null);
            Assert.True(profile.ShowError.Value);
        }

        /// <summary>Legal: the content screen's terms of use and privacy policy open those pages.</summary>
        [Fact]
        public async Task TheContentScreensTermsAndPrivacyOpenThosePages()
        {
            var app = await App.Start(server.Url);
            var content = new ViewModels.Settings.Legal.ContentDisplayViewModel(app.Settings);
            content.OpenTermsofUseScreen.Execute(null);
            content.OpenPrivacyPolicyScreen.Execute(null);
            Assert.Equal(new[] { typeof(ViewModels.Settings.Legal.TermsOfUseViewModel), typeof(ViewModels.Settings.Legal.PrivacyPolicyViewModel) }, app.ShownTypes);
        }

        [Fact]
        public async Task TheSecretSettingsHermesScreenIsKeptOverARestart()
        {
            // the picker's choice is written to the app's cache; the next start's developer settings read it back
            var cache = new BlobCacheService(new InMemoryBlobCache(), new InMemoryBlobCache());
            (await Services.DeveloperSettings.CreateAsync(cache)).HermesViewModel = "LiveScheduleViewModel";
            await Task.Delay(200);
            Assert.Equal("LiveScheduleViewModel", (await Services.DeveloperSettings.CreateAsync(cache)).HermesViewModel);
        }

        [Fact]
        public async Task TheSecretSettingsMockDmkSwitchTogglesTheMockConsolesKey()
        {
            // the Mock DMK switch with a mock treadmill connected: the console starts pulling and putting back its key
            var app = await App.Start(server.Url);
            var console = (Shire.Core.FitPro.Console.Mock.MockFitProConsoleBase)Shire.Core.FitPro.Console.Mock.MockFitProConsoleFactory.GetMockConsole(Pelrenia.Core.Connection.MockType.Treadmill, new Shire.Core.FitPro.Console.Mock.MockFitProConsoleOptions());
            app.Settings.Console = console;
            Mvx.RegisterSingleton<Services.IDeveloperSettings>(await Services.DeveloperSettings.CreateAsync(new BlobCacheService(new InMemoryBlobCache(), new InMemoryBlobCache())));
            var secret = new ViewModels.Settings.SecretSettings.SecretSettingsViewModel(app.Settings, app.Api, Mvx.Resolve<IFeatureFlagManager>(),
                App.Null<Services.IDormantUpdateChecker>(), App.Null<fenreVio.Logger.Files.ILogFileService>());
            secret.ToggleMockDMK.Execute(null);
            Assert.True(secret.TogglingDMKEnabled.Value);
            Assert.True(console.IsTogglingDmk);
            secret.ToggleMockDMK.Execute(null);
            Assert.False(console.IsTogglingDmk);
        }

        [Fact]
        public async Task TheSecretSettingsTelevisionAddressIsKeptOverARestart()
        {
            // typed in the secret settings' TV URL, kept in the app's cache; the next start's settings hold it
            var cache = new BlobCacheService(new InMemoryBlobCache(), new InMemoryBlobCache());
            (await Services.TelevisionSettings.CreateAsync(cache, null)).TelevisionUrl = "http://tv.example/x";
            await Task.Delay(200);
            Assert.Equal("http://tv.example/x", (await Services.TelevisionSettings.CreateAsync(cache, null)).TelevisionUrl);
        }

        [Fact]
        public async Task ATelevisionAddressTypedInTheSecretSettingsMakesTheTunerAvailable()
        {
            // the equipment settings opened first (the tuner made with no address), then the TV URL typed in the secret settings
            var app = await App.Start(server.Url);
            var cache = new BlobCacheService(new InMemoryBlobCache(), new InMemoryBlobCache());
            Mvx.RegisterSingleton<Services.ITelevisionSettings>(await Services.TelevisionSettings.CreateAsync(cache, null));
            Mvx.LazyConstructAndRegisterSingleton<Services.ITelevisionTunerService, Services.TelevisionTunerService>();
            Assert.False(Mvx.Resolve<Services.ITelevisionTunerService>().IsAvailable);
            Mvx.RegisterSingleton<Services.IDeveloperSettings>(await Services.DeveloperSettings.CreateAsync(cache));
            var secret = new ViewModels.Settings.SecretSettings.SecretSettingsViewModel(app.Settings, app.Api, Mvx.Resolve<IFeatureFlagManager>(),
                App.Null<Services.IDormantUpdateChecker>(), App.Null<fenreVio.Logger.Files.ILogFileService>());
            secret.TelevisionUrl.Value = "http://127.0.0.1:1";
            Assert.True(Mvx.Resolve<Services.ITelevisionTunerService>().IsAvailable);
        }

        [Fact]
        public async Task AClubGuestGetsTheUnitsTheClubOwnerSet()
        {
            // the club owner's equipment settings set metric; the account selection screen then starts a guest's session
            var app = await App.Start(server.Url);
            var cache = new BlobCacheService(new InMemoryBlobCache(), new InMemoryBlobCache());
            var tv = await Services.TelevisionSettings.CreateAsync(cache, null);
            var resolver = new Services.PreferenceResolver(app.Settings, app.Api);
            var club = await Services.ClubLocalSettings.CreateAsync(cache, tv, resolver);
            Mvx.RegisterSingleton<Services.IClubLocalSettings>(club);
            await new Services.SetUnitsService(app.Settings, club, app.Api).SetUnits(true, isClubOwner: true);
            new ViewModels.Prelogin.ClubUnitAccountSelectionViewModel(app.Settings, club, App.Null<Services.GeoLocation.IGeoLocationService>(),
                App.Null<Analytics.IWolfAnalytics>(), null, tv, App.Null<ICurrentConsoleService>(), resolver);
            Assert.True(await new Services.ClubUserClubSettingsRouter(app.Settings, club, app.Api, resolver, tv).GetIsMetric());
        }

        [Fact]
        public async Task TheOutdatedWebViewAlertsDontShowAgainIsKeptOverARestart()
        {
            // ticked on the outdated web view engine's alert, kept in the app's cache; the next start's settings hold it
            var cache = new BlobCacheService(new InMemoryBlobCache(), new InMemoryBlobCache());
            (await Source.Services.Webview.WebviewSettings.CreateAsync(cache, null)).IgnoreOutdatedWebviewEngine = true;
            await Task.Delay(200);
            Assert.True((await Source.Services.Webview.WebviewSettings.CreateAsync(cache, null)).IgnoreOutdatedWebviewEngine);
        }

        [Fact]
        public async Task TheSecretSettingsFlagViewerShowsTheSupportedLanguagesText()
        {
            // the languages' flag holds a list ("de,es", as the flag file gives it), which the viewer's row shows, not a toggle's False
            var app = await App.Start(server.Url);
            var flags = new FeatureFlagManager(app.Api, null);
            flags.SetStringFlagTemporarily(FeatureFlags.SupportedLanguages, "de,es");
            Assert.Equal("de,es", new ViewModels.Settings.SecretSettings.FeatureFlagItemViewModel(FeatureFlags.SupportedLanguages, flags).DisplayValue);
        }

        [Fact]
        public async Task TheWorkoutPagesOfTheBetaEnvironmentTakeTheDevUrlFlag()
        {
            // with no workouts page flag, the Beta environment's workout pages are at the Dev url flag (as the flag file gives it)
            var app = await App.Start(server.Url);
            var flags = new FeatureFlagManager(app.Api, null);
            flags.SetStringFlagTemporarily(FeatureFlags.WolfWorkoutWebViewDefaultUrlDev, "http://127.0.0.1/web/dev-workouts/");
            app.Settings.EnvironmentToUse = fenreVio.Api.Environments.Environments.Beta;
            Assert.Equal("http://127.0.0.1/web/dev-workouts/post", ViewModels.BaseWorkoutWebviewViewModel.GenerateUrl(flags, "post"));
        }

        [Fact]
        public async Task TheOtherNetworkDialogListsEachSecurityOnceAndOpensOnTheNetworks()
        {
            var app = await App.Start(server.Url);
            var dialog = new SettingsOtherWifiDialogViewModel(app.Settings);
            Assert.Equal(new[] { "WPAWPA2", "WPAENT", "WEP", "NONE" }, dialog.SecurityTypes);

            // a new network opens on its default (open, no password); a scanned enterprise one on WPAENT, asking for the identity
            dialog.Init(new WifiNetworkInfo());
            Assert.Equal("NONE", dialog.Security.Value);
            Assert.False(dialog.NeedsPassword);
            dialog.Init(new WifiNetworkInfo(false, "Office", WifiNetworkInfo.SecurityType.WpaEnt, -60));
            Assert.Equal("WPAENT", dialog.Security.Value);
            Assert.True(dialog.IsWpaEnt);

            // settings -> Wi-Fi: an open network the radio refuses (the null service's connect answers AuthenticationError) gets the invalid credentials message
            var wifi = new SettingsWifiViewModel(app.Settings, App.Null<IWifiService>(), App.Null<Plugin.Connectivity.Abstractions.IConnectivity>());
            await ((IMvxAsyncCommand<WifiNetworkInfo>)wifi.SelectWifiNetwork).ExecuteAsync(new WifiNetworkInfo(false, "Cafe", WifiNetworkInfo.SecurityType.None, -75));
            Assert.Equal(Resources.AppStrings.authentication_invalid_user_pass, wifi.ErrorMsg.Value);
        }

        /// <summary>Settings -> Maintenance shown again (its activity paused and resumed) tells of a Wi-Fi
        /// lost for ten seconds, as at its first showing (hiding it dropped its watch of the network, made only once).</summary>
        [Fact]
        public async Task TheMaintenanceScreenShownAgainTellsOfAWifiLostForTenSeconds()
        {
            var app = await App.Start(server.Url);
            var wifi = System.Reflection.DispatchProxy.Create<IWifiService, Wifi>();
            Mvx.RegisterSingleton(wifi);
            Mvx.RegisterSingleton(App.Null<Plugin.Connectivity.Abstractions.IConnectivity>());
            Mvx.RegisterSingleton<MvvmCross.Platform.Core.IMvxMainThreadDispatcher>(Mvx.Resolve<MvvmCross.Core.Views.IMvxViewDispatcher>());
            var dialogs = System.Reflection.DispatchProxy.Create<Shire.Core.ShireMvx.IDialogPresenter, Dialogs>();
            Mvx.RegisterSingleton(dialogs);
            var maintenance = new ViewModels.Settings.Maintenance.MaintenanceViewModel(app.Settings, App.Null<Services.ICheckUpdateService>(),
                App.Null<Services.ILaunchUpdate>(), app.Api, new BlobCacheService(new InMemoryBlobCache(), new InMemoryBlobCache()),
                App.Null<Shire.Core.Util.IWorkoutEstimationCache>(), App.Null<Services.IBleConsoleService>());
            ((Dialogs)dialogs).Main = maintenance;
            maintenance.IsVisible = true;
            maintenance.IsVisible = false;
            maintenance.IsVisible = true;

            ((Wifi)wifi).States.OnNext(WifiNetworkState.Disconnected);
            await Task.Delay(11000);

            Assert.Contains(typeof(NoWifiDialogViewModel), ((Dialogs)dialogs).Shown);
        }

        /// <summary>The set-up's Wi-Fi step: an open network joined moves on to the next step once, not again when the
        /// radio then tells of the connection.</summary>
        [Fact]
        public async Task TheSetUpsWifiStepMovesOnOnceForANetworkJoined()
        {
            var app = await App.Start(server.Url);
            var wifi = System.Reflection.DispatchProxy.Create<IWifiService, Wifi>();
            ((Wifi)wifi).Connects = WifiConnectionResults.Success;
            var step = new ViewModels.Onboarding.Wifi.WifiSelectionViewModel(app.Settings, wifi, new PostWorkoutTests.Network { IsConnected = true });
            var cafe = new WifiNetworkInfo(false, "Cafe", WifiNetworkInfo.SecurityType.None, -75);
            await step.DoConnect(cafe);
            ((Wifi)wifi).Active = cafe;
            ((Wifi)wifi).States.OnNext(WifiNetworkState.Connected);
            Assert.Single(app.ShownTypes, t => t == typeof(ViewModels.Onboarding.OnBoardingSetupViewModel));
        }

        /// <summary>The no-Wi-Fi dialog runs its AfterConnected once for a connection gained while it shows (not again
        /// as it closes and is disposed), and once when it is closed with none (the pairing screen behind it goes on).</summary>
        [Fact]
        public async Task TheNoWifiDialogRunsItsAfterConnectedOnce()
        {
            var app = await App.Start(server.Url);
            var network = new PostWorkoutTests.Network();
            Mvx.RegisterSingleton<Plugin.Connectivity.Abstractions.IConnectivity>(network);
            var runs = 0;
            var dialog = new NoWifiDialogViewModel(app.Settings, App.Null<IAppLauncherService>())
                { ArbitraryData = new NoWifiDialogViewModel.DisplayData { AfterConnected = () => runs++ } };
            dialog.IsVisible = true;
            network.Connect();
            dialog.IsVisible = false;
            dialog.Dispose();
            Assert.Equal(1, runs);

            network.IsConnected = false;
            var dismissed = new NoWifiDialogViewModel(app.Settings, App.Null<IAppLauncherService>())
                { ArbitraryData = new NoWifiDialogViewModel.DisplayData { AfterConnected = () => runs++ } };
            dismissed.IsVisible = true;
            dismissed.IsVisible = false;
            dismissed.Dispose();
            Assert.Equal(2, runs);
        }

        /// <summary>The drawer closed and opened again: the new drawer's accessories badge follows a headphone that
        /// connects (the closed drawer disposed the shared accessories service, which then stopped counting).</summary>
        [Fact]
        public async Task ADrawerOpenedAgainCountsAConnectedHeadphone()
        {
            var app = await App.Start(server.Url);
            var headphones = new MusicTests.Headphones();
            var accessories = new Wolf.Core.Ble.ConnectedBluetoothAccessories.ConnectedBluetoothAccessories(
                System.Reflection.DispatchProxy.Create<Wolf.Core.Services.IHeartRateService, ConsoleTests.NoStrap>(), headphones);
            Wolf.Core.ViewModels.NavigationDrawer.NavigationContentViewModel Drawer() => new Wolf.Core.ViewModels.NavigationDrawer.NavigationContentViewModel(
                app.Settings, app.Api, null, null, App.Null<Wolf.Core.Services.Refreshing.INeedsRefreshService>(), null, null, null, null, null, accessories);
            Drawer().Dispose();
            var drawer = Drawer();
            headphones.Connect();
            Assert.Equal(1, drawer.BluetoothAccessoriesCount.Value);
        }

        /// <summary>A Wi-Fi radio whose network state changes when the test says.</summary>
        internal class Wifi : App.NullProxy
        {
            public readonly System.Reactive.Subjects.Subject<WifiNetworkState> States = new System.Reactive.Subjects.Subject<WifiNetworkState>();
            /// <summary>The network it is on, and what its connect answers.</summary>
            public WifiNetworkInfo Active;
            public WifiConnectionResults Connects;
            protected override object Invoke(System.Reflection.MethodInfo targetMethod, object[] args) => targetMethod.Name switch
            {
                "get_WhenNetworkStateChanged" => States,
                "get_ActiveNetworkInfo" => Active,
                "ConnectToNetwork" => Task.FromResult(Connects),
                _ => base.Invoke(targetMethod, args),
            };
        }

        /// <summary>The dialogs shown over a main screen.</summary>
        internal class Dialogs : App.NullProxy
        {
            public Shire.Core.ShireMvx.ShireBaseViewModel Main;
            public readonly System.Collections.Generic.List<System.Type> Shown = new System.Collections.Generic.List<System.Type>();
            protected override object Invoke(System.Reflection.MethodInfo targetMethod, object[] args)
            {
                if (targetMethod.Name == "get_CurrentMainViewModel")
                    return Main;
                if (targetMethod.Name == "ShowDialog" && targetMethod.IsGenericMethod)
                    lock (Shown) Shown.Add(targetMethod.GetGenericArguments()[0]);
                return base.Invoke(targetMethod, args);
            }
        }
    }
}
