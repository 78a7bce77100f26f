/*
 * Tests the calorie formulas against worked values, and checks that FitPro2 event and feature
 * frames built by the Frame helper are decoded into console state. It also checks that a packet
 * whose USB writes keep failing is dropped, so the next queued packet still goes out. Two
 * RetryingConnection subclasses stand in for the USB link. One does nothing, so the test hands
 * replies straight to the adapter's Received. The other fails every bulk write of the packet whose
 * first byte is 1.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using AerobicWatts;
using Pelrenia.Core;
using Pelrenia.Core.Connection;
using Pelrenia.Core.Console;
using Pelrenia.Core.Util.Calories;
using Pelrenia.FitPro2.Core;
using Pelrenia.FitPro2.Core.Communication;
using Pelrenia.FitPro2.Core.DataObjects;
using Pelrenia.FitPro2.Core.Features;
using Pelrenia.FitPro2.Core.Responses;
using Xunit;

namespace Pelrenia.Tests
{
    public class FormulaAndFitPro2Tests
    {
        [Fact]
        public void CaloriesFollowTheFormulas()
        {
            // Running above 2 m/s: 0.2 * 2.5 + 0.058333 VO2, 70 kg, 60 s.
            Assert.Equal(11.725, CalorieFormulas.Running(70, 60, 2.5, 0), 3);
            // Between walking and running the two fits are blended half and half at 1.8 m/s.
            Assert.Equal(6.895, CalorieFormulas.Running(70, 60, 1.8, 0), 3);
            // A machine table gives 100 W halfway between its points; 100 W on a bike for 60 s.
            var table = new Table(new double[] { 0, 10 }, new double[] { 50, 150 });
            // The table maps 0 to 50 and 10 to 150, so the input 5 interpolates to 100.
            Assert.Equal(100, CalorieFormulas.EstimateCyclicalWatts(70, 0, 5, table), 6);
            // That 100 W result is fed into the bike formula for 70 kg over 60 s.
            Assert.Equal(7.850, CalorieFormulas.Bike(70, 60, 100), 3);

            // Off the machine, a belt at 1 mph (1.609 kph) scales the new calories by the event's multiplier.
            var events = new System.Collections.Generic.List<CalorieMultiplierEvent>
                { new CalorieMultiplierEvent { Start = 0, End = 60, Multiplier = 3 } };
            Assert.Equal(16, CalorieMultiplierCalculator.CalculateOffEquipmentBeltMachineCalories(30, 12, 10, 10, events, 1.609344), 6);
        }

        [Fact]
        public void FitPro2RepliesAreDecodedIntoTheConsoleValues()
        {
            var basicInfo = new FitPro2ConsoleBasicInfo();
            // The two null arguments are left unset because the adapter is only fed replies here.
            // The using block disposes the adapter before the features check.
            using (var adapter = new FitProUsbConsoleCommunicationAdapter(basicInfo, new SilentUsbConnection(), null, null))
            {
                adapter.Received(Event(FeatureId.TargetKph, 8.5f));
                // The workout state travels as a float like every event value, so the enum is
                // cast. The Running state is what moves CurrentState to Workout.
                adapter.Received(Event(FeatureId.WorkoutState, (float) WorkoutState.Running));
                adapter.Received(Event(FeatureId.Pulse, 121f));
                // The device type is also cast to a float, for the same reason.
                adapter.Received(Event(FeatureId.DeviceType, (float) DeviceType.Treadmill));

                Assert.Equal(8.5, basicInfo.Kph, 6);
                Assert.Equal(ConsoleState.Workout, basicInfo.CurrentState);
                Assert.Equal(WorkoutState.Running, basicInfo.LatestWorkoutState);
                Assert.Equal(121, basicInfo.CurrentPulse.UserPulse);
                Assert.Equal(DeviceType.Treadmill, basicInfo.DeviceType);
                Assert.True(basicInfo.HasReceivedValueForFeatureId(FeatureId.Pulse));
            }

            // A feature list: 16-bit ids, low byte first.
            var features = (FeaturesResponse) ResponseFactory.Create(Frame(Response.Features,
                FeatureId.TargetKph.ToBytes().Concat(FeatureId.Pulse.ToBytes()).ToArray()));
            // The ids come back in the order they were written into the frame.
            Assert.Equal(new[] { FeatureId.TargetKph, FeatureId.Pulse }, features.Payload);
        }

        [Fact]
        public async Task AWriteTheConsoleKeepsRejectingDoesNotBlockTheNextPacket()
        {
            var connection = new RejectingUsbConnection();
            // Both packets are queued back to back, so packet 2 can only be written once packet 1
            // has been given up.
            connection.SendPacket(new SendPacket(new byte[] { 1 }, false, true, TimeSpan.Zero));
            connection.SendPacket(new SendPacket(new byte[] { 2 }, false, true, TimeSpan.Zero));

            // The first packet is given up after its write attempts, so the second is sent.
            await connection.SecondSent.Task.WaitAsync(TimeSpan.FromSeconds(10));
        }

        /// <summary>
        /// The payload is the 2-byte feature id followed by the 4 bytes of the float, so every
        /// event frame is 9 bytes long: {9, Main|Event, 6, ...}.
        /// </summary>
        private static byte[] Event(FeatureId feature, float value) =>
            Frame(Response.Event, feature.ToBytes().Concat(BitConverter.GetBytes(value)).ToArray());

        /// <summary>
        /// The first byte counts the three header bytes plus the payload. The second byte ORs the
        /// device with the response code, and the third byte is the payload length alone.
        /// </summary>
        private static byte[] Frame(Response response, byte[] payload) =>
            new[] { (byte) (payload.Length + 3), (byte) ((byte) Device.Main | (byte) response), (byte) payload.Length }
                .Concat(payload).ToArray();

        /// <summary>
        /// A USB link that sends nothing anywhere; the test feeds the replies itself.
        /// </summary>
        private class SilentUsbConnection : RetryingConnection
        {
            public SilentUsbConnection() : base("Test")
            {
            }

            /// <summary>
            /// The queue is left off here, unlike in RejectingUsbConnection, because this test
            /// sends nothing and only feeds replies.
            /// </summary>
            protected override bool ShouldCheckQueue => false;
            /// <summary>
            /// Every write reports the whole buffer as written.
            /// </summary>
            protected override Task<int> DoBulkWriteAsync(byte[] buffer) => Task.FromResult(buffer.Length);
            protected override Task<bool> DoWriteAsync(byte[] bytes) => Task.FromResult(true);
            /// <summary>
            /// Reads return zero bytes, since replies reach the adapter through Received instead.
            /// </summary>
            protected override Task<int> DoBulkReadAsync(byte[] buffer) => Task.FromResult(0);
            protected override Task DoReadAsync(byte[] replyData) => Task.CompletedTask;
            public override Task<bool> Disconnect() => Task.FromResult(true);
            public override void Dispose() { }
        }

        /// <summary>
        /// A USB link whose console rejects every write of packet 1 and takes packet 2.
        /// </summary>
        private class RejectingUsbConnection : RetryingConnection
        {
            /// <summary>
            /// This completes when packet 2 reaches a bulk write. The test waits on it for up to 10
            /// s.
            /// </summary>
            public readonly TaskCompletionSource<bool> SecondSent = new TaskCompletionSource<bool>();

            public RejectingUsbConnection() : base("Test")
            {
                // The test queues packets right after construction with no connect step, so the
                // flag is set here.
                Initialized = true;
            }

            protected override bool ShouldCheckQueue => true;

            /// <summary>
            /// Each write returns the byte count on success, or -1 as the failure that gets
            /// retried.
            /// </summary>
            protected override async Task<int> DoBulkWriteAsync(byte[] buffer)
            {
                // Yielding makes every write finish asynchronously.
                await Task.Yield();
                // Packet 1 is recognised by its only byte, and every one of its writes fails.
                if (buffer[0] == 1)
                    return -1;
                // TrySetResult does nothing if packet 2 is written again.
                SecondSent.TrySetResult(true);
                return buffer.Length;
            }

            protected override Task<bool> DoWriteAsync(byte[] bytes) => Task.FromResult(true);
            protected override Task<int> DoBulkReadAsync(byte[] buffer) => Task.FromResult(0);
            protected override Task DoReadAsync(byte[] replyData) => Task.CompletedTask;
            public override Task<bool> Disconnect() => Task.FromResult(true);
            public override void Dispose() { }
        }
    }
}
