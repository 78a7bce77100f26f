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
            var output = RunHost("waitfor: OnboardingLandingView is being resumed", "screen", "click active_member_login_button", "waitfor: OnboardingLoginView is being resumed",
                                 "signin runner@example.com stride-4-miles", "waitfor: OnboardingPersonalizationView is being resumed", "screen", "quit");

            Assert.Contains("host: start Wolf.Android.Views.LaunchScreen.LaunchScreenView", output);
            Assert.Contains("activity Wolf.Android.OnboardingLandingView", output);
            Assert.Contains("active_member_login_button  TypefaceButton  shown  \"Log In\"", output);
            Assert.Contains("host: start Wolf.Android.Views.Onboarding.OnboardingLoginView", output);
            // The page's SetAuthCredentials signs the premium user in; the launch rules then ask for the profile.
            Assert.Contains("activity Wolf.Android.Views.Onboarding.OnboardingPersonalizationView", output);
            Assert.DoesNotContain("the app crashed", output);
            // the analytics reach the tracking API's stand-in: the screens as the device's, then the sign-in's identify and alias
            lock (api.Store.Gate)
            {
                Assert.Contains(api.Store.AnalyticsMessages, m => (string)m["type"] == "screen" && (string)m["name"] == "OnboardingLandingViewModel" && m["userId"] == null);
                Assert.Contains(api.Store.AnalyticsMessages, m => (string)m["type"] == "identify" && (string)m["userId"] == "u1");
                Assert.Contains(api.Store.AnalyticsMessages, m => (string)m["type"] == "alias" && (string)m["userId"] == "u1");
                // the events tell the device's form factor: the host's is a tablet's
                Assert.Contains(api.Store.AnalyticsMessages, m => (string)m["type"] == "track" && (string)m["properties"]?["deviceCategory"] == "tablet");
                Assert.DoesNotContain(api.Store.AnalyticsMessages, m => (string)m["properties"]?["deviceCategory"] == "phone");
            }
        }

        [Fact]
        public void TheSecretSettingsTestEventGoesToGoogleAnalytics()
        {
            var output = RunHost("waitfor: OnboardingLandingView is being resumed", "click active_member_activate_button 10", "waitfor: SecretSettingsTabletView is being resumed",
                                 "click sendTestAnalytics", "wait 2", "quit");

            Assert.Contains("firebase: event secret_settings_test_event sent_at", output);
        }

        [Fact]
        public void TheSecretSettingsEmailLogsGivesEachLogsLinkALineOfItsOwn()
        {
            var output = RunHost("waitfor: OnboardingLandingView is being resumed", "click active_member_activate_button 10", "waitfor: SecretSettingsTabletView is being resumed",
                                 "click EmailLogsButton", "wait 3", "quit");

            // no mail app here: the text goes to the clipboard, the day's log's link a blank line below the heading
            Assert.Matches(@"host: clipboard Logs:\n\n\d{4}-\d{2}-\d{2}_logs\.txt: file://", output);
        }

        [Fact]
        public void WithFileLoggingOffTheFlagServerStopsTheLogFile()
        {
            var data = HostRun.NewDataFolder();
            try
            {
                Directory.CreateDirectory(data);
                string[] flags = ["--flags", Path.Combine(data, "log-flags.json")];
                File.WriteAllText(flags[1], "{\"WolfDashboardWebviewUrl\": \"" + api.Url + "dashboard\", \"LogToFileEnabled\": false}");
                var output = HostRun.OutputWith(data, api.Url, flags, "waitfor: OnboardingLandingView is being resumed", "quit");

                // the start's lines before the flag is read are in the day's log, the landing screen's are not
                Assert.Contains("OnboardingLandingView is being resumed", output);
                var log = File.ReadAllText(Assert.Single(Directory.GetFiles(Path.Combine(data, "files", ".wolflogs"), "*_logs.txt")));
                Assert.Contains("Startup", log);
                Assert.DoesNotContain("OnboardingLandingView is being resumed", log);
            }
            finally
            {
                Directory.Delete(data, true);
            }
        }

        string RunHost(params string[] commands) => HostRun.Output(api.Url, commands);
    }
}
