/*
 * Tests account handling against the class fixture's local API server. Each test starts an app at
 * the server's URL, signs in with accounts seeded in the server's store, and drives view models
 * and services directly, passing App.Null for services the test does not exercise. In the
 * invitation tests, one SecondaryUsersService is handed to every view model involved, so all of
 * them read the same secondary-user status stream and data. Tests that change the server's store,
 * such as invitations or a user's settings, undo the change in a finally block, because xUnit
 * gives every test in the class the same fixture instance.
 */
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using System.Threading.Tasks;
using fenreVio.Api;
using Shire.Core.ShireMvx;
using MvvmCross.Core.ViewModels;
using Wolf.Core.Controls.AccountSelection;
using Wolf.Core.Resources;
using Wolf.Core.Services.UploadWorkoutLogs;
using Wolf.Core.ViewModels.Settings.AccountSelection;
using Wolf.Core.Services;
using Wolf.Core.Services.LockScreen;
using Shire.Core.Services.Login;
using Wolf.Core.ViewModels.Settings.ManageAccounts;
using Xunit;
using ApiServerFixture = fenreVio.Api.Tests.ApiServerFixture;

namespace Wolf.Core.Tests
{
    /// <summary>A family account's primary user invites a secondary user from Manage Accounts, the secondary
    /// one (once it accepted) signs in and shares the membership, and the primary one removes it.</summary>
    public class AccountTests : IClassFixture<ApiServerFixture>
    {
        /// <summary>
        /// Shared by all tests in this class, so changes to its Store carry over from one test to
        /// the next unless they are undone.
        /// </summary>
        readonly ApiServerFixture server;

        public AccountTests(ApiServerFixture server) => this.server = server;

        /// <summary>
        /// The tracking service reads LatestViewModel from the settings instance it was created
        /// with, so a value set on the settings is visible through the tracking service with no
        /// call in between.
        /// </summary>
        [Fact]
        public async Task TheClubDialogsGuardSeesTheScreenLastShown()
        {
            // BaseViewModel.OnViewShown records the screen in the settings; SafeShowDialog reads it from the tracking service
            var settings = new LocalSettings(new Akavache.InMemoryBlobCache());
            // Two fresh in-memory caches, so no state from an earlier test reaches the tracking
            // service.
            var tracking = await WolfTrackingService.CreateAsync(settings, new fenreVio.Api.Util.BlobCacheService(new Akavache.InMemoryBlobCache(), new Akavache.InMemoryBlobCache()),
                App.Null<Shire.Core.Services.ICurrentConsoleService>(), App.Null<IWorkoutSettings>());
            settings.LatestViewModel = typeof(ViewModels.Prelogin.ClubUnitForgotPasswordDialogViewModel);
            Assert.Equal(typeof(ViewModels.Prelogin.ClubUnitForgotPasswordDialogViewModel), tracking.LatestViewModel);
        }

        [Fact]
        public async Task APrimaryUserInvitesListsAndRemovesASecondaryUser()
        {
            // Each test starts its own app against the same server.
            var app = await App.Start(server.Url);
            var secondaryUsers = new SecondaryUsersService(app.Api);
            Assert.Equal(LoginResult.Success, await app.Api.Login("coach@example.com", "family-of-four"));
            var manage = new ManageAccountsViewModel(app.Settings, app.Api, App.Null<IDialogPresenter>(), secondaryUsers);
            await manage.Init();
            // The coach starts with no secondary users and 3 invites. Each pending invitation
            // takes one, so the count goes from 3 to 2 after the invite below, and back to 3 once
            // the walker is removed.
            Assert.Equal(new[] { "Cora Coach" }, manage.Users.Select(u => u.UserTitle));
            Assert.Equal(3, manage.InvitesLeft.Value);

            // the account selection (a built-in's drawer) lists the coach and offers an invitation
            DependencySetup.InitializeDependencySupport();
            var selection = new AccountSelectionViewModel(app.Settings, app.Api, App.Null<IDialogPresenter>(), App.Null<IFailedUploadMonitor>(),
                secondaryUsers, App.Null<IScreenSaverHandler>());
            await selection.Init();
            // Two rows: the coach's own row and the send-invite item that the assertions further
            // down find by type.
            Assert.Equal(2, selection.ItemCollection.Count);

            // an address nobody has is refused; the walker's is sent and waits for an answer
            var results = secondaryUsers.SecondaryOpStatus.Replay();
            using (results.Connect())
            {
                await secondaryUsers.InviteAsSecondaryUser("nobody@example.com");
                await secondaryUsers.InviteAsSecondaryUser("walker@example.com");
                // The results arrive in call order: the unknown address's error first, then the
                // walker's InviteSent.
                Assert.Equal(new[] { SecondaryOperationResult.ErrorSendingInvite, SecondaryOperationResult.InviteSent },
                    await results.Take(2).ToList());
            }
            await manage.Init();
            Assert.Equal(2, manage.InvitesLeft.Value);
            // u4 is the coach's id; SwitchUser("u4") further down returns to the coach.
            Assert.Equal("walker", (await secondaryUsers.GetPendingInvitations("u4")).Single().Username);
            // The cast to IMvxAsyncCommand lets the test await the reload, so the assertions read
            // the refreshed list.
            await ((IMvxAsyncCommand)selection.RefreshUsersCommand).ExecuteAsync();
            Assert.Equal("walker", selection.ItemCollection.OfType<AccountSelectionPendingInviteItemModel>().Single().User.Username);
            Assert.Equal(string.Format(AppStrings.settings_invite_count, 3), selection.ItemCollection.OfType<AccountSelectionSendInviteItemModel>().Single().InvitesLeft);

            // the walker accepts (outside the app), signs in and shares the coach's premium, not its coach-plus plan
            Assert.True(server.Store.Respond("u5", "u4", approve: true));
            // Signing in as the walker makes the walker the current user. The coach's session
            // stays known to the API, which is why SwitchUser can return to it.
            Assert.Equal(LoginResult.Success, await app.Api.Login("walker@example.com", "ten-thousand-steps"));
            Assert.True(app.Api.CurrentlyAuthenticatedUser.IsSecondary);
            Assert.True(app.Api.CurrentlyAuthenticatedUser.Premium == true);
            // The walker shares the coach's Premium flag while its own subscription type stays
            // Free.
            Assert.Equal(fenreVio.Api.DataObjects.User.SubscriptionTypes.Free, app.Api.CurrentlyAuthenticatedUser.SubscriptionType);
            var walkersView = await secondaryUsers.RetrieveUsers(app.Api.CurrentlyAuthenticatedUser);
            Assert.False(walkersView.UserIsPrimary);
            // From the walker's side the list starts with the signed-in user, followed by the
            // primary user.
            Assert.Equal(new[] { "Wade Walker", "Cora Coach" }, walkersView.UserList.Select(u => u.FullName));

            await app.Api.SwitchUser("u4");
            await manage.Init();
            Assert.Equal(new[] { "Cora Coach", "Wade Walker" }, manage.Users.Select(u => u.UserTitle));
            var remove = new RemoveAccountViewModel(app.Settings, app.Api, secondaryUsers);
            await remove.Init(new RemoveAccountViewModel.NavObject { Id = "u5" });
            Assert.Equal("Wade Walker", remove.Name.Value);
            // Subscribed before the command runs, so a status raised while RemoveUser executes is
            // still caught.
            var removed = secondaryUsers.SecondaryOpStatus.FirstAsync().ToTask();
            // Execute is not awaited; the test waits on the status task instead.
            remove.RemoveUser.Execute(null);
            Assert.Equal(SecondaryOperationResult.SecondaryRemoved, await removed);
            await manage.Init();
            Assert.Equal(new[] { "Cora Coach" }, manage.Users.Select(u => u.UserTitle));
            Assert.Equal(3, manage.InvitesLeft.Value);
        }

        /// <summary>Add Account's invitation by username: the user is looked up by it and invited.</summary>
        [Fact]
        public async Task APrimaryUserInvitesASecondaryUserByUsername()
        {
            var app = await App.Start(server.Url);
            var secondaryUsers = new SecondaryUsersService(app.Api);
            Assert.Equal(LoginResult.Success, await app.Api.Login("coach@example.com", "family-of-four"));
            // Subscribed before the invite is sent, for the same reason as the removal above.
            var sent = secondaryUsers.SecondaryOpStatus.FirstAsync().ToTask();
            try
            {
                await secondaryUsers.InviteAsSecondaryUser("walker");
                Assert.Equal(SecondaryOperationResult.InviteSent, await sent);
                Assert.Equal("walker", (await secondaryUsers.GetPendingInvitations("u4")).Single().Username);
            }
            finally
            {
                // Revoked even if an assertion fails, so another test's invitation to the walker
                // does not start with one already pending.
                server.Store.RevokeInvitation("u4", "u5");
            }
        }

        /// <summary>The account selection's invitation opens the add-account dialog (it opened another account selection).</summary>
        [Fact]
        public async Task TheAccountSelectionsInvitationOpensTheAddAccountDialog()
        {
            var app = await App.Start(server.Url);
            DependencySetup.InitializeDependencySupport();
            var selection = new AccountSelectionViewModel(app.Settings, app.Api, App.Null<IDialogPresenter>(), App.Null<IFailedUploadMonitor>(),
                new SecondaryUsersService(app.Api), App.Null<IScreenSaverHandler>());
            // Asserted straight after Execute, so the navigation must already be recorded when
            // Execute returns.
            selection.InviteCommand.Execute(null);
            Assert.Equal(typeof(ViewModels.Settings.ManageAccounts.AddAccountViewModel), app.ShownTypes.Last());
        }

        [Fact]
        public async Task AnInvitationRefusedOnTheForgotPinAccountListLeavesItsUsersAsTheyAre()
        {
            var app = await App.Start(server.Url);
            var secondaryUsers = new SecondaryUsersService(app.Api);
            Assert.Equal(LoginResult.Success, await app.Api.Login("coach@example.com", "family-of-four"));
            DependencySetup.InitializeDependencySupport();
            var verify = new AccountSelectionVerifyPasswordViewModel(app.Settings, app.Api, App.Null<IDialogPresenter>(), App.Null<IFailedUploadMonitor>(),
                secondaryUsers, App.Null<IScreenSaverHandler>(), App.Null<ILockScreenHandler>(), App.Null<IFenrevioLoginService>());
            await verify.Init();
            await verify.OnViewShown();
            // The row count before the invite, compared after the list reloads.
            var rows = verify.ItemCollection.Count;

            // the refusal reloads the list, which compares it with the users it shows
            await secondaryUsers.InviteAsSecondaryUser("nobody@example.com");
            // Polls up to 20 times at 100 ms, about 2 s in all. If the count changes the loop
            // stops early and the assertion below fails; if it never changes the test waits the
            // full 2 s and passes.
            for (var i = 0; i < 20 && verify.ItemCollection.Count == rows; i++)
                await Task.Delay(100);
            Assert.Equal(rows, verify.ItemCollection.Count);
            Assert.Equal("Cora Coach", verify.ItemCollection.OfType<AccountSelectionUserPasswordItemModel>().Single().User.FullName);
        }

        /// <summary>The drawer's Log In on a built-in with no network opens the setup screen with its Wi-Fi list in it.</summary>
        [Fact]
        public async Task ABuiltInsLogInWithNoNetworkOpensTheWifiList()
        {
            // An API URL with nothing serving it in this test.
            var app = await App.Start("http://127.0.0.1:9/");
            MvvmCross.Platform.Mvx.RegisterSingleton(System.Reflection.DispatchProxy.Create<IDeviceInformation, MembershipTests.BuiltIn>());
            // CrossConnectivity.Current is static and seen by the whole process, so the finally
            // block resets it to null for the other tests.
            Plugin.Connectivity.CrossConnectivity.Current = App.Null<Plugin.Connectivity.Abstractions.IConnectivity>();
            try
            {
                new Content(app).LogInOrLogOut.Execute(null);
            }
            finally
            {
                Plugin.Connectivity.CrossConnectivity.Current = null;
            }
            // Takes the most recent setup screen shown. If PresentationValues is null, the ?.
            // yields null and the assertion fails instead of throwing.
            var setup = app.Shown.Last(r => r.ViewModelType == typeof(ViewModels.Onboarding.OnBoardingSetupViewModel));
            Assert.Equal(typeof(ViewModels.Onboarding.Wifi.WifiSelectionViewModel).FullName, setup.PresentationValues?["childViewModel"]);
        }

        /// <summary>On a phone: the runner (SmartAdjust on), switched back to from the coach (off) in the accounts
        /// drawer's list, is the account whose SmartAdjust settings -> In-Workout reads, not the coach's.</summary>
        [Fact]
        public async Task AfterASwitchInThePhonesAccountsDrawerTheInWorkoutSettingsReadTheAccountsSmartAdjust()
        {
            // Changed under the store's Gate lock, which this test also takes when it restores the
            // value below.
            lock (server.Store.Gate)
                server.Store.User("u1")["settings"]["smart_adjust"] = true;
            try
            {
                var app = await App.Start(server.Url);
                // The runner signs in first and the coach second, so the coach is current and the
                // drawer's selection switches back to the runner.
                Assert.Equal(LoginResult.Success, await app.Api.Login("runner@example.com", "stride-4-miles"));
                Assert.Equal(LoginResult.Success, await app.Api.Login("coach@example.com", "family-of-four"));
                var training = new PersonalTrainingSettings(app.Api);
                // Loads the coach's settings first, where SmartAdjust is off, so a true value
                // below can only come from the switch to u1.
                await training.RefreshUserSettings(false);
                MvvmCross.Platform.Mvx.RegisterSingleton<IPersonalTrainingSettings>(training);
                MvvmCross.Platform.Mvx.RegisterSingleton<WebView.IWebviewHolderFactory>(new WebView.WebviewHolderFactory(App.Null<WebView.IWebviewHolderStore>()));
                var drawer = new ViewModels.NavigationDrawer.AccountsContentViewModel(app.Settings, app.Api, App.Null<IDialogPresenter>(), App.Null<IFailedUploadMonitor>());

                // Awaited through IMvxAsyncCommand so the switch has finished before the user id
                // and the setting are read.
                await ((IMvxAsyncCommand)drawer.Users.Single(u => u.ItemUser.Id == "u1").SelectedCommand).ExecuteAsync();
                Assert.Equal("u1", app.Api.CurrentlyAuthenticatedUserId);
                Assert.True(training.SmartAdjustEnabled);
            }
            finally
            {
                // The as-cast with ?. leaves the store unchanged if the settings node is not a
                // JSON object, instead of throwing inside the finally block.
                lock (server.Store.Gate)
                    (server.Store.User("u1")["settings"] as System.Text.Json.Nodes.JsonObject)?.Remove("smart_adjust");
            }
        }

        /// <summary>
        /// A subclass that adds nothing, so the commands of BaseContentViewModel, such as
        /// LogInOrLogOut, can be run with the app's settings and API.
        /// </summary>
        class Content : ViewModels.BaseContentViewModel
        {
            public Content(App app) : base(app.Settings, app.Api, App.Null<IDialogPresenter>(), App.Null<IFailedUploadMonitor>()) { }
        }
    }
}
