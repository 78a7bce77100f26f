/*
 * Runs FitPro consoles over TCP against local endpoints: a simulator TreadmillBoard in two tests
 * and a bare TcpListener in the third. Connect builds a TcpDevice whose device-address
 * advertisement record holds the text 'host:port' and hands it to FitProTcpConsoleFactory. Each
 * board test waits for the console to initialize, sends commands, and polls the board's bit fields
 * until they match or a deadline passes. The third test writes raw bytes and checks how
 * FitProTcpConsoleConnection splits them into replies.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using System.Text;
using System.Threading.Tasks;
using ConsoleSimulator;
using Pelrenia.Core.Ble.Scan;
using Pelrenia.Core.Tcp;
using Pelrenia.FitPro1.Bits;
using Shire.Core.FitPro.Console;
using Shire.Core.Tcp;
using Xunit;

namespace Shire.Core.Tests
{
    public class TcpConsoleTests
    {
        /// <summary>The virtual console at the simulator's board, as the pairing's address gives it.</summary>
        static FenreVioProConsole Connect(TreadmillBoard board)
        {
            // The simulator is started before the address is built, since the address reads
            // board.Port.
            board.Start(0);
            var address = new AdvertisementRecord(AdvertisementRecordType.DeviceAddress,
                Encoding.UTF8.GetBytes($"127.0.0.1:{board.Port}"));
            var device = new TcpDevice(new TcpPlatformDevice(), 100, new List<AdvertisementRecord> { address }, "VIRT");
            return FitProTcpConsoleFactory.Create(device, null, null, null);
        }

        [Fact]
        public async Task TheVirtualConsoleConnectsAndASetSpeedReachesTheBoard()
        {
            using (var board = new TreadmillBoard())
            {
                var console = Connect(board);
                var info = await console.WhenConsoleInitialized.Timeout(TimeSpan.FromSeconds(20)).FirstAsync();
                Assert.Equal(TreadmillBoard.BrainboardSerial, info.BrainboardSerialNumber);

                console.SetKph(9.5, true);
                // The board is polled every 100 ms for up to 10 s. The loop ends silently at the
                // deadline, so the assertion after it is what fails if the speed never arrived.
                var deadline = DateTime.Now.AddSeconds(10);
                while ((double) board.Get(BitField.Kph) != 9.5 && DateTime.Now < deadline)
                    await Task.Delay(100);

                Assert.Equal(9.5, (double) board.Get(BitField.Kph));
                console.Dispose();
            }
        }

        [Fact]
        public async Task TheStartKeyLockedAndUnlockedAtOnceLeavesTheBoardUnlocked()
        {
            using (var board = new TreadmillBoard())
            {
                var console = Connect(board);
                await console.WhenConsoleInitialized.Timeout(TimeSpan.FromSeconds(20)).FirstAsync();

                // after the start's own writes, as a screen leaving and the next one coming do: two writes
                // of the lockout in one poll
                await Task.Delay(1000);
                console.StartKeyEnabled = false;
                console.StartKeyEnabled = true;
                console.SetKph(9.5, true);
                var deadline = DateTime.Now.AddSeconds(10);
                // Waits for both the speed and a cleared lockout, so the loop cannot end on the
                // speed alone while the lockout is still set.
                while (((double) board.Get(BitField.Kph) != 9.5 || (bool) board.Get(BitField.IdleModeLockout)) && DateTime.Now < deadline)
                    await Task.Delay(100);

                Assert.Equal(9.5, (double) board.Get(BitField.Kph));
                // The later write, which re-enables the start key, has to win: a board left locked
                // out fails here.
                Assert.False((bool) board.Get(BitField.IdleModeLockout));
                console.Dispose();
            }
        }

        /// <summary>A console that answers twice at once, each reply shorter than 20 bytes: each reply reaches the console code
        /// on its own (the first was read together with the second and passed on as one, and the second never came).</summary>
        [Fact]
        public async Task TwoRepliesSentAtOnceArriveAsTwoReplies()
        {
            // Port 0 lets the system pick a free port, which is read back from LocalEndpoint.
            var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            listener.Start();
            try
            {
                var port = ((System.Net.IPEndPoint) listener.LocalEndpoint).Port;
                var address = new AdvertisementRecord(AdvertisementRecordType.DeviceAddress, Encoding.UTF8.GetBytes($"127.0.0.1:{port}"));
                var device = new TcpDevice(new TcpPlatformDevice(), 100, new List<AdvertisementRecord> { address }, "VIRT");
                using (var connection = new FitProTcpConsoleConnection(device))
                using (var board = await listener.AcceptTcpClientAsync())
                {
                    // The subscription is made before the board writes, so neither reply can be
                    // missed. The task completes after two values.
                    var replies = connection.WhenValueUpdated.Take(2).ToList().ToTask();
                    // A single write carries two frames. Each frame is the same two leading bytes,
                    // a count, then that many bytes (4 and then 3), and the assertions expect only
                    // the counted bytes of each.
                    await board.GetStream().WriteAsync(new byte[] { 0xBE, 0xCE, 4, 1, 2, 3, 4, 0xBE, 0xCE, 3, 5, 6, 7 });

                    var received = await replies.WaitAsync(TimeSpan.FromSeconds(15));
                    Assert.Equal(new byte[] { 1, 2, 3, 4 }, received[0]);
                    Assert.Equal(new byte[] { 5, 6, 7 }, received[1]);
                }
            }
            finally
            {
                listener.Stop();
            }
        }
    }
}
