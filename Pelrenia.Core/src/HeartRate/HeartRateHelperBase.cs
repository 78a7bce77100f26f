/*
 * Holds the shared state of a heart-rate strap helper: the connection-state subject, the last and
 * maximum pulse, scan timing defaults and the pulse facade that receives strap readings.
 * Subclasses such as HeartRateHelper implement scanning, connecting and disconnecting, set
 * bleConnected and IsScanning, and write LastPulse. The LastPulse setter decides whether a reading
 * reaches the console, sends it to strap listeners and raises MaxHeartRate. Dispose runs the
 * subclass's ForceHeartRateDisconnect before setting isDisposed, which HeartRateHelper checks to
 * stop timer-driven rescans.
 */
using System;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using fenreVio.Logger;
using Pelrenia.Core.Ble.Connection;
using Pelrenia.Core.Console;
using Pelrenia.Core.DataObjects;
using Pelrenia.Core.Facades;

namespace Pelrenia.Core.HeartRate
{
    public enum HeartRateBodyLocation
    {
        Other,
        Chest,
        Wrist,
        Finger,
        Hand,
        Ear,
        Foot
    }

    /// <summary>
    /// A link to a heart-rate strap: the beats it sends.
    /// </summary>
    public interface IHeartRateConnection : IDisposable
    {
        IBleDevice Device { get; }
        IObservable<int> WhenHeartRateChange { get; }
        bool Initialized { get; }
        IObservable<bool> WhenInitialized { get; }
    }

    /// <summary>
    /// Finds heart-rate straps.
    /// </summary>
    public interface IHeartRateScanner
    {
        IObservable<IBleDevice> OnFoundDevice { get; }
        Task BeginScanning(TimeSpan scanTimeout);
        void StopScanning();
    }

    /// <summary>
    /// Keeps a strap connected and passes its pulse to the console's pulse value.
    /// </summary>
    public abstract class HeartRateHelperBase : IDisposable
    {
        protected const string Tag = "HeartRateHelper";

        /// <summary>
        /// Used when a scan is requested with a zero timeout.
        /// </summary>
        protected static readonly TimeSpan DefaultHeartRateScanTimeout = TimeSpan.FromSeconds(15.0);
        protected static readonly TimeSpan DefaultDelayBetweenScans = TimeSpan.FromSeconds(45.0);

        /// <summary>
        /// Starts at false and replays its latest value to each new subscriber, so listeners learn
        /// the current state at once.
        /// </summary>
        protected readonly BehaviorSubject<bool> _whenConnectionChanged = new BehaviorSubject<bool>(false);
        protected readonly Subject<int> _whenStrapHeartRateUpdated = new Subject<int>();
        private readonly Subject<int> _maxHeartRateChanged = new Subject<int>();
        private readonly IPulseFacade pulseFacade;
        protected readonly TimeSpan delayBetweenScans;
        protected bool isDisposed;
        protected bool bleConnected;
        private int _lastPulse;

        protected IFitnessConsole Console { get; }

        public IObservable<bool> WhenConnectionChanged => _whenConnectionChanged;
        public IObservable<bool> WhenHeartRateConnectionInitialized => _whenConnectionChanged.Where(x => x);
        /// <summary>
        /// Skip(1) drops the value replayed on subscription, so a subscriber made while
        /// disconnected sees no lost event until a later false arrives.
        /// </summary>
        public IObservable<bool> WhenHeartRateConnectionLost => _whenConnectionChanged.Skip(1).Where(x => !x);
        public IObservable<int> WhenStrapHeartRateUpdated => _whenStrapHeartRateUpdated;
        public IObservable<int> MaxHeartRateChanged => _maxHeartRateChanged;
        /// <summary>
        /// Only ever rises; nothing here resets it.
        /// </summary>
        public int MaxHeartRate { get; private set; }
        public bool IsScanning { get; protected set; }
        public bool ReconnectOnLostConnection { get; set; }
        public TimeSpan OnDisconnectStartScanDelay { get; set; } = TimeSpan.FromSeconds(5);

        public virtual IHeartRateConnection HeartRateConnection { get; set; }
        public virtual bool IsConnected => bleConnected;
        public virtual IBleDevice CurrentlyConnectedDevice => null;

        /// <summary>
        /// The strap's pulse goes to the console only while a strap is connected, except that a
        /// drop to zero is always passed on, so a disconnect clears the reading.
        /// </summary>
        protected int LastPulse
        {
            get => _lastPulse;
            set
            {
                // Example: with no strap linked and the last pulse at 72, setting 0 still reaches
                // the facade so the console clears; a second 0 is not sent.
                if (bleConnected || (value == 0 && _lastPulse != 0))
                {
                    pulseFacade?.SetPulse(new Pulse(value, value, 1, Pulse.Source.Bluetooth));
                }

                // Strap listeners get every value, whether or not it was passed to the console.
                _whenStrapHeartRateUpdated.OnNext(value);
                _lastPulse = value;
                if (_lastPulse > MaxHeartRate)
                {
                    MaxHeartRate = _lastPulse;
                    _maxHeartRateChanged.OnNext(MaxHeartRate);
                }
            }
        }

        protected HeartRateHelperBase(IFitnessConsole console, IPulseFacade pulseFacade, TimeSpan delayBetweenScans)
        {
            Console = console;
            this.pulseFacade = pulseFacade;
            // A zero delay falls back to 45 seconds.
            this.delayBetweenScans = delayBetweenScans == default(TimeSpan) ? DefaultDelayBetweenScans : delayBetweenScans;
        }

        public abstract void ForceHeartRateDisconnect();
        public abstract Task<bool> RemoveBond();
        public abstract void Manage(IHeartRateConnection connection);
        public abstract Task ScanAndConnectToHeartRateDevice(bool delayScan = false, TimeSpan scanTimeout = default(TimeSpan));
        public abstract void StopScanning();

        protected void SafelySendZeroPulse()
        {
            // Skipping an existing zero keeps the strap stream from repeating zeros; a real drop
            // still passes the LastPulse rule even when bleConnected is already false.
            if (LastPulse != 0)
            {
                Log.Trace(Tag, "setting heart rate to 0");
                LastPulse = 0;
            }
        }

        public virtual void Dispose()
        {
            // The disconnect runs first, while isDisposed is still false.
            ForceHeartRateDisconnect();
            isDisposed = true;
        }
    }
}
