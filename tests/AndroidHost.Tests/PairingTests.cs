using System;
using System.Diagnostics;
using System.IO;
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

        /// <summary>The host's output for these commands, with a new data folder (a new install).</summary>
        string RunHost(params string[] commands)
        {
            var dir = new DirectoryInfo(AppContext.BaseDirectory);
            while (!File.Exists(Path.Combine(dir.FullName, "Wolf.sln")))
                dir = dir.Parent;
            var configuration = new DirectoryInfo(Path.TrimEndingDirectorySeparator(AppContext.BaseDirectory)).Parent.Name;
            var host = Path.Combine(dir.FullName, "stubs", "AndroidHost", "bin", configuration, "net10.0", "AndroidHost.dll");
            var data = Path.Combine(Path.GetTempPath(), "host-test-" + Guid.NewGuid().ToString("N"));
            var start = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false };
            foreach (var arg in new[] { host, "--api", api.Url, "--data", data })
                start.ArgumentList.Add(arg);
            try
            {
                using var process = Process.Start(start);
                var read = process.StandardOutput.ReadToEndAsync();
                foreach (var command in commands)
                    process.StandardInput.WriteLine(command);
                process.StandardInput.Close();
                Assert.True(process.WaitForExit(180000), "the host did not end");
                return read.Result;
            }
            finally
            {
                if (Directory.Exists(data))
                    Directory.Delete(data, true);
            }
        }
    }
}
