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

        /// <summary>The 500 m split chart on a rower already rowing as its workout starts: the split in minutes the running stats
        /// begin with is the split over 60 (a split of 97 s began the line at 1, the whole minutes).</summary>
        [Fact]
        public async System.Threading.Tasks.Task ARowersSplitInMinutesStartsWithItsFractionOfAMinute()
        {
            var console = await Started(MockType.Rower, 200, info => info.CurrentState == Pelrenia.Core.Console.ConsoleState.Running && info.FiveHundredSplit % 60 != 0);
            var stats = new Shire.Core.Services.ConsoleStateStats(console);
            Assert.Equal(stats.RunningStats.FiveHundredSplitChanges[0].Item2 / 60, stats.RunningStats.FiveHundredSplitDecimalChanges[0].Item2, 6);
            console.Dispose();
        }

        /// <summary>The posted log of a bike ride: the running stats begin with the board's watts as the ride starts (a ride of
        /// 30 s at 15 W then 40 s at 150 W posted average_watts 150, its watts list holding only the change at 30 s).</summary>
        [Fact]
        public async System.Threading.Tasks.Task ABikesWattsStartWithTheRide()
        {
            var console = await Started(MockType.Bike, 200, info => info.CurrentState == Pelrenia.Core.Console.ConsoleState.Running && info.Watts > 0);
            var watts = console.LatestBasicInfo.Watts;
            var stats = new Shire.Core.Services.ConsoleStateStats(console);
            Assert.True(watts > 0);
            Assert.Equal(0, stats.RunningStats.WattChanges[0].Item1);
            Assert.True(stats.RunningStats.WattChanges[0].Item2 > 0);
            console.Dispose();
        }

        /// <summary>On the secret settings' mock elliptical (no gears): its watts follow the resistance, cadence times level, as
        /// its speed does (at level 5 they stayed at 50, the cadence times the gear 1 the start sets).</summary>
        [Fact]
        public async System.Threading.Tasks.Task AnEllipticalsWattsFollowItsResistance()
        {
            var console = await Started(MockType.Elliptical, 50, info => info.Watts == 250, started => started.SetResistance(5, true));
            Assert.Equal(250, console.LatestBasicInfo.Watts);
            console.Dispose();
        }

        /// <summary>A mock console of the type, its workout started (and then changed, if asked), once its report shows what is waited for
        /// (10 s at most).</summary>
        static async System.Threading.Tasks.Task<Shire.Core.FitPro.Console.FenreVioProConsole> Started(MockType type, int tickMilliseconds,
            Func<Shire.Core.FitPro.Console.IConsoleBasicInfo, bool> shown, Action<Shire.Core.FitPro.Console.FenreVioProConsole> then = null)
        {
            MvvmCross.Platform.Mvx.RegisterSingleton<MvvmCross.Platform.Core.IMvxMainThreadDispatcher>(new MvvmCross.Platform.Core.MvxImmediateMainThreadDispatcher());
            var console = MockFitProConsoleFactory.GetMockConsole(type, new MockFitProConsoleOptions { TickTimeSpan = TimeSpan.FromMilliseconds(tickMilliseconds) });
            console.StartWorkout(0, 0, 1, 1);
            then?.Invoke(console);
            var until = DateTime.UtcNow.AddSeconds(10);
            while ((console.LatestBasicInfo == null || !shown(console.LatestBasicInfo)) && DateTime.UtcNow < until)
                await System.Threading.Tasks.Task.Delay(20);
            return console;
        }
    }
}
