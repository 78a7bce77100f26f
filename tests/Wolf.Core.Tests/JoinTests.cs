/*
 * Two tests drive the join's user-details view model against the shared API server fixture and
 * check the error message it shows once NextCommand has run. Each builds a FenrevioJoinService
 * from a connectivity source, then runs the same order of calls: Init, the registrar's callbacks,
 * the password, and the command. The first test expects the create error after seeding users so
 * that every name the join could pick is taken. The second expects the no-network message when
 * given App.Null<IConnectivity>().
 */
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using Plugin.Connectivity.Abstractions;
using Shire.Core.PropertyDependency.Registrars;
using Shire.Core.Services;
using Wolf.Core.Resources;
using Wolf.Core.ViewModels.Prelogin.Join;
using Xunit;
using ApiServerFixture = fenreVio.Api.Tests.ApiServerFixture;

namespace Wolf.Core.Tests
{
    /// <summary>The Join's user details when the account cannot be made.</summary>
    public class JoinTests : IClassFixture<ApiServerFixture>
    {
        /// <summary>
        /// xunit builds one fixture for the whole class, so the users seeded by one test stay in
        /// the store for the other.
        /// </summary>
        readonly ApiServerFixture server;

        public JoinTests(ApiServerFixture server) => this.server = server;

        [Fact]
        public async Task AnAccountThatCannotBeMadeShowsTheCreateError()
        {
            // every user name the join picks for nora@example.com (nora, else nora000 to nora998) is taken
            lock (server.Store.Gate)
                for (var i = -1; i < 999; i++)
                    server.Store.Seed["users"].AsArray().Add(new JsonObject { ["id"] = $"t{i}", ["username"] = i < 0 ? "nora" : $"nora{i:000}", ["email"] = $"t{i}@example.org" });
            // The app starts only after seeding, against the fixture's Url.
            var app = await App.Start(server.Url);
            DependencySetup.InitializeDependencySupport();
            // The same connectivity instance goes to both the join service and the existence
            // service it wraps.
            var connectivity = Mvx.Resolve<IConnectivity>();
            var details = new JoinUserDetailsViewModel(app.Settings, app.Api, App.Null<IMembershipSettings>(),
                new FenrevioJoinService(app.Api, connectivity, new FenrevioUserExistenceService(app.Api, connectivity)));
            details.Init(new JoinUserDetailsViewModel.Parameters { Email = "nora@example.com", Firstname = "Nora", Lastname = "Newrunner", Birthday = "1990-05-01" });
            // The callbacks are wired after Init and before the password is set, the order both
            // tests keep.
            Mvx.GetSingleton<INotifyChangedRegistrar>().InitializeNotifyChangeCallbacks(details);
            details.Password.Value = "long-enough-1";
            // The cast allows awaiting ExecuteAsync, so the message is in place before the assert
            // reads it.
            await ((IMvxAsyncCommand)details.NextCommand).ExecuteAsync();
            Assert.Equal(AppStrings.fenrevio_login_page_unable_to_create_user, details.ErrorMessage.Value);
        }

        /// <summary>With no network: the join's user details say so (they showed nothing).</summary>
        [Fact]
        public async Task AJoinWithNoNetworkSaysSo()
        {
            var app = await App.Start(server.Url);
            DependencySetup.InitializeDependencySupport();
            // The test expects this proxy to read as offline, for both services.
            var offline = App.Null<IConnectivity>();
            var details = new JoinUserDetailsViewModel(app.Settings, app.Api, App.Null<IMembershipSettings>(),
                new FenrevioJoinService(app.Api, offline, new FenrevioUserExistenceService(app.Api, offline)));
            details.Init(new JoinUserDetailsViewModel.Parameters { Email = "olga@example.com", Firstname = "Olga", Lastname = "Offline", Birthday = "1990-05-01" });
            Mvx.GetSingleton<INotifyChangedRegistrar>().InitializeNotifyChangeCallbacks(details);
            details.Password.Value = "long-enough-1";
            await ((IMvxAsyncCommand)details.NextCommand).ExecuteAsync();
            Assert.Equal(AppStrings.no_network_connectivity, details.ErrorMessage.Value);
        }
    }
}
