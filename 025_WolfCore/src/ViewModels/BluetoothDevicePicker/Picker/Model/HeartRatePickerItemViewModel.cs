/*
 * Wraps one BLE heart-rate device as a picker row. It mirrors the device's state into State and
 * picks the row icon from State and Enabled. The constructor subscribes to the device's state
 * stream: a disconnect or exit tears the device down, and any other state is copied across. State
 * handling, CreateConnection and ForceDisconnect all wait on one semaphore, so they run one at a
 * time. A connection attempt first resets the device, then waits a bounded time for
 * initialization, and retries once before reporting failure as null.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using fenreVio.Logger;
using Pelrenia.Core.Ble.Connection;
using Pelrenia.Core.Connection;
using Pelrenia.Core.HeartRate;
using Pelrenia.Core.Util;
using Wolf.Core.ViewModels.BluetoothDevicePicker;
using MvvmCross.FieldBinding;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;

namespace Wolf.Core.ViewModels.BluetoothDevicePicker.Picker.Model
{
    public class HeartRatePickerItemViewModel : BasePickerItemViewModel, IHeartRatePickerItemViewModel
    {
        public IBleDevice Device { get; private set; }
        public override Guid Id => Device.Id;
        public override int Rssi => Device.Rssi;
        public override string Name => Device.Name;
        /// <summary>
        /// Exiting counts as disconnected too, matching the check in HandleDeviceStateChangedAsync.
        /// Dispose uses this to decide whether to dispose Device.
        /// </summary>
        public override bool IsDisconnected => Device.State == DeviceState.Disconnected || Device.State == DeviceState.Exiting;

        /// <summary>
        /// How long each connection attempt waits for initialization. It is virtual, so subclasses
        /// can change it.
        /// </summary>
        protected virtual TimeSpan ConnectionTimeout => HeartRateHelper.DefaultConnectionInitTimeout;

        private IDisposable whenDeviceChangedSub;
        /// <summary>
        /// Single-slot semaphore shared by state handling, connection creation and forced
        /// disconnects. It is not reentrant, so code that already holds it must not wait on it
        /// again.
        /// </summary>
        private readonly SemaphoreSlim deviceStateLock = new SemaphoreSlim(1, 1);

        public HeartRatePickerItemViewModel(IBleDevice device)
        {
            Device = device;
            State.Value = Device.State;
            UpdateIcon();
            // Each change schedules HandleDeviceStateChangedAsync, which waits on deviceStateLock.
            // A change that arrives during a connection attempt is therefore handled after the
            // attempt finishes.
            whenDeviceChangedSub = Device.WhenStateChanged.SubscribeAsync(_ => HandleDeviceStateChangedAsync());
        }

        protected override void OnStateChanged(object obj, EventArgs args)
        {
            UpdateIcon();
        }

        private void UpdateIcon()
        {
            InvokeOnMainThread(() =>
            {
                // Disabled takes priority, so a disabled row shows the disabled icon even while
                // connected.
                if (!Enabled.Value)
                {
                    Icon.Value = PickerIconType.HeartRateDisabled;
                }
                else if (State.Value == DeviceState.Connected || State.Value == DeviceState.Connecting)
                {
                    Icon.Value = PickerIconType.HeartRateConnected;
                }
                else
                {
                    Icon.Value = PickerIconType.HeartRateOthers;
                }
            });
        }

        // ========================= State management =========================

        private async Task HandleDeviceStateChangedAsync()
        {
            await deviceStateLock.WaitAsync();
            try
            {
                // A drop or exit is not just copied into State. It resets the item through
                // HandleDisconnect, which also swaps Device for a fresh clone.
                if (Device.State == DeviceState.Disconnected || Device.State == DeviceState.Exiting)
                {
                    HandleDisconnect();
                }
                else
                {
                    State.Value = Device.State;
                }
            }
            finally
            {
                deviceStateLock.Release();
            }
        }

        // ========================= Connection Management =========================

        public Task<IHeartRateConnection> CreateConnection()
        {
            return CreateConnectionLocked();
        }

        private async Task<IHeartRateConnection> CreateConnectionLocked()
        {
            await deviceStateLock.WaitAsync();
            try
            {
                // One retry allows at most two attempts. If the first fails, the recursive call
                // runs with 0, and a second failure sets Disconnected and returns null. The
                // recursion happens under the lock already held here and does not acquire it
                // again.
                return await CreateConnectionAsyncInternal(1);
            }
            finally
            {
                deviceStateLock.Release();
            }
        }

        private async Task<IHeartRateConnection> CreateConnectionAsyncInternal(int retries = 0)
        {
            // Every attempt starts from a freshly cloned, disconnected device with no state
            // subscription.
            HandleDisconnect();
            State.Value = DeviceState.Connecting;
            var connection = new HeartRateConnection(Device, MvvmCross.Platform.Mvx.Resolve<Pelrenia.Core.Ble.Service.IBleRadioStatusService>());

            var isReady = connection.Initialized;
            if (!isReady)
            {
                try
                {
                    // Readiness is the first value WhenInitialized emits, so an emitted false also
                    // counts as failure. A timeout is only logged and leaves isReady false. Other
                    // exceptions propagate, and the caller's finally releases the lock.
                    isReady = await connection.WhenInitialized.Timeout(ConnectionTimeout).Take(1).ToTask();
                }
                catch (TimeoutException e)
                {
                    Log.Trace(nameof(HeartRatePickerItemViewModel), $"Initializing heart rate connection timed out", e);
                }
            }

            if (!isReady)
            {
                // The failed connection is disposed before any retry creates a new one.
                connection.Dispose();
                if (retries > 0)
                {
                    return await CreateConnectionAsyncInternal(--retries);
                }
                State.Value = DeviceState.Disconnected;
                return null;
            }

            State.Value = DeviceState.Connected;

            whenDeviceChangedSub?.Dispose();
            // HandleDisconnect dropped the old subscription and replaced Device, so this
            // subscribes to the state changes of the new device instance.
            whenDeviceChangedSub = Device.WhenStateChanged.SubscribeAsyncWithErrorLogging(_ => HandleDeviceStateChangedAsync());

            Log.Trace(nameof(HeartRatePickerItemViewModel), $"Successfully created HRM connection (device id: {Device.Id})");
            return connection;
        }

        public Task ForceDisconnect()
        {
            return ForceDisconnectLocked();
        }

        private async Task ForceDisconnectLocked()
        {
            await deviceStateLock.WaitAsync();
            try
            {
                HandleDisconnect();
            }
            finally
            {
                deviceStateLock.Release();
            }
        }

        private void HandleDisconnect()
        {
            // The subscription is disposed before Disconnect, so any state change Disconnect
            // raises is not routed back into HandleDeviceStateChangedAsync. That handler would
            // otherwise wait on the lock the caller already holds.
            whenDeviceChangedSub?.Dispose();
            Device.Disconnect();
            Device.Dispose();
            // The disposed device is replaced by its clone, so Id, Name and Rssi stay readable and
            // later connection attempts have a device to use.
            Device = (IBleDevice)Device.Clone();
            State.Value = DeviceState.Disconnected;
        }

        public override void Dispose()
        {
            base.Dispose();
            whenDeviceChangedSub?.Dispose();
            // Device is disposed only when it is disconnected or exiting. A connected device is
            // left as is.
            if (IsDisconnected)
            {
                Device?.Dispose();
            }
        }

        public override object Clone()
        {
            // The copy wraps the same Device instance and holds its own subscription to it. The
            // copied State overrides the value the constructor read from the device.
            var result = new HeartRatePickerItemViewModel(Device);
            result.State.Value = State.Value;
            return result;
        }
    }
}
