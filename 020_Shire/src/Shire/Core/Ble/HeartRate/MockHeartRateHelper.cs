/*
 * Fake heart-rate source for testing without a sensor. Once scanning starts, it publishes a pulse
 * every second that swings along a sine wave around HeartRateBase, and it reports connection
 * changes through the base class's stream.
 */
using System;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Shire.Core.FitPro.Console;

namespace Shire.Core.Ble.HeartRate
{
    public class MockHeartRateHelper : HeartRateHelperBase
    {
        private const int HeartRateSinRange = 5;
        private const double RadianStep = 0.1;

        public int HeartRateBase
        {
            get => heartRateBase;
            set
            {
                // Setting any base value, including zero, marks BLE as connected.
                heartRateBase = value;
                bleConnected = true;
            }
        }

        public bool IsRunning => mockPulseSub != null;

        private int heartRateBase;
        private double currentRadians;
        private IDisposable mockPulseSub;

        public MockHeartRateHelper(FenreVioProConsole console) : base(console)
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

        public override Task ScanForHeartRateDevices(TimeSpan scanTimeout = default)
        {
            // A running mock is torn down first, which sends a zero pulse and a disconnected
            // notice before the new connected one.
            if (mockPulseSub != null)
            {
                ForceHeartRateDisconnect();
            }

            // Restarts the wave at zero, so each scan begins at exactly HeartRateBase.
            currentRadians = 0d;

            mockPulseSub = Observable.Interval(TimeSpan.FromSeconds(1))
                .Subscribe(_ =>
                {
                    // A zero or negative base leaves LastPulse unchanged even though the timer
                    // keeps running.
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

            // Completes at once; no real scan takes place.
            return Task.FromResult(0);
        }

        private int GetCurrentPulse()
        {
            // The sine times 5 is truncated toward zero, so the offset stays within -5..5. For
            // example, at 1.6 radians sin is about 0.9996, giving 4.998 and then 4, so a base of
            // 70 yields 74.
            var offset = (int)(Math.Sin(currentRadians) * HeartRateSinRange);

            currentRadians += RadianStep;

            return HeartRateBase + offset;
        }
    }
}
