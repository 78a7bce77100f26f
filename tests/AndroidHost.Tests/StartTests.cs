using System;
using System.Diagnostics;
using System.IO;
using fenreVio.Api.Tests;
using Xunit;

namespace AndroidHost.Tests
{
    /// <summary>The app's start run through the host (stubs/AndroidHost) against the API stand-in, as a new user starts it.</summary>
    public class StartTests : IClassFixture<ApiServerFixture>
    {
        readonly ApiServerFixture api;

        public StartTests(ApiServerFixture api)
        {
            this.api = api;
        }

        [Fact]
        public void ANewUserGetsTheLaunchScreenThenTheOnboardingAndSignsIn()
        {
            var output = RunHost("wait 2", "screen", "click active_member_login_button", "wait 2",
                                 "signin runner@example.com stride-4-miles", "wait 3", "screen", "quit");

            Assert.Contains("host: start Wolf.Android.Views.LaunchScreen.LaunchScreenView", output);
            Assert.Contains("activity Wolf.Android.OnboardingLandingView", output);
            Assert.Contains("active_member_login_button  TypefaceButton  shown  \"Log In\"", output);
            Assert.Contains("host: start Wolf.Android.Views.Onboarding.OnboardingLoginView", output);
            // The page's SetAuthCredentials signs the premium user in; the launch rules then ask for the profile.
            Assert.Contains("activity Wolf.Android.Views.Onboarding.OnboardingPersonalizationView", output);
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
