/*
 * Turns the byte read and write calls of RetryingConnection into BLE traffic on a FitPro device.
 * The constructor watches the device's state and, on each change to Connected, runs Connected,
 * which finds the FitPro service, takes its first writable and first updating characteristic and
 * subscribes to notifications; any other state clears Initialized. Each write arms a fresh pending
 * reply, the next notification completes it, and the following read waits up to one second for it,
 * so a read only returns data after a write. Dispose drops both subscriptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using fenreVio.Logger;
using Pelrenia.Core.Ble.Connection;
using Pelrenia.Core.Ble.KnownTypes;
using Pelrenia.Core.Ble.Service;
using Pelrenia.Core.Connection;
using Shire.Core.FitPro.Connection;

namespace Shire.Core.Ble.FitPro
{
    /// <summary>
    /// Byte link to a FitPro device over BLE: packets go to the FitPro service's writable
    /// characteristic and each reply is the next notification of its updating one. Subclasses
    /// finish their own setup in Connected and set Initialized.
    /// </summary>
    public abstract class FitProConnection : RetryingConnection, FenreVioProConnection
    {
        private const string LogTag = "Connection";
        /// <summary>
        /// How long a read waits for the notification answering the last write before it reports
        /// -1.
        /// </summary>
        private static readonly TimeSpan ReplyTimeout = TimeSpan.FromSeconds(1);

        private readonly IBleRadioStatusService bluetoothStatusService;
        private readonly IDisposable stateSub;
        private IDisposable notifySub;
        private ICharacteristic writeCharacteristic;
        private ICharacteristic notifyCharacteristic;
        private TaskCompletionSource<byte[]> pendingReply;

        protected IDevice Device { get; }

        protected FitProConnection(IDevice device, IBleRadioStatusService bluetoothStatusService) : base("Ble")
        {
            this.Device = device;
            this.bluetoothStatusService = bluetoothStatusService;
            // With no device no subscription is made, and ShouldCheckQueue stays false, so nothing
            // is ever written.
            if (device == null)
            {
                return;
            }

            stateSub = device.WhenStateChanged.Subscribe(OnStateChanged);
            // Covers a device that was already connected when this connection was made.
            if (device.State == DeviceState.Connected)
            {
                OnStateChanged(DeviceState.Connected);
            }
        }

        /// <summary>
        /// Nothing awaits this async void handler, so any exception thrown by Connected is caught
        /// here and turned into ConnectionFailed.
        /// </summary>
        private async void OnStateChanged(DeviceState state)
        {
            if (state != DeviceState.Connected)
            {
                Initialized = false;
                return;
            }

            try
            {
                await Connected();
            }
            catch (Exception e)
            {
                ConnectionFailed(e.Message);
            }
        }

        /// <summary>
        /// Finds the FitPro characteristics and starts their updates.
        /// </summary>
        protected virtual async Task Connected()
        {
            var services = await Device.GetServices();
            var fitPro = await TryGetServiceCharacteristics(services, KnownServices.FitPro.Id);
            if (fitPro == null)
            {
                ConnectionFailed("Could not get FitPro service characteristics");
                return;
            }

            writeCharacteristic = fitPro.FirstOrDefault(x => x.CanWrite);
            notifyCharacteristic = fitPro.FirstOrDefault(x => x.CanUpdate);
            if (writeCharacteristic == null || notifyCharacteristic == null)
            {
                ConnectionFailed("No FitPro write or notify characteristic found");
                return;
            }

            // Each reconnect runs Connected again, so the old subscription is dropped first to
            // keep a single OnReply handler.
            notifySub?.Dispose();
            notifySub = notifyCharacteristic.WhenDataChanged.Subscribe(OnReply);
            await notifyCharacteristic.StartUpdates();
        }

        /// <summary>
        /// The characteristics of the service with the given id, or null when the device lacks it.
        /// </summary>
        protected async Task<List<ICharacteristic>> TryGetServiceCharacteristics(List<IService> services, Guid serviceId)
        {
            var service = services?.FirstOrDefault(x => x != null && x.Id.Equals(serviceId));
            if (service == null)
            {
                return null;
            }

            return await service.GetCharacteristics();
        }

        protected void ConnectionFailed(string error)
        {
            Log.Error(LogTag, $"FitPro connection failed: {error}");
            Initialized = false;
        }

        private void OnReply(byte[] data)
        {
            pendingReply?.TrySetResult(data);
        }

        /// <summary>
        /// The queue is worked only while the device is connected and a write characteristic is
        /// known; the radio must not be reported off, and with no status service the radio counts
        /// as on.
        /// </summary>
        protected override bool ShouldCheckQueue =>
            Device?.State == DeviceState.Connected && writeCharacteristic != null &&
            bluetoothStatusService?.IsBluetoothRadioEnabled() != false;

        /// <summary>
        /// A successful write counts the whole buffer as sent; a failed one gives -1.
        /// </summary>
        protected override async Task<int> DoBulkWriteAsync(byte[] buffer) =>
            await DoWriteAsync(buffer) ? buffer.Length : -1;

        protected override async Task<bool> DoWriteAsync(byte[] bytes)
        {
            if (writeCharacteristic == null)
            {
                return false;
            }

            // Armed before the write so a fast reply is not missed.
            pendingReply = new TaskCompletionSource<byte[]>();
            return await writeCharacteristic.WriteAsync(bytes);
        }

        protected override async Task<int> DoBulkReadAsync(byte[] buffer)
        {
            var reply = await ReadReply();
            if (reply == null)
            {
                return -1;
            }

            // Copies no more than the buffer holds, e.g. a 20-byte reply into a 16-byte buffer
            // copies 16 bytes and drops the last 4.
            var count = Math.Min(reply.Length, buffer.Length);
            Array.Copy(reply, buffer, count);
            return count;
        }

        protected override async Task DoReadAsync(byte[] replyData) => await DoBulkReadAsync(replyData);

        private async Task<byte[]> ReadReply()
        {
            // Kept in a local so the awaited source is the one armed by the last write; with none
            // armed the read gives null at once.
            var waiting = pendingReply;
            if (waiting == null)
            {
                return null;
            }

            // Whichever finishes first decides: the reply gives its bytes, the one-second delay
            // gives null.
            var finished = await Task.WhenAny(waiting.Task, Task.Delay(ReplyTimeout));
            // Cleared so a second read with no new write in between returns null at once.
            pendingReply = null;
            return finished == waiting.Task ? waiting.Task.Result : null;
        }

        public override async Task<bool> Disconnect()
        {
            Initialized = false;
            // With no device the disconnect counts as done.
            return Device == null || await Device.Disconnect();
        }

        public override void Dispose()
        {
            stateSub?.Dispose();
            notifySub?.Dispose();
        }
    }
}
