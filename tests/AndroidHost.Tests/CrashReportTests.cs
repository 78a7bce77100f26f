using System;
using System.IO;
using System.Linq;
using fenreVio.Api.Tests;
using Xunit;

namespace AndroidHost.Tests
{
    /// <summary>A crash persisted by the app, and its report sent to the crash-report service on the next start (one made
    /// offline kept by the crash-report client and sent on the start after).</summary>
    public class CrashReportTests : IClassFixture<ApiServerFixture>
    {
        readonly ApiServerFixture api;

        public CrashReportTests(ApiServerFixture api)
        {
            this.api = api;
        }

        [Fact]
        public void ACrashIsKeptAndItsReportSentWhenTheAppStartsAgain()
        {
            var data = Path.Combine(Path.GetTempPath(), "host-test-" + Guid.NewGuid().ToString("N"));
            try
            {
                var crashed = HostRun.OutputIn(data, api.Url, "waitfor: OnboardingLandingView is being resumed", "throw a screen failed", "wait 1");
                var crashes = Path.Combine(data, "files", ".wolflogs", "crashes");
                Assert.Contains("Persisting error: UnhandledException", crashed);
                Assert.Single(Directory.GetFiles(crashes));
                lock (api.Store.Gate)
                    Assert.Empty(api.Store.CrashReports);

                // started again offline (nothing listens at the API's address): the report is made, and the crash-report
                // client keeps what the service did not take
                var offline = HostRun.OutputIn(data, "http://127.0.0.1:9/", "waitfor: Reported error \"UnhandledException\" successfully", "waitfor: OnboardingLandingView is being resumed", "wait 2", "quit");
                Assert.Contains("Found 1 persisted errors", offline);
                Assert.Empty(Directory.GetFiles(crashes));
                Assert.Single(Directory.GetFiles(Path.Combine(data, "files", "Raygun")));

                // online again: the kept report is sent
                HostRun.OutputIn(data, api.Url, "waitfor: OnboardingLandingView is being resumed", "wait 2", "quit");
                Assert.Empty(Directory.GetFiles(Path.Combine(data, "files", "Raygun")));
                lock (api.Store.Gate)
                {
                    var report = Assert.Single(api.Store.CrashReports);
                    Assert.Equal("System.InvalidOperationException", (string)report["Details"]["Error"]["ClassName"]);
                    Assert.Contains("a screen failed", (string)report["Details"]["Error"]["Message"]);
                    var tags = report["Details"]["Tags"].AsArray().Select(t => (string)t).ToList();
                    Assert.Contains("AndroidUnhandledException", tags);
                    Assert.Contains("Crash", tags);
                    // the day's log went to the log bucket with it
                    Assert.Contains("_logs.txt", report["Details"]["UserCustomData"]["s3-logs"].ToJsonString());
                }
            }
            finally
            {
                Directory.Delete(data, true);
            }
        }
    }
}
