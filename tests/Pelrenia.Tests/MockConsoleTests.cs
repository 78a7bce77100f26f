/*
 * Runs a nonconnected mock treadmill through a short workout without hardware, using 20 ms ticks.
 * A FitnessConsoleManager holding the console feeds the read/write facades. The test waits for
 * initialization, sets the weight, speed and running state through those facades, and then waits
 * for the time value to reach 6.
 */
using System;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using System.Threading.Tasks;
using Pelrenia.Core;
using Pelrenia.Core.Connection;
using Pelrenia.Core.Console;
using Pelrenia.Core.Facades;
using Pelrenia.Core.Mock;
using Pelrenia.Core.Mock.Nonconnected;
using Xunit;

namespace Pelrenia.Tests
{
    public class MockConsoleTests
    {
        [Fact]
        public async Task ANonconnectedTreadmillRunsAWorkoutWithoutHardware()
        {
            var options = new MockFitnessConsoleOptions { TickTimeSpan = TimeSpan.FromMilliseconds(20) };
            using (var console = NonconnectedFitnessConsoleFactory.GetMockConsole(MockType.Treadmill, options))
            {
                var manager = new FitnessConsoleManager { CurrentConsole = console };
                var facades = new ReadWriteFacadeFactoryDependencies(manager);
                // The test subscribes before reading IsInitialized, so an initialization that
                // happens in between is not missed.
                var initialized = console.WhenConsoleInitialized.FirstAsync().ToTask();
                if (!console.IsInitialized)
                    await initialized.WaitAsync(TimeSpan.FromSeconds(5));
                console.LatestBasicInfo.SetValue(FitnessValue.Weight, 70d);

                // This subscribes before the workout starts, so the first time value of 6 or more
                // is caught.
                var fiveSeconds = facades.CurrentTimeFacade.ObserveCurrentTimeChanges().Where(x => x.Current >= 6).FirstAsync().ToTask();
                Assert.True(await facades.KphFacade.SetKphAsync(10));
                Assert.True(await facades.ConsoleStateFacade.SetConsoleStateAsync(ConsoleState.Running));
                await fiveSeconds.WaitAsync(TimeSpan.FromSeconds(5));

                Assert.Equal("Nonconnected Treadmill", console.ConsoleInfo.Name);
                Assert.Equal(ConsoleType.Treadmill, console.ConsoleInfo.MachineType);
                Assert.Equal(10, facades.KphFacade.GetMostRecentKph());
                // At 10 kph (2.78 m/s), covering 13 m takes about 4.7 s of running.
                Assert.True(console.LatestBasicInfo.DistanceMeters >= 13);
                Assert.True(console.LatestBasicInfo.Calories > 0);
            }
        }
    }
}
