/*
 * Base for BLE devices: it derives a stable Guid Id from the platform identifier, publishes each
 * state change, and queues writes so that one native write runs at a time. Disconnect sets
 * RequestedDisconnect, creates a completion source and calls DisconnectWasCalled; WasDisconnected
 * later completes that source with true, or the default 10-second timer completes it with false.
 * Subclasses supply the native connect, discovery and write operations, and must call
 * WriteBytesCompleted after each queued write.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using fenreVio.Logger;
using fenreVio.Mathematics;
using Org.BouncyCastle.Crypto.Macs;
using Org.BouncyCastle.Crypto.Digests;
using System.Threading.Tasks;
using System.Text;
using Pelrenia.Core.Ble.KnownTypes;
using Pelrenia.Core.Ble.Scan;
using Pelrenia.Core.Ble.Utils;

namespace Pelrenia.Core.Ble.Connection
{
	public abstract class DeviceBase : IBleDevice
	{
		public abstract void Connected ();
		protected abstract Task<List<IService>> GetServicesNative ();
		protected abstract void WriteNative (PendingWrite item);
		protected abstract Task<bool> WriteNativeAsync (ICharacteristic characteristic, byte[] bytes, bool withResponse = true);
		public abstract object Clone();
		// Shire.Core.LogTags is out of reach here (020 builds on 021): the one tag this class logs under
		static class LogTags { public const string Ble = "Ble"; }

		protected const int MinimumConnectTimeoutSeconds = 30;

		readonly Subject<DeviceState> _whenStateChanged = new Subject<DeviceState>();
		protected readonly Subject<Unit> _whenDataChanged = new Subject<Unit>();

		/// <summary>
		/// Writes from Write wait here in order; IsWriting marks that one has been handed to
		/// WriteNative and not yet reported done through WriteBytesCompleted.
		/// </summary>
		readonly Queue<PendingWrite> PendingWrites = new Queue<PendingWrite>();
		private bool IsWriting;

		public Guid Id { get; }
		public int Rssi { get; set; }
		public HashSet<KnownService> SupportedServices { get; }
		public string Name { get { return PlatformDevice.Name; } }

		protected string _pairKey;
		/// <summary>
		/// Used to distinguish between devices with the same name but different hardware
		/// E.g. used for a pair of equipment for a left-hand side and the right-hand side
		/// </summary>
		public string PairKey
		{
			get
			{
				// Computed lazily from manufacturer data on first read; a null or whitespace
				// result is not kept, so it is computed again on each later read.
				if (string.IsNullOrWhiteSpace(_pairKey))
				{
					_pairKey = ManufacturerDataParser.GetManufacturerDataPairKey(this);
				}

				return _pairKey;
			}
		}

		/// <summary>
		/// Maps RSSI to 0–100 by adding 140 and clamping: -60 gives 80, -30 gives 110, clamped to
		/// 100, and -150 gives -10, clamped to 0.
		/// </summary>
		public int StrengthPercentage { get { return MathUtils.Clamp(140 + Rssi, 0, 100); } }

		DeviceState _state;
		public DeviceState State
		{
			get { return _state; }
			protected set
			{
				if (_state != value)
				{
					_state = value;
					_whenStateChanged.OnNext(_state);
				}
			}
		}
		public virtual bool IsMock { get { return false; } }

		public IObservable<DeviceState> WhenStateChanged { get { return _whenStateChanged; } }
		public IObservable<Unit> WhenDataChanged { get { return _whenDataChanged; } }

		public IPlatformDevice PlatformDevice { get; }
		public List<AdvertisementRecord> AdvertisementRecords { get; }
		public bool RequestedDisconnect { get; private set; }

		protected DeviceBase(IPlatformDevice device, int rssi, List<AdvertisementRecord> advertisementRecords, HashSet<KnownService> supportedServices)
		{
			this.PlatformDevice = device;
			this.Rssi = rssi;
			this.Id = ParseDeviceId(PlatformDevice.CommonIdentifier);

			this.AdvertisementRecords = advertisementRecords;
			this.SupportedServices = supportedServices;
		}
		public static Guid ParseDeviceId(string address)
		{
			// If the PlatformDevice is already provided with a guid id then return it
			Guid stronglyTypedGuid;
			if (Guid.TryParse(address, out stronglyTypedGuid))
			{
				return stronglyTypedGuid;
			}

			// Otherwise, compute a guid from teh device address
			byte[] stringBytes =  new UTF8Encoding().GetBytes(address);

			// The address's UTF-8 bytes go through an HMAC over SHA-1, giving 20 bytes; the first
			// 16 become the Guid, so one address always maps to one Id.
			HMac hmac = new HMac(new Sha1Digest());
			hmac.BlockUpdate(stringBytes, 0, stringBytes.Length);

			var data = new byte[hmac.GetMacSize()];
			hmac.DoFinal(data, 0);

			var guidBytes = new byte[16];
			Array.Copy(data, guidBytes, guidBytes.Length);
			return new Guid(guidBytes);
		}

		public virtual Task<bool> Connect ()
		{
			return Connect (TimeSpan.Zero);
		}
		public virtual Task<bool> Connect(TimeSpan additionalTimeout)
		{ 
			// Clears the flag set by Disconnect, so a later drop is reported as LostConnection
			// rather than Disconnected; the base does no connecting and reports success.
			RequestedDisconnect = false;
			return Task.FromResult(true);
		}

		protected TaskCompletionSource<bool> disconnectedTcs;
		public virtual async Task<bool> Disconnect(bool forced = false)
		{
			Log.Trace(LogTags.Ble, $"Disconnect requested from {Name}, forced={forced}");
			RequestedDisconnect = true;

			// A fresh source for each call. WasDisconnected completes it with true, while the
			// timer in DisconnectWasCalled or Dispose completes it with false; whichever comes
			// first wins, because all of them use TrySetResult.
			disconnectedTcs = new TaskCompletionSource<bool>();

			DisconnectWasCalled();

			var disconnected = false;

			try
			{
				// Wait for either the device to be disconnected or the timer to run
				disconnected = await disconnectedTcs.Task;
			}
			catch (Exception e)
			{
				Log.Error(LogTags.Ble, $"Error disconnecting from {Name}: {e.Message}");
			}
			finally
			{
				// The device is disposed when the disconnect succeeded or was forced; a timed-out,
				// unforced disconnect leaves it in place.
				if (forced || disconnected)
				{
					Dispose();
				}
			}
			return disconnected;
		}

		public void WasDisconnected()
		{
			Log.Trace(LogTags.Ble, $"Device {Name} was disconnected, State={State}, requestedDisconnect={RequestedDisconnect}");
			// Every state takes the default branch: a requested disconnect ends in Disconnected
			// and releases the waiting Disconnect call with true, while an unrequested one ends in
			// LostConnection and completes nothing.
			switch (State)
			{
				default:
					if (RequestedDisconnect)
					{
						State = DeviceState.Disconnected;
						disconnectedTcs?.TrySetResult(true);
					}
					else
					{
						State = DeviceState.LostConnection;
					}
					break;
			}
			Log.Trace(LogTags.Ble, $"Device {Name} disconnected, State={State}");
		}

		/// <summary>
		/// Ran when <see cref="Disconnect(bool)"/> has been ran. This method is overridden by derived classes to perform additional actions upon disconnect.
		/// This method should be used to initiate the disconnection progress asynchronously and call <see cref="WasDisconnected"/> once complete.
		/// </summary>
		protected virtual void DisconnectWasCalled()
		{
			// Captures the current source, so a later Disconnect that replaces the field does not
			// receive this timer's false; after 10 seconds, a wait that has not finished ends with
			// false.
			var tcs = disconnectedTcs;
			Observable.Timer(TimeSpan.FromSeconds(10)).Subscribe(_ =>
			{
				tcs?.TrySetResult(false);
			});
		}

		public void Write (ICharacteristic characteristic, byte[] bytes)
		{
			var item = new PendingWrite (characteristic, bytes);
			// The bytes join the queue, and CheckQueue starts a write only when none is in
			// progress; the rest wait for WriteBytesCompleted.
			PendingWrites.Enqueue (item);
			CheckQueue ();
		}

		public async Task<bool> WriteAsync (ICharacteristic characteristic, byte[] bytes, bool withResponse = true)
		{
			return await WriteNativeAsync (characteristic, bytes, withResponse);
		}

		/// <summary>
		/// Subclasses call this when a write from WriteNative finishes; without it, IsWriting stays
		/// true and the queue stalls.
		/// </summary>
		protected void WriteBytesCompleted ()
		{
			IsWriting = false;
			CheckQueue ();
		}

		void CheckQueue ()
		{
			if (this.IsWriting || this.PendingWrites.Count == 0)
				return;

			IsWriting = true;

			var item = this.PendingWrites.Dequeue ();
			if (item == null) {
				this.PendingWrites.Clear ();
				IsWriting = false;
				return;
			}

			WriteNative(item);
		}

		public async Task<List<IService>> GetServices ()
		{
			return await GetServicesNative ();
		}

		public virtual async Task<bool> DiscoverCharacteristics(System.Threading.CancellationToken token)
		{
			var services = await GetServices();
			// A null service list is treated as empty, so the result is false. Cancellation is
			// checked before each service's characteristics are read, so discovery can stop midway
			// with an exception.
			foreach (var service in services ?? new List<IService>())
			{
				token.ThrowIfCancellationRequested();
				await service.GetCharacteristics();
			}
			return services?.Count > 0;
		}

		public override string ToString()
		{
			return Name;
		}

		public virtual Task<bool> RemoveBond() => Task.FromResult(true);

		public virtual void Dispose()
		{
			// Releases any Disconnect call still waiting, with false, and drops the source so a
			// late WasDisconnected has nothing to complete.
			disconnectedTcs?.TrySetResult(false);
			disconnectedTcs = null;
		}

		protected class PendingWrite
		{
			public ICharacteristic Characteristic { get; }
			public byte[] Bytes { get; }

			public PendingWrite(ICharacteristic characteristic, byte[] bytes)
			{
				Bytes = bytes;
				Characteristic = characteristic;
			}
		}
	}
}
