using ConsoleSimulator;
using fenreVio.Api.Tests;
using Xunit;

namespace AndroidHost.Tests
{
    /// <summary>Job 7 through the host: a new user signs in, finishes the profile and pairs the virtual console (the
    /// console simulator) the app's way, through the secret settings' mock devices and the address prompt.</summary>
    public class PairingTests : IClassFixture<ApiServerFixture>
    {
        readonly ApiServerFixture api;

        public PairingTests(ApiServerFixture api)
        {
            this.api = api;
        }

        [Fact]
        public void AWrongAddressIsRefusedThenTheSimulatorConnectsAndTheDashboardOpens()
        {
            using var board = new TreadmillBoard();
            board.Start(0);

            var output = RunHost("wait 3", "click active_member_activate_button 10", "wait 2", "click SettingsMockButton", "wait 1",
                                 "back", "wait 2", "click active_member_login_button", "wait 2",
                                 "signin runner@example.com stride-4-miles", "wait 4", "js {\"methodName\":\"OnboardingCompleted\"}", "wait 3",
                                 "click ok_btn", "wait 2", "click ble_device_name_text_view=Virtual Console", "wait 2",
                                 "text inputLayout 127.0.0.1:notaport", "click confirmBtn", "wait 1", "screen", "click ok_btn", "wait 1",
                                 "click ble_device_name_text_view=Virtual Console", "wait 2",
                                 $"text inputLayout 127.0.0.1:{board.Port}", "click confirmBtn", "wait 20", "screen", "quit");

            // The secret settings (ten quick taps on Activate) turn the mock devices on; the scan lists the virtual console.
            Assert.Contains("host: start Wolf.Android.Views.Settings.SecretSettings.Tablet.SecretSettingsTabletView", output);
            Assert.Contains("ble_device_name_text_view  FenrevioTextView  shown  \"Virtual Console\"", output);
            // A wrong address: the app's error, and no connection.
            Assert.Contains("title_view  FenrevioTextView  shown  \"Virtual Console Error\"", output);
            Assert.Contains("description_view  FenrevioTextView  shown  \"Invalid port number\"", output);
            // The simulator's address: connected, initialised, then the dashboard.
            Assert.Contains("Successfully connected to and initialized device Virtual Console", output);
            Assert.Contains("host: start Wolf.Android.Views.Dashboard.DashboardView", output);
            Assert.Contains("activity Wolf.Android.Views.Dashboard.DashboardView", output);
            Assert.DoesNotContain("the app crashed", output);
        }

        string RunHost(params string[] commands) => HostRun.Output(api.Url, commands);
    }
}
