using System;
using System.IO;
using System.Threading;
using fenreVio.Api.Tests;
using Xunit;

namespace AndroidHost.Tests
{
    /// <summary>On a built-in: the Wi-Fi screen's list once its scan ends, a wrong password refused with its message, a scanned network joined (settings -> Wi-Fi shows it); the time zone chosen on the first run's time-zone screen is the device's, shown in
    /// equipment settings after the app is started again (its row's check icon moves to it at once); the Wi-Fi the first
    /// run's Wi-Fi screen turned on stays on; a software number spoofed in the secret settings is still the device's; a language
    /// picked in the settings goes to the console's system and the dashboard opens.</summary>
    public class DeviceTests : IClassFixture<ApiServerFixture>
    {
        readonly ApiServerFixture api;

        public DeviceTests(ApiServerFixture api)
        {
            this.api = api;
        }

        [Fact]
        public void ABuiltInsTimeZoneAndWiFiAreKeptAfterARestart()
        {
            var data = HostRun.NewDataFolder();
            // the flag server turns on the languages
            var builtIn = new[] { "--built-in", "MTKArgon", "--wifi", Path.Combine(data, "wifi.txt"), "--flags", Path.Combine(data, "flags.json") };
            try
            {
                Directory.CreateDirectory(data);
                File.WriteAllText(Path.Combine(data, "wifi.txt"), "Home Net|[WPA2-PSK-CCMP][ESS]|-52|stride-4-miles\nCafe|[ESS]|-75|\n");
                File.WriteAllText(Path.Combine(data, "flags.json"), "{\"WolfDashboardWebviewUrl\": \"" + api.Url + "dashboard\", \"UseLocalizedStrings\": true, \"SupportedLanguages\": \"de,es\"}");
                var firstRun = HostRun.OutputWith(data, api.Url, builtIn, "wait 6", "click next_button", "waitfor: [Trace:Wifi] Scanning for networks...", "wait 1", "screen",
                    // a scanned WPA2 network: a wrong password is refused, its own joins it and the setup goes on to the units
                    "click found_network_text=Home Net", "waitfor: SettingsOtherWifiDialogView is being resumed", "text wifiPassword wrong-pass-1", "click wifi_join_button", "wait 3",
                    "click found_network_text=Home Net", "waitfor: SettingsOtherWifiDialogView is being resumed", "text wifiPassword stride-4-miles", "click wifi_join_button", "wait 3",
                    "click measurementSelection_nextButton", "wait 2", "click timezone_title=Central European Time", "wait 1", "screen",
                    "click skip_wifi_button", "wait 3", "text input_email owner@example.com", "click register_button", "wait 3",
                    "click registration_login_button", "wait 2", "text usernameEditText runner@example.com",
                    "text loginEditText stride-4-miles", "click nextButton", "wait 5",
                    // the secret settings (ten taps on Equipment Info): a spoofed software number
                    "click dashboard_side_menu", "wait 1", "click nav_item_settings", "wait 2", "click cell_text=Wi-Fi", "wait 3", "screen", "back", "wait 1",
                    "click cell_text=Equipment Info 10", "wait 3",
                    "text spoofedSoftwareNumberText 401123", "wait 1", "quit");
                var output = HostRun.OutputWith(data, api.Url, builtIn, "wait 8", "click dashboard_side_menu", "wait 1", "click nav_item_settings", "wait 2",
                    "click cell_text=Equipment Settings", "wait 2", "screen", "back", "wait 1", "click cell_text=Wi-Fi", "wait 3", "screen", "back", "wait 1",
                    // a language picked is sent to the console's system, and the dashboard opens in it
                    "click cell_text=Languages", "wait 2", "screen", "click textViewLanguage=Deutsch", "wait 4", "quit");

                // the Wi-Fi screen's scan ended: its list (the --wifi file's networks) in place of the loading indicator
                Assert.Contains("wifiSelection_loadingIndicator  BlockedLoadingView  hidden", firstRun);
                Assert.Contains("found_network_text  FenrevioTextView  shown  \"Cafe\"", firstRun);
                var refused = firstRun.IndexOf("When Connecting Network Authentication Error", StringComparison.Ordinal);
                Assert.True(refused > 0 && firstRun.IndexOf("Wifi connected with internet", refused, StringComparison.Ordinal) > 0, "the wrong password was not refused, or the right one joined nothing");
                // the dialog closes on the refusal with its message (shown on the main loop, so it may come before the refusal's log line)
                var toast = firstRun.IndexOf("host: toast Could not connect to the Wi-Fi network.", firstRun.IndexOf("SettingsOtherWifiDialogView is being resumed", StringComparison.Ordinal), StringComparison.Ordinal);
                Assert.True(toast > 0 && toast < firstRun.IndexOf("Wifi connected with internet", refused, StringComparison.Ordinal), "the refused join showed no message");
                // settings -> Wi-Fi: the network joined, and the others found
                Assert.Matches("wifi_selected  SettingsItem  shown\\s+si_content[^\\n]*\\s+si_icon[^\\n]*\\s+si_title  FenrevioTextView  shown  \"Home Net\"", firstRun);
                Assert.Contains("si_title  FenrevioTextView  shown  \"Cafe\"", firstRun);
                // the picked row's check icon is redrawn (the zone's Selected change reaches its row), the old one cleared
                var picked = firstRun.Substring(firstRun.IndexOf("setting Europe/Paris to True", StringComparison.Ordinal));
                Assert.Matches("settings_active\\s+timezone_title  TextView  shown  \"Central European Time\"", picked);
                Assert.Matches("settings_new\\s+timezone_title  TextView  shown  \"Eastern Standard Time\"", picked);
                var settings = output.IndexOf("activity Wolf.Android.Views.Settings.EquipmentSettings.EquipmentSettingsView", StringComparison.Ordinal);
                Assert.True(settings > 0 && output.IndexOf("shown  \"Central European Time\"", settings, StringComparison.Ordinal) > 0,
                    "equipment settings do not show the zone chosen before the restart");
                var wifi = output.IndexOf("activity Wolf.Android.Settings.Wifi.SettingsWifiView", StringComparison.Ordinal);
                Assert.True(wifi > 0 && output.IndexOf("switchCompat  SwitchCompat  shown  checked", wifi, StringComparison.Ordinal) > 0,
                    "the Wi-Fi switch is not on after the restart");
                Assert.Contains("Passing 401123 to LaunchDarkly as softwareNumber", output);
                var german = output.IndexOf("Language changed to German", StringComparison.Ordinal);
                Assert.True(german > 0 && output.IndexOf("host: start Wolf.Android.Views.Dashboard.DashboardView", german, StringComparison.Ordinal) > 0,
                    "the language picked did not open the dashboard");
                Assert.Contains("host: eru: system language de", output);
                // the list offers the flags' languages and English, not a language with no culture (Unknown)
                Assert.Contains("textViewLanguage  FenrevioTextView  shown  \"Español\"", output);
                Assert.DoesNotContain("textViewLanguage  FenrevioTextView  shown  \"Unknown\"", output);
            }
            finally
            {
                if (Directory.Exists(data))
                    Directory.Delete(data, true);
            }
        }

        /// <summary>#18's offline screens, reached as a device loses its network (the host's network off): on the landing
        /// screen the full-screen internet error (Try Again still offline says so, its settings open the system's Wi-Fi
        /// settings), closed once the network is back; on the dashboard the no-Wi-Fi dialog, its Turn On Wi-Fi opening the
        /// system's Wi-Fi settings, closed with its toast once the network is back; a workout ended offline: its log not
        /// uploaded, the no-Wi-Fi log screen with the workout's stats, whose Finish goes to the no-Wi-Fi dashboard, which
        /// goes on to the dashboard once the network is back.</summary>
        [Fact]
        public void TheNetworkLostShowsTheOfflineScreensWhichCloseWhenItIsBack()
        {
            using var board = new ConsoleSimulator.TreadmillBoard();
            board.Start(0);
            using var host = new HostSession(api.Url);
            host.Run([
                "waitfor: OnboardingLandingView is being resumed", "wait 2", "network off", "wait 2", "screen", "click TryAgainText", "wait 1",
                "click SettingsText", "wait 1", "network on", "wait 2",
                .. HostRun.ToDashboard(board.Port, "wait 2", "network off", "wait 2", "screen", "click ok_textview", "wait 1", "network on", "wait 2", "screen",
                    "click manualWorkoutTextview", "waitfor: Waiting for user to press treadmill start button")]);
            Thread.Sleep(2000);
            board.Input("start");
            host.WaitFor("InWorkoutView is being resumed");
            host.Run("wait 5", "click button_warmup_skip", "waitfor: manually finishing the warmup");
            // a log needs a minute of workout
            Thread.Sleep(62000);
            host.Send("network off", "wait 2");
            var ended = host.Output.Length;
            board.Input("stop");
            Thread.Sleep(4000);
            board.Input("stop");
            host.WaitFor("Setting dialog visibility to: True for: Wolf.Android.Views.Dialogs.SimpleConfirmation.SimpleConfirmationDialogView", ended);
            host.Run("click ok_btn", "waitfor: NoWifiLogScreenView is being resumed", "wait 3", "screen", "click bottom_button", "wait 3", "network on", "wait 3", "quit");
            var output = host.End();

            var lost = output.Substring(output.IndexOf("start Wolf.Android.Views.InternetError.InternetErrorView", StringComparison.Ordinal));
            Assert.Contains("InternetErrorText  FenrevioTextView  shown  \"There is a problem with your internet connection.\"", lost);
            Assert.Contains("host: toast Unable to connect.", lost);
            Assert.Contains("host: system settings shown (android.settings.WIFI_SETTINGS)", lost);
            Assert.Contains("host: finish Wolf.Android.Views.InternetError.InternetErrorView", lost);
            var dialog = lost.Substring(lost.IndexOf("[Trace:Dashboard] OnViewShown done", StringComparison.Ordinal));
            Assert.Contains("fragment Wolf.Android.Views.Dialogs.NoWifiDialogView shown", dialog);
            Assert.Contains("ok_textview  FenrevioTextView  shown  \"Turn On Wi-Fi\"", dialog);
            Assert.Contains("host: system settings shown (android.settings.WIFI_SETTINGS)", dialog);
            Assert.Contains("host: toast Connected to Wi-Fi.", dialog);
            Assert.Contains("Setting dialog visibility to: False for: Wolf.Android.Views.Dialogs.NoWifiDialogView", dialog);
            var log = output.Substring(ended);
            Assert.Contains("Your workout could not be uploaded because there is no internet connection.", log);
            Assert.Matches("label  NoPaddingTextView  shown  \"TIME\"\n *main_value  NoPaddingTextView  shown  \"1:0\\d\"", log);
            var finished = log.Substring(log.IndexOf("host: start Wolf.Android.Views.Dashboard.NoWifi.MobileNoWifiView", StringComparison.Ordinal));
            Assert.Contains("host: start Wolf.Android.Views.Dashboard.DashboardView", finished);
            Assert.DoesNotContain("the app crashed", output);
        }

        /// <summary>The toolbar's dashboard asked for with no network opens the no-Wi-Fi screen, which goes on to the
        /// dashboard once the network is back: the second time as the first.</summary>
        [Fact]
        public void TheNoWifiScreenShownASecondTimeGoesOnToTheDashboardWhenTheNetworkIsBack()
        {
            using var board = new ConsoleSimulator.TreadmillBoard();
            board.Start(0);
            string[] lost = ["click dashboard_calendar_button_and_label", "waitfor: host: start Wolf.Android.Views.Feed.FeedView", "wait 2", "network off", "wait 2",
                "click dashboard_button_and_label", "waitfor: MobileNoWifiView is being resumed", "network on", "wait 5"];
            var output = HostRun.Output(api.Url, HostRun.ToDashboard(board.Port, [.. lost, .. lost, "quit"]));

            var second = output.Substring(output.LastIndexOf("host: start Wolf.Android.Views.Dashboard.NoWifi.MobileNoWifiView", StringComparison.Ordinal));
            Assert.Contains("host: finish Wolf.Android.Views.Dashboard.NoWifi.MobileNoWifiView", second);
        }
    }
}
