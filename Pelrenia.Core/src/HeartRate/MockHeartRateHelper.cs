/*
 * Simulates a heart rate monitor. Any request to manage a connection or to scan starts a
 * one-second timer which, while HeartRateBase is positive, writes a pulse oscillating around that
 * base into LastPulse. Starting again first tears down the running simulation, and disconnecting
 * stops the timer, sends a zero pulse and publishes false.
 */
using System;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using fenreVio.Logger;
using Pelrenia.Core.Ble.Connection;
using Pelrenia.Core.Console;
using Pelrenia.Core.Facades;

namespace Pelrenia.Core.HeartRate
{
    public class MockHeartRateHelper : HeartRateHelperBase
    {
        private const string LogTag = "MockHeartRateHelper";
        /// <summary>
        /// The sine offset added to the base is at most this many beats either way.
        /// </summary>
        private const int HeartRateSinRange = 5;
        private const double RadianStep = .1;

        private int heartRateBase;
        private double currentRadians = 0;

        private IDisposable mockPulseSub;

        /// <summary>
        /// Setting any value, even zero or a negative one, marks BLE as connected without
        /// publishing a connection change.
        /// </summary>
        public int HeartRateBase
        {
            get { return heartRateBase; }
            set
            {
                heartRateBase = value;
                bleConnected = true;
            }
        }

        public bool IsRunning => mockPulseSub != null;

        public MockHeartRateHelper(IFitnessConsole console, IPulseFacade pulseFacade) : base(console, pulseFacade, TimeSpan.Zero)
        {
        }

        public override void ForceHeartRateDisconnect()
        {
            bleConnected = false;
            mockPulseSub?.Dispose();
            mockPulseSub = null;
            SafelySendZeroPulse();
            _whenConnectionChanged.OnNext(false);
        }

        public override Task<bool> RemoveBond()
        {
            // This has no effect in this mock implementation
            return Task.FromResult(true);
        }

        public override void Manage(IHeartRateConnection connection)
        {
            Log.Trace(LogTag, "Attempting to have MockHeartRateHelper manage a HRM connection. Creating a mock pulse instead");
            CreateMockPulse();
        }

        public override Task ScanAndConnectToHeartRateDevice(bool delayScan = false, TimeSpan scanTimeout = default(TimeSpan))
        {
            CreateMockPulse();
            return Task.FromResult(0);
        }

        public override void StopScanning()
        {
            // No-op in this mock implementation
        }

        /// <summary>
        /// Connection true is published even when the base is not positive, while bleConnected is
        /// set only for a positive base.
        /// </summary>
        private void CreateMockPulse()
        {
            if (mockPulseSub != null)
            {
                ForceHeartRateDisconnect();
            }

            currentRadians = 0;

            mockPulseSub = Observable.Interval(TimeSpan.FromSeconds(1))
                               .Subscribe(_ =>
                               {
                                   if (HeartRateBase > 0)
                                   {
                                       LastPulse = GetCurrentPulse();
                                   }
                               });

            if (heartRateBase > 0)
            {
                bleConnected = true;
            }

            _whenConnectionChanged.OnNext(true);
        }

        /// <summary>
        /// Each call advances 0.1 radians, so the offset repeats about every 63 ticks. With a base
        /// of 70 the pulses run 70, 70, 70, 71, because the cast truncates sin(0.1)·5 ≈ 0.5 and
        /// sin(0.2)·5 ≈ 0.99 to 0.
        /// </summary>
        private int GetCurrentPulse()
        {
            var sinResult = (int)(Math.Sin(currentRadians) * HeartRateSinRange);

            currentRadians += RadianStep;

            return HeartRateBase + sinResult;
        }
    }
}
