using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using fenreVio.Api;
using fenreVio.Api.MaxMind;
using fenreVio.Api.Zendesk;
using fenreVio.Files;
using fenreVio.Logger.Files;
using MvvmCross.Core.ViewModels;
using Pelrenia.Core.Connection;
using Shire.Core.FitPro.Console.Mock;
using Shire.Core.Services.Update;
using Wolf.Core.Resources;
using Wolf.Core.Services;
using Wolf.Core.Services.GeoLocation;
using Wolf.Core.ViewModels.Settings.Feedback;
using Xunit;
using ApiServerFixture = fenreVio.Api.Tests.ApiServerFixture;

namespace Wolf.Core.Tests
{
    /// <summary>The feedback ticket, the country lookup and the update check against the stand-in.</summary>
    public class SupportTests : IClassFixture<ApiServerFixture>
    {
        readonly ApiServerFixture server;

        public SupportTests(ApiServerFixture server) => this.server = server;

        class Version : Shire.Core.Services.AppVersionService
        {
            public override string AppVersion => "2.4.0";
            public override int BuildNumber => 77;
        }

        class Logs : ILogFileServiceConfig
        {
            public string LogDirPath { get; set; }
            public double MaxLogFolderSizeMB => 10;
            public int MaxDaysToKeepLogs => 7;
            public string EruLogPath => null;
        }

        /// <summary>The app's country service asking the stand-in with the given licence.</summary>
        class Country : GeoLocationService
        {
            public Country(string url, string licenseKey) => maxMindApiService = new MaxMindApiService(url, "4711", licenseKey);
        }

        [Fact]
        public async Task FeedbackBecomesATicketAndAnAnonymousOneIsRefused()
        {
            var app = await App.Start(server.Url);
            Assert.Equal(LoginResult.Success, await app.Api.Login("runner@example.com", "stride-4-miles"));
            var folder = Directory.CreateTempSubdirectory("wolf-feedback").FullName;
            fenreVio.Aws.Core.S3.BucketPath = Path.Combine(folder, "bucket");
            File.WriteAllText(Path.Combine(folder, "20261214_logs.txt"), "app log");
            var feedback = new FeedbackService(app.Settings, app.Api, null, new ZendeskApiService(server.Url + "zendesk"), new Version(),
                new LogFileService(new FileService(new FileInfoFactory()), new Logs { LogDirPath = folder }));

            var screen = new FeedbackViewModel(app.Settings, app.Api, feedback);
            screen.FeedbackText.Value = "The belt squeaks at 12 km/h.";
            await ((MvxAsyncCommand)screen.Send).ExecuteAsync();
            Assert.Equal(AppStrings.feedback_success_message, screen.SendFeedbackMessage.Value);
            var ticket = server.Store.Tickets.Last();
            Assert.Equal("runner@example.com", (string)ticket["requester"]["email"]);
            Assert.Contains("runner: The belt squeaks", (string)ticket["subject"]);
            Assert.Contains("20261214_logs", (string)ticket["comment"]["body"]);

            // Signed out there is no e-mail to answer to: the helpdesk refuses, the screen says the send failed.
            await app.Api.Logout();
            var count = server.Store.Tickets.Count;
            screen = new FeedbackViewModel(app.Settings, app.Api, feedback);
            screen.FeedbackText.Value = "Anonymous note";
            await ((MvxAsyncCommand)screen.Send).ExecuteAsync();
            Assert.Equal(AppStrings.feedback_error_sending, screen.SendFeedbackMessage.Value);
            Assert.Equal(count, server.Store.Tickets.Count);
            // The refused send can be tried again.
            Assert.True(screen.CanSendFeedback);
        }

        [Fact]
        public async Task TheCountryComesFromTheLookupService()
        {
            // the app's own service, as its setup makes it (its account, the placeholders as the app sends them)
            var country = new GeoLocationService(server.Url + "maxmind/geoip/v2.1");
            await country.PreFetchIsLocatedInUs();
            Assert.True(country.IsLocatedInUs);

            var refused = new Country(server.Url + "maxmind/geoip/v2.1", "wrong-key");
            await refused.PreFetchIsLocatedInUs();
            Assert.False(refused.IsLocatedInUs);
        }

        [Fact]
        public async Task TheUpdateCheckFindsNoUpdateForTheConsolesBoard()
        {
            var app = await App.Start(server.Url);
            var check = new CheckUpdateBleService(app.Api, app.Settings, App.Null<Wolf.Core.Analytics.IWolfAnalytics>(), MvvmCross.Platform.Mvx.Resolve<Plugin.Connectivity.Abstractions.IConnectivity>());
            Assert.Equal(CheckUpdateState.NoConsole, await check.CheckForUpdate());

            app.Settings.Console = MockFitProConsoleFactory.GetMockConsole(MockType.Treadmill, new MockFitProConsoleOptions());
            Assert.Equal(CheckUpdateState.Off, await check.CheckForUpdate());
            // The same board with an older library than the server's: an update.
            app.Settings.SpoofedSoftwareNumber = 401123;
            var outdated = await check.CheckForUpdate();
            Assert.Equal(CheckUpdateState.Outdated, outdated);
            // the answer as the pairing (NeedsUpdate), the dashboard's dormant check (HasUpdate) and the update's launch
            // (NotStarted) read it
            Assert.All(new[] { CheckUpdateState.NeedsUpdate, CheckUpdateState.HasUpdate, CheckUpdateState.NotStarted }, name => Assert.Equal(name, outdated));
            // the BLE update's end (BleUpdaterService) as the update screens read it: a failure shows the failed section
            // and asks for Bluetooth, a success reconnects the console
            Assert.Equal(UpdateState.Failed, UpdateState.FirmwareUpdateFailed);
            Assert.Equal(UpdateState.Success, UpdateState.DfuCompleted);
            Assert.Equal(UpdateState.Completed, UpdateState.DfuCompleted);
        }
    }
}
