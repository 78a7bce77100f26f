/*
 * Drives a FitPro1 treadmill console over TCP against the in-process simulator board and checks
 * what the app's facades report. TcpConsoleFixture starts one board, connects a console to it and
 * blocks until the console reports its info. Every test in TcpConsoleTests shares that board,
 * console and facades, so values a test sets stay in place for later tests. Each wait is bounded
 * by Bound, and Next lets a test wait for a value that may already hold. The two link-release
 * tests build their own board, device and connection so their disconnects leave the shared console
 * alone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using System.Text;
using System.Threading.Tasks;
using ConsoleSimulator;
using Pelrenia.Core;
using Pelrenia.Core.Ble.Connection;
using Pelrenia.Core.Ble.Scan;
using Pelrenia.Core.Console;
using Pelrenia.Core.DataObjects;
using Pelrenia.Core.Facades;
using Pelrenia.Core.Services.Fatality;
using Pelrenia.Core.Tcp;
using Pelrenia.FitPro1.Bits;
using Pelrenia.FitPro1.Console;
using Pelrenia.FitPro1.DataObjects;
using Pelrenia.FitPro1.Tcp;
using Xunit;

namespace Pelrenia.Tests
{
    /// <summary>
    /// A FitPro1 console over FitProTcpConnection and 003's adapter, against the simulator on a free
    /// 127.0.0.1 port; started once for the class (the connection waits 3 s before it is ready).
    /// </summary>
    public sealed class TcpConsoleFixture : IDisposable
    {
        public TreadmillBoard Board { get; } = new TreadmillBoard();
        public FitPro1Console Console { get; }
        public FitnessConsoleManager Manager { get; } = new FitnessConsoleManager();
        public IReadWriteFacadeFactoryDependencies Facades { get; }
        public IConsoleInfo Info { get; }

        public TcpConsoleFixture()
        {
            // Port 0 lets the board take any free port; Board.Port then gives the one it took,
            // which the address record below carries as text.
            Board.Start(0);
            var address = new AdvertisementRecord(AdvertisementRecordType.DeviceAddress,
                Encoding.UTF8.GetBytes($"127.0.0.1:{Board.Port}"));
            var device = new TcpDevice(new TcpPlatformDevice(), 100, new List<AdvertisementRecord> { address }, "VIRT");
            var connection = new FitProTcpConnection(device);

            Console = new FitPro1Console(connection, new FitProTcpConsoleCommunicationAdapter(),
                new FatalityService(new TestEventHandler()));
            // Blocks the constructor until the first console info arrives; after 20 s the timeout
            // ends the wait with an error, so the fixture and every test in the class fail.
            Info = Console.WhenConsoleInitialized.Timeout(TimeSpan.FromSeconds(20)).FirstAsync().Wait();
            Manager.CurrentConsole = Console;
            Facades = new ReadWriteFacadeFactoryDependencies(Manager);
        }

        public void Dispose()
        {
            // The console is disposed before the board it talks to is stopped.
            Console.Dispose();
            Board.Dispose();
        }
    }

    public class TcpConsoleTests : IClassFixture<TcpConsoleFixture>
    {
        /// <summary>
        /// Upper bound on each single wait in a test, so a value that never comes fails the test
        /// after 10 s instead of hanging it.
        /// </summary>
        private static readonly TimeSpan Bound = TimeSpan.FromSeconds(10);
        private readonly TcpConsoleFixture fixture;

        public TcpConsoleTests(TcpConsoleFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void StartUpReadsTheConsoleInfoAndUnlocksIt()
        {
            var info = fixture.Info;

            Assert.True(fixture.Console.IsInitialized);
            Assert.True(fixture.Board.Unlocked);
            Assert.True(fixture.Console.SecurityInfo.IsUnlocked);
            Assert.Equal(ConsoleType.Treadmill, info.MachineType);
            Assert.Equal(TreadmillBoard.ConsoleName, info.Name);
            Assert.Equal(TreadmillBoard.BrainboardSerial, info.BrainboardSerialNumber);
            Assert.Equal(TreadmillBoard.PartNumber, info.PartNumber);
            Assert.Equal("3.12", info.FirmwareVersion);
            Assert.Equal(20, info.MaxKph);
            Assert.Equal(0.8, info.MinKph);
            Assert.Equal(15, info.MaxIncline);
            Assert.Equal(-3, info.MinIncline);
            Assert.True(info.CanSetKph);
            Assert.True(info.CanSetIncline);
        }

        [Fact]
        public async Task LiveValuesAreReadAsTheyChange()
        {
            var facades = fixture.Facades;
            // All waits are set up before the key presses below, so a change that lands right
            // after a press is not missed.
            var running = Next(facades.ConsoleStateFacade.ObserveConsoleStateChanges(), x => x == ConsoleState.Running,
                facades.ConsoleStateFacade.GetMostRecentConsoleState);
            var speed = Next(facades.KphFacade.ObserveKphChanges(), x => x == 6, facades.KphFacade.GetMostRecentKph);
            // The belt speed has no target value here: any report whose current value differs from
            // the previous one completes the wait.
            var belt = facades.ActualKphFacade.ObserveActualKphChanges().Where(x => x.Current != x.Old).FirstAsync().ToTask();
            var incline = Next(facades.GradeFacade.ObserveGradeChanges(), x => x == 2, facades.GradeFacade.GetMostRecentGrade);
            // A null pulse makes the lifted comparison false, so it is skipped rather than
            // throwing; no pulse is pressed, only waited for.
            var pulse = Next(facades.PulseFacade.ObservePulseChanges(), x => x?.UserPulse > 70, facades.PulseFacade.GetMostRecentPulse);

            // Keys pressed on the console itself.
            fixture.Board.Press(BitField.Kph, 6d);
            fixture.Board.Press(BitField.Grade, 2d);

            await running.WaitAsync(Bound);
            await speed.WaitAsync(Bound);
            await belt.WaitAsync(Bound);
            await incline.WaitAsync(Bound);
            var heart = await pulse.WaitAsync(Bound);
            Assert.Equal(Pulse.Source.Chest, heart.PulseSource);
        }

        [Fact]
        public async Task SpeedAndInclineSetThroughTheFacadesReachTheBoard()
        {
            var facades = fixture.Facades;
            // Watches the actual speed, not the set one, so it completes only once the board
            // reports a belt speed above 9 after the 9.5 set.
            var readBack = Next(facades.ActualKphFacade.ObserveActualKphChanges(), x => x > 9, facades.ActualKphFacade.GetMostRecentActualKph);

            Assert.True(await facades.KphFacade.SetKphAsync(9.5).WaitAsync(Bound));
            Assert.True(await facades.GradeFacade.SetGradeAsync(4).WaitAsync(Bound));

            // Board.Get returns an object, so each field is cast before comparing; these checks
            // read the simulator itself, not the console's reports.
            Assert.Equal(9.5, (double) fixture.Board.Get(BitField.Kph));
            Assert.Equal(4d, (double) fixture.Board.Get(BitField.Grade));
            Assert.Equal(WorkoutMode.Running, (WorkoutMode) fixture.Board.Get(BitField.WorkoutMode));
            await readBack.WaitAsync(Bound);
            Assert.Equal(9.5, facades.KphFacade.GetMostRecentKph());
            Assert.Equal(4d, await facades.GradeFacade.GetGradeAsync().WaitAsync(Bound));
        }

        [Fact]
        public async Task ALinkLetGoLeavesItsDeviceDisconnected()
        {
            // A board of its own, so disconnecting here leaves the fixture's console connected.
            using var board = new TreadmillBoard();
            board.Start(0);
            var address = new AdvertisementRecord(AdvertisementRecordType.DeviceAddress, Encoding.UTF8.GetBytes($"127.0.0.1:{board.Port}"));
            var device = new TcpDevice(new TcpPlatformDevice(), 100, new List<AdvertisementRecord> { address }, "VIRT");
            await device.Connect();
            using var connection = new FitProTcpConnection(device);
            // Polls Initialized every 50 ms until it first reads true; the timeout fails the test
            // if that takes over 10 s.
            await Observable.Interval(TimeSpan.FromMilliseconds(50)).Where(_ => connection.Initialized).FirstAsync().Timeout(Bound);

            // the app's disconnect (the pairing list's DISCONNECT): the device is no longer connected, so the list offers it again
            Assert.True(await connection.Disconnect());
            Assert.Equal(DeviceState.Disconnected, device.State);
        }

        [Fact]
        public async Task ALinkLetGoEndsItsReadLoopWithNoCrashReport()
        {
            using var board = new TreadmillBoard();
            board.Start(0);
            var address = new AdvertisementRecord(AdvertisementRecordType.DeviceAddress, Encoding.UTF8.GetBytes($"127.0.0.1:{board.Port}"));
            var device = new TcpDevice(new TcpPlatformDevice(), 100, new List<AdvertisementRecord> { address }, "VIRT");
            await device.Connect();
            var unobserved = 0;
            // Counts only unobserved exceptions whose text names FitProTcpConnection, so faults
            // from other code in the process do not fail this test.
            EventHandler<UnobservedTaskExceptionEventArgs> count = (s, e) => { if (e.Exception.ToString().Contains(nameof(FitProTcpConnection))) unobserved++; };
            TaskScheduler.UnobservedTaskException += count;
            using (var connection = new FitProTcpConnection(device))
            {
                await Observable.Interval(TimeSpan.FromMilliseconds(50)).Where(_ => connection.Initialized).FirstAsync().Timeout(Bound);
                // the app lets the virtual console go (a BLE firmware update, the pairing list's DISCONNECT): its read loop ends
                await connection.Disconnect();
                // Gives the read loop a second to end before the connection is disposed.
                await Task.Delay(1000);
            }
            // A faulted task nobody awaited raises UnobservedTaskException only when it is
            // finalized, so a full collection with finalizers run comes before the count is read.
            await Task.Delay(1000);
            GC.Collect();
            GC.WaitForPendingFinalizers();
            // The event is static, so the handler is detached before the assert.
            TaskScheduler.UnobservedTaskException -= count;
            Assert.Equal(0, unobserved);
        }

        /// <summary>
        /// The first value meeting the condition: the current one, or the next change.
        /// </summary>
        private static Task<T> Next<T>(IObservable<FitnessValueChange<T>> changes, Func<T, bool> condition, Func<T> current)
        {
            // Subscribes before reading the current value, so a change between the two is still
            // caught. With the speed already 6 the returned task is complete at once; at 0 it
            // waits for the first change to 6.
            var next = changes.Select(x => x.Current).Where(condition).FirstAsync().ToTask();
            var now = current();
            return condition(now) ? Task.FromResult(now) : next;
        }
    }

    /// <summary>
    /// Keeps each exception it is given in Logged.
    /// </summary>
    internal class TestEventHandler : IPelreniaEventHandler
    {
        public readonly List<Exception> Logged = new List<Exception>();

        public void LogFatalEvent(Exception exception) => Logged.Add(exception);
    }
}
