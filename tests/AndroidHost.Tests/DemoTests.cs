using System;
using System.IO;
using ConsoleSimulator;
using fenreVio.Api.Tests;
using Xunit;

namespace AndroidHost.Tests
{
    /// <summary>On a built-in: the welcome screen's retail demo (NorraNex) downloads its assets and loops its
    /// screensaver; a tap opens the marketing page, whose menu sets the screensaver's volume (kept) and returns to the
    /// screensaver; the app started again in demo mode comes back to the screensaver at that volume, and leaving the demo
    /// with its content deleted goes back to the welcome screen. With the console's board on USB (its traffic keeps the host
    /// from waiting out the screensaver's one-second start), a touch before the video has started opens that marketing page
    /// alone, in the treadmill's words, and the app started again (the board not yet connected at its start) comes back to the screensaver.</summary>
    public class DemoTests : IClassFixture<ApiServerFixture>
    {
        const string Menu = "click retail_demo_mode_2_marketing_screen_settings_button/lower_button";
        readonly ApiServerFixture api;

        public DemoTests(ApiServerFixture api)
        {
            this.api = api;
        }

        [Fact]
        public void TheDemosVolumeIsKeptItComesBackAfterARestartAndLeavingItReturnsToTheWelcome()
        {
            var data = HostRun.NewDataFolder();
            var usbData = HostRun.NewDataFolder();
            var builtIn = new[] { "--built-in", "MTKArgon" };
            try
            {
                var first = HostRun.OutputWith(data, api.Url, builtIn, "waitfor: WelcomeView is being resumed",
                    "click enable_retail_demo_mode_button", "wait 2", "click ok_btn", "wait 2", "click radio_norranex", "click ok_btn",
                    "waitfor: RetailDemoModeVideoView is being resumed", "click screen", "waitfor: RetailDemoMode2MarketingView is being resumed",
                    Menu, "wait 1", "click volume_adjust_menu_item", "waitfor: RetailDemoModeScreensaverVolumeControlDialogView",
                    "text demo_mode_sample_volume_seek_bar 8", "back", "wait 1", Menu, "wait 1", "click return_to_screensaver_menu_item",
                    "waitfor: RetailDemoModeVideoView is being resumed", "quit");
                var again = HostRun.OutputWith(data, api.Url, builtIn, "waitfor: RetailDemoModeVideoView is being resumed", "click screen",
                    "waitfor: RetailDemoMode2MarketingView is being resumed", Menu, "wait 1", "click exit_demo_mode_menu_item", "wait 2",
                    "click delete_user_data_checkbox", "click ok_btn", "waitfor: WelcomeView is being resumed", "quit");

                // the volume picked on the dialog's slider is the screensaver's, and still is after the restart
                var back = first.IndexOf("click return_to_screensaver_menu_item", StringComparison.Ordinal);
                Assert.True(first.IndexOf("\"InitialVolume\":\"0.8\"", Math.Max(back, 0), StringComparison.Ordinal) > 0, "the chosen volume was not kept");
                Assert.Contains("Setting demo mode video initial volume to 80.", again);
                var exited = again.IndexOf("Retail demo mode exited, its assets deleted.", StringComparison.Ordinal);
                Assert.True(exited > 0 && again.IndexOf("host: start Wolf.Android.Views.Onboarding.WelcomeView", exited, StringComparison.Ordinal) > 0,
                    "leaving the demo did not go back to the welcome screen");
                Assert.False(Directory.Exists(Path.Combine(data, "files", "RetailDemoMode2", "NorraNex-Default")));
                Assert.DoesNotContain("the app crashed", first + again);

                using var board = new TreadmillBoard();
                board.Start(0);
                var early = HostRun.OutputWith(usbData, api.Url, [.. builtIn, "--usb-console", $"127.0.0.1:{board.Port}"], "waitfor: host: USB permission for",
                    "waitfor: WelcomeView is being resumed", "click enable_retail_demo_mode_button", "wait 2", "click ok_btn", "wait 2", "click radio_norranex",
                    "click ok_btn", "waitfor: RetailDemoModeVideoView is being resumed", "click screen", "waitfor: RetailDemoMode2MarketingView is being resumed", "wait 3", "screen", "quit");
                Assert.DoesNotContain("host: start Wolf.Android.RetailDemo.Views.RetailDemoModeMarketingView", early);
                // its texts are the treadmill's (the board's machine type)
                Assert.Contains("rdm_rtc_header_title  AppCompatTextView  shown  \"Meet Your Smart Treadmill\"", early);
                Assert.DoesNotContain("the app crashed", early);
                var resumed = HostRun.OutputWith(usbData, api.Url, [.. builtIn, "--usb-console", $"127.0.0.1:{board.Port}"], "waitfor: host: USB permission for",
                    "waitfor: host: start Wolf.Android.Views.SplashScreen", "waitfor: host: finish Wolf.Android.Views.SplashScreen", "quit");
                Assert.Contains("host: start Wolf.Android.RetailDemo.Views.RetailDemoModeVideoView", resumed);
                Assert.DoesNotContain("host: start Wolf.Android.Views.Onboarding.WelcomeView", resumed);
            }
            finally
            {
                foreach (var folder in new[] { data, usbData })
                    if (Directory.Exists(folder))
                        Directory.Delete(folder, true);
            }
        }
    }
}
