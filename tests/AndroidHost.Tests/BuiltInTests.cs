using System;
using System.Diagnostics;
using System.IO;
using fenreVio.Api.Tests;
using Xunit;

namespace AndroidHost.Tests
{
    /// <summary>Job 3's log-in on a built-in console: after the first run, the pre-login pages' Log In signs in with
    /// e-mail and password against the API stand-in.</summary>
    public class BuiltInTests : IClassFixture<ApiServerFixture>
    {
        readonly ApiServerFixture api;

        public BuiltInTests(ApiServerFixture api)
        {
            this.api = api;
        }

        [Fact]
        public void OnABuiltInAWrongPasswordIsRefusedAndTheRightOneOpensTheDashboard()
        {
            var output = RunHost("wait 6", "click next_button", "wait 3", "click skip_wifi_button", "wait 2",
                "click measurementSelection_nextButton", "wait 2", "click skip_wifi_button", "wait 3",
                "text input_email owner@example.com", "click register_button", "wait 3",
                "click registration_login_button", "wait 2", "text usernameEditText runner@example.com",
                "text loginEditText wrong-one", "click nextButton", "wait 3",
                "text loginEditText stride-4-miles", "click nextButton", "wait 5", "quit");

            var refused = output.IndexOf("LoginFenrevioViewModel user unable to login: InvalidPassword", StringComparison.Ordinal);
            Assert.True(refused > 0, "the wrong password was not refused");
            Assert.Contains("host: toast Invalid email or password.", output);
            Assert.True(output.IndexOf("host: start Wolf.Android.Views.Dashboard.DashboardView", refused, StringComparison.Ordinal) > 0,
                "the right password did not open the dashboard");
            Assert.DoesNotContain("the app crashed", output);
        }

        /// <summary>The host's output for these commands, as a new MTKArgon console.</summary>
        string RunHost(params string[] commands)
        {
            var dir = new DirectoryInfo(AppContext.BaseDirectory);
            while (!File.Exists(Path.Combine(dir.FullName, "Wolf.sln")))
                dir = dir.Parent;
            var configuration = new DirectoryInfo(Path.TrimEndingDirectorySeparator(AppContext.BaseDirectory)).Parent.Name;
            var host = Path.Combine(dir.FullName, "stubs", "AndroidHost", "bin", configuration, "net10.0", "AndroidHost.dll");
            var data = Path.Combine(Path.GetTempPath(), "host-test-" + Guid.NewGuid().ToString("N"));
            var start = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false };
            foreach (var arg in new[] { host, "--api", api.Url, "--data", data, "--built-in", "MTKArgon" })
                start.ArgumentList.Add(arg);
            try
            {
                using (var process = Process.Start(start))
                {
                    var read = process.StandardOutput.ReadToEndAsync();
                    foreach (var command in commands)
                        process.StandardInput.WriteLine(command);
                    process.StandardInput.Close();
                    Assert.True(process.WaitForExit(120000), "the host did not end");
                    return read.Result;
                }
            }
            finally
            {
                if (Directory.Exists(data))
                    Directory.Delete(data, true);
            }
        }
    }
}
