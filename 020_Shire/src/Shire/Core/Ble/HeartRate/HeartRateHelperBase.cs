/*
 * Base class for heart-rate helpers. It publishes connection state and strap pulse readings as Rx
 * streams and keeps a running maximum heart rate. Subclasses do the scanning and forced
 * disconnects, set bleConnected, and write readings through LastPulse. That setter forwards each
 * reading to the console when allowed, emits it, and raises the maximum. Dispose forces a
 * disconnect before setting isDisposed.
 */
using System;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using fenreVio.Logger;
using Shire.Core.FitPro.Console;
using Pelrenia.Core.HeartRate;

namespace Shire.Core.Ble.HeartRate
{
	public abstract class HeartRateHelperBase : IHeartRateHelper, IDisposable
	{
		protected const string Tag = "HeartRateHelper";

		protected readonly FenreVioProConsole? console;

		protected static readonly TimeSpan DefaultHeartRateScanTimeout = TimeSpan.FromSeconds(15.0);

		protected static readonly TimeSpan DelayBetweenScans = TimeSpan.FromSeconds(45.0);

		public IObservable<bool> WhenConnectionChanged => _whenConnectionChanged;

		public virtual bool IsConnected => _whenConnectionChanged.Value;

		public IObservable<int> WhenStrapHeartRateUpdated => _whenStrapHeartRateUpdated;

		public IObservable<int> MaxHeartRateChanged => _maxHeartRateChanged;

		/// <summary>
		/// The BehaviorSubject replays its current value, so a late subscriber gets true at once if
		/// a connection already exists.
		/// </summary>
		public IObservable<bool> WhenHeartRateConnectionInitialized => _whenConnectionChanged.Where(x => x);

		/// <summary>
		/// Skip(1) drops the replayed current value. The initial false is therefore not reported as
		/// a loss; only later changes to false are.
		/// </summary>
		public IObservable<bool> WhenHeartRateConnectionLost => _whenConnectionChanged.Skip(1).Where(x => !x);

		public virtual HeartRateConnection HeartRateConnection { get; protected set; }

		public int MaxHeartRate { get; private set; }

		protected readonly BehaviorSubject<bool> _whenConnectionChanged = new BehaviorSubject<bool>(false);

		protected readonly Subject<int> _whenStrapHeartRateUpdated = new Subject<int>();

		private readonly Subject<int> _maxHeartRateChanged = new Subject<int>();

		protected bool isDisposed;

		protected bool bleConnected;

		private int _lastPulse;

		protected int LastPulse
		{
			get
			{
				return _lastPulse;
			}
			set
			{
				// The console hears readings only while BLE is connected. A drop from a nonzero
				// value to zero is always forwarded. For example, with _lastPulse 72, bleConnected
				// false and value 0, SetStrapPulse(0) is still called.
				if (bleConnected || (value == 0 && _lastPulse != 0))
				{
					console?.SetStrapPulse(value);
				}
				_whenStrapHeartRateUpdated.OnNext(value);
				_lastPulse = value;
				// MaxHeartRate only grows, and nothing in this class resets it. A reading of 150
				// after a maximum of 140 emits 150; a later 120 emits nothing.
				if (_lastPulse > MaxHeartRate)
				{
					MaxHeartRate = _lastPulse;
					_maxHeartRateChanged.OnNext(MaxHeartRate);
				}
			}
		}

		protected HeartRateHelperBase(FenreVioProConsole? console)
		{
			this.console = console;
		}

		public abstract Task ScanForHeartRateDevices(TimeSpan scanTimeout = default(TimeSpan));

		/// <summary>
		/// Converts whole seconds into a TimeSpan and hands off to the subclass's scan.
		/// </summary>
		public Task ScanForHeartRateDevices(int scanTimeoutSeconds = 180) => ScanForHeartRateDevices(TimeSpan.FromSeconds(scanTimeoutSeconds));

		public abstract void ForceHeartRateDisconnect();

		protected void SafelySendZeroPulse()
		{
			// The guard prevents repeated calls from emitting duplicate zero readings.
			if (LastPulse != 0)
			{
				Log.Trace("HeartRateHelper", "setting heart rate to 0");
				LastPulse = 0;
			}
		}

		public virtual void Dispose()
		{
			ForceHeartRateDisconnect();
			isDisposed = true;
		}
	}
}
