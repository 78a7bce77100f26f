using System;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Reactive.Threading.Tasks;
using System.Threading.Tasks;
using Pelrenia.Core.Connection;
using Pelrenia.Core.Services.Fatality;
using Pelrenia.FitPro1;
using Pelrenia.FitPro1.Bits;
using Pelrenia.FitPro1.Commands;
using Pelrenia.FitPro1.Communication;
using Pelrenia.FitPro1.DataObjects;
using Xunit;

namespace Pelrenia.Tests
{
    public class ProtocolRuleTests
    {
        [Fact]
        public void ChecksumIsTheByteSumAndABadOneIsRejected()
        {
            var request = new VersionInfoCmd(Device.Main, true, false).GetRequestBytes();
            Assert.Equal(new byte[] { 0x02, 0x06, 0x84, 0x01, 0x00, 0x8D }, request);

            // 02 07 84 02 03 0C, then their sum.
            var reply = new byte[] { 0x02, 0x07, 0x84, 0x02, 0x03, 0x0C, 0x9E };
            Assert.True(EquipmentUtil.IsValidCommandResponse(reply, Command.VersionInfo, true));
            reply[6]++;
            Assert.False(EquipmentUtil.IsValidCommandResponse(reply, Command.VersionInfo, true));
            reply[6]--;
            Assert.False(EquipmentUtil.IsValidCommandResponse(reply, Command.DeviceInfo, true));
        }

        [Fact]
        public void ASpeedOrInclineIsWrittenInItsOwnHundredths()
        {
            // 19.9 kph and 2.3 % (19.9 * 100 is 1989.99... as a double) went to the board as 19.89 and 2.29
            Assert.Equal(BitConverter.GetBytes((ushort) 1990), BitField.Kph.GetConverter().DataToBytes(19.9));
            Assert.Equal(BitConverter.GetBytes((short) 230), BitField.Grade.GetConverter().DataToBytes(2.3));
        }

        [Fact]
        public void MessagesSplitInto20BytePacketsAndJoinBack()
        {
            var reply = Enumerable.Range(1, 36).Select(x => (byte) x).ToArray();
            var content = new byte[] { 0x02, 0x04, 0x02, (byte) reply.Length }.Concat(reply).ToArray();

            var packets = new FitProCommunicationGroup(content).RequestBytes;
            Assert.Equal(new byte[] { 0xFE, 0x02, 40, 4 }, packets[0]);
            Assert.Equal(new[] { 0, 1, 0xFF }, packets.Skip(1).Select(p => (int) p[0]));
            Assert.Equal(new[] { 18, 18, 4 }, packets.Skip(1).Select(p => (int) p[1]));
            Assert.All(packets.Skip(1), p => Assert.Equal(20, p.Length));

            // Replies come back the same way, each packet padded to 20 bytes.
            var received = new FitProCommunicationGroup(content);
            received.ResponsePackets.AddRange(packets.Select(p => p.Concat(new byte[20 - p.Length]).ToArray()));
            Assert.Equal(reply, received.ResponseBytesClean);

            var shortReply = new byte[] { 0x04, 0x05, 0x81, 0x02, 0x8C };
            var one = new FitProCommunicationGroup(new byte[] { 0x02, 0x04, 0x02, 5 }.Concat(shortReply).ToArray());
            var single = one.RequestBytes;
            one.ResponsePackets.AddRange(single.Select(p => p.Concat(new byte[20 - p.Length]).ToArray()));
            Assert.Equal(shortReply, one.ResponseBytesClean);

            // A 256-byte message is sent whole: its init packet and 15 of 18 bytes.
            Assert.Equal(16, new FitProCommunicationGroup(new byte[256]).RequestBytes.Count());
        }

        [Fact]
        public void AnEmptySerialIsBlank()
        {
            // Device, length, command, status, then a serial of length 0.
            Assert.Null(new SerialNumberCmd().SetResponseBytes(new byte[] { 0x02, 0x05, 0x95, 0x02, 0x00 }));
        }

        [Fact]
        public async Task LostRepliesBecomeAFatalityAndAReplyRecoversIt()
        {
            var connection = new SilentConnection();
            var fatality = new FatalityService(new TestEventHandler());
            var adapter = new FitProCommunicationAdapter(connection, fatality);
            var failed = adapter.WhenCommsFailed.FirstAsync().Timeout(TimeSpan.FromSeconds(5)).ToTask();
            var reports = 0;
            fatality.WhenFatalityHappened.Subscribe(_ => reports++);

            // each reply lost counts: the first exchange's two (sent, then once more), then the second's first is the third
            for (var i = 0; i < 2; i++)
            {
                var comm = new FitProCommunication(new DeviceInfoCmd(Device.Main).GetRequestBytes())
                    { Timeout = TimeSpan.FromMilliseconds(50), ShouldRetryCount = 1 };
                await Assert.ThrowsAsync<Exception>(() => adapter.Fetch(comm));
                Assert.Equal(i == 1, fatality.InFatalState);
            }

            Assert.True(await failed);
            // the fourth reply lost is the same loss: one report (each is an error dialog the user closes)
            Assert.Equal(1, reports);
            // Each lost exchange was sent once more before it was given up.
            Assert.Equal(4, connection.Sent.Count(p => p[0] == 0xFE));

            connection.Answer = true;
            await adapter.Fetch(new FitProCommunication(new DeviceInfoCmd(Device.Main).GetRequestBytes()));
            Assert.False(fatality.InFatalState);

            // a console the app let go (disconnected for a firmware update) while its exchange waited: the exchange
            // ends, and its unanswered reply is no lost communication
            connection.Answer = false;
            var letGo = new FitProCommunicationAdapter(connection, fatality);
            var waiting = letGo.Fetch(new FitProCommunication(new DeviceInfoCmd(Device.Main).GetRequestBytes())
                { Timeout = TimeSpan.FromMilliseconds(50), ShouldRetryCount = 3 });
            letGo.Dispose();
            await Assert.ThrowsAsync<Exception>(() => waiting);
            Assert.False(fatality.InFatalState);
        }

        /// <summary>
        /// A link whose board never answers, until told to answer with an empty DeviceInfo reply.
        /// </summary>
        private class SilentConnection : BaseConnection, IDeviceConnection
        {
            public readonly System.Collections.Generic.List<byte[]> Sent = new System.Collections.Generic.List<byte[]>();
            public bool Answer { get; set; }

            public Task SendBytes(byte[] bytes)
            {
                Sent.Add(bytes);
                if (Answer && bytes[0] == 0xFF)
                {
                    var reply = new byte[] { 0x02, 0x04, 0x02, 5, 0x02, 0x05, 0x81, 0x02, 0x8A };
                    Task.Run(() =>
                    {
                        foreach (var packet in new FitProCommunicationGroup(reply).RequestBytes)
                            whenValueUpdated.OnNext(packet.Concat(new byte[20 - packet.Length]).ToArray());
                    });
                }
                return Task.CompletedTask;
            }

            public Task SendBytesWithReadDelay(byte[] bytes, TimeSpan delay) => SendBytes(bytes);
            public Task<bool> Disconnect() => Task.FromResult(true);
            public void Dispose() { }
        }
    }
}
