/*
 * Describes a byte link to a console and a base that holds its state. Outgoing bytes go through
 * SendBytes; incoming bytes are published on WhenValueUpdated, and readiness on WhenInitialized
 * each time a subclass sets Initialized. BaseConnection keeps its subjects protected so a derived
 * connection can push received data into them. Both are plain subjects, so a subscriber sees only
 * what is published after it subscribes.
 */
using System;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using fenreVio.Logger;

namespace Pelrenia.Core.Connection
{
    /// <summary>
    /// A byte link to a console: sends bytes, publishes what comes back.
    /// </summary>
    public interface IDeviceConnection : IDisposable
    {
        bool Initialized { get; }
        IObservable<bool> WhenInitialized { get; }
        IObservable<byte[]> WhenValueUpdated { get; }
        Task SendBytes(byte[] bytes);
        Task SendBytesWithReadDelay(byte[] bytes, TimeSpan delay);
        Task<bool> Disconnect();
    }

    /// <summary>
    /// Holds connection state and exposes it as observables.
    /// </summary>
    public class BaseConnection
    {
        public IObservable<byte[]> WhenValueUpdated => whenValueUpdated;
        public IObservable<bool> WhenInitialized => whenInitialized;

        public bool Initialized
        {
            get => _initialized;
            // Each set publishes, even when the value is unchanged, so subscribers can see the
            // same state twice in a row.
            protected set
            {
                _initialized = value;
                Log.Trace("Connection", $"Connection initialized: {value}");
                whenInitialized.OnNext(_initialized);
            }
        }

        private bool _initialized;
        protected readonly Subject<byte[]> whenValueUpdated = new Subject<byte[]>();
        protected readonly Subject<bool> whenInitialized = new Subject<bool>();
    }

    public enum ConnectionType
    {
        Ble = 0,
        Usb = 1,
        Tcp = 2,
        Mock = 3
    }

    /// <summary>
    /// The simulated machines and content types a console without hardware can stand for.
    /// </summary>
    public enum MockType
    {
        Treadmill = 0,
        /// <summary>
        /// Only Treadmill has an explicit number; each later member is one more than the one before
        /// it (Yoga is 16, Bike1 is 34), so inserting a member shifts the values of all those after
        /// it.
        /// </summary>
        Bike,
        Elliptical,
        VerticalElliptical,
        FreeStrider,
        SpinBike,
        InclineBike,
        Rower,
        Hybrid,
        HeadlessBike,
        Core,
        Mind,
        Nutrition,
        Sleep,
        Strength,
        Stretch,
        Yoga,
        BowflexC6,
        Max,
        MaxB,
        MaxC,
        C7,
        Max_AFTC,
        MaxB_AFTC,
        MaxC_AFTC,
        Max_Orange,
        TreadmillFreeRun,
        EllipticalFreeRun,
        BikeFreeRun,
        RowerFreeRun,
        Recovery,
        NonConnectedTreadmill,
        NonConnectedBike,
        SPINNING_BIKE,
        Bike1
    }
}
