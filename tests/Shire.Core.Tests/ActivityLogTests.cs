using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Pelrenia.Core.Connection;
using Shire.Core.FitPro.Console.Mock;
using Shire.Core.Util;
using Xunit;

namespace Shire.Core.Tests
{
    public class ActivityLogTests
    {
        /// <summary>A workout's log made on a device west of UTC (Denver) goes out with its real start: it was posted as the
        /// local clock read as UTC, seven hours early (a morning's run on the day before).</summary>
        [Fact]
        public void ALogsStartIsPostedAsTheInstantItBeganWhateverTheTimeZone()
        {
            var zone = Environment.GetEnvironmentVariable("TZ");
            Environment.SetEnvironmentVariable("TZ", "America/Denver");
            TimeZoneInfo.ClearCachedData();
            try
            {
                var stats = new MetricStats();
                stats.DistanceChanges.AddRange(new[] { Tuple.Create(0d, 0d), Tuple.Create(65d, 141d) });
                var console = MockFitProConsoleFactory.GetMockConsole(MockType.Treadmill, new MockFitProConsoleOptions());
                var log = MetricStatsToActivityLog.FromConsole(stats, console.ConsoleInfo, "u1", 392570);
                var start = (long)JObject.Parse(JsonConvert.SerializeObject(log))["Start"];
                Assert.InRange(DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() - 65000 - start, 0, 5000);
            }
            finally
            {
                Environment.SetEnvironmentVariable("TZ", zone);
                TimeZoneInfo.ClearCachedData();
            }
        }
    }
}
