/*
 * Watches Bluetooth adapter state-change broadcasts and republishes only the final On and Off
 * states as a stream of booleans. It also offers calls to check the radio and to ask for it to be
 * enabled. An enable request on a radio that is off just turns it on. On a radio that is already
 * on, the request cycles it instead: it disables the adapter, waits for the Off event, pauses,
 * then enables it again. The isCyclingRadio flag ignores further requests until that cycle ends.
 * Listening starts in the constructor and stops in Dispose.
 */
using System;
using System.Linq;
using System.Reactive.Subjects;
using System.Reactive.Linq;
using Android.App;
using Android.Bluetooth;
using Android.Content;
using Android.OS;
using fenreVio.Logger;
using Shire.Android.Util;
using Shire.Core;
using Shire.Core.Services;
using Pelrenia.Core.Ble.Service;

namespace Shire.Android.Services
{
    public class BleRadioStatusService : IBleRadioStatusService, IDisposable
    {
        private readonly Subject<bool> _whenBluetoothRadioEnabledChanged = new Subject<bool>();
        public IObservable<bool> WhenBluetoothRadioEnabledChanged => _whenBluetoothRadioEnabledChanged;

        private readonly RxBroadcastReceiverWrapper broadcastReceiver;
        private readonly IDisposable broadcastSub;

        private IDisposable cycleRadioSub;

        /// <summary>
        /// While true, RequestEnableBluetooth does nothing. CycleBluetoothRadio sets it, and only
        /// CycleRadioReenable clears it, on success, timeout or error alike.
        /// </summary>
        protected bool isCyclingRadio;

        public BleRadioStatusService()
        {
            // The filter admits only adapter state-change intents. The subscription is made before
            // StartListening so that no broadcast arrives without a handler.
            this.broadcastReceiver = new RxBroadcastReceiverWrapper(new IntentFilter(BluetoothAdapter.ActionStateChanged));
            this.broadcastSub = this.broadcastReceiver.WhenBroadcastReceived.Subscribe(this.OnReceive);
            this.broadcastReceiver.StartListening(Application.Context);
        }

        public bool IsBluetoothRadioEnabled()
        {
            var adapter = BluetoothAdapter.DefaultAdapter;
            if (adapter == null)
            {
                Log.Error("Ble", "Default Bluetooth Adapter was null");
                return false;
            }

            var enabled = adapter.IsEnabled;
            Log.Trace("Ble", $"{nameof(IsBluetoothRadioEnabled)} (): returning {enabled}");
            return enabled;
        }

        public virtual void RequestEnableBluetooth(bool notifyIfCannotEnable, string currentScreen = null, Action onCancel = null)
        {
            // For example, a currentScreen of "Home" logs "RequestEnableBluetooth called in Home",
            // and null logs just "RequestEnableBluetooth called".
            var message = $"{nameof(RequestEnableBluetooth)} called{(currentScreen == null ? string.Empty : " in " + currentScreen)}";
            Log.Trace("Ble", message);

            if (this.isCyclingRadio)
            {
                return;
            }

            // A radio that is off is simply turned on, while one that is already on falls through
            // to a full off-and-on cycle.
            if (!this.IsBluetoothRadioEnabled())
            {
                this.EnableBleRadio();
                return;
            }

            this.CycleBluetoothRadio();
        }

        public bool CheckAndRequestBluetooth(bool notifyIfCannotEnable, string currentScreen = null, Action onCancel = null)
        {
            // True only when the radio is already on. False means an enable request was started,
            // not that the radio will stay off.
            if (this.IsBluetoothRadioEnabled())
            {
                return true;
            }

            this.RequestEnableBluetooth(notifyIfCannotEnable, currentScreen, onCancel);
            return false;
        }

        public void CycleBluetoothRadio()
        {
            Log.Trace("Ble", "Cycling BLE radio");
            var adapter = BluetoothAdapter.DefaultAdapter;
            if (adapter == null)
            {
                Log.Error("Ble", "Could not cycle BLE radio, adapter was null");
                return;
            }

            isCyclingRadio = true;
            // This must be subscribed before Disable, or the Off event could be missed. It takes
            // the first Off, waits 300 ms, then re-enables. If nothing arrives within 10 seconds,
            // Timeout raises an error, and that path re-enables too.
            cycleRadioSub = WhenBluetoothRadioEnabledChanged
                .Where(isOn => !isOn)
                .Take(1)
                .Delay(TimeSpan.FromMilliseconds(300))
                .Timeout(TimeSpan.FromSeconds(10))
                .Subscribe(CycleRadioReenable, CycleRadioError);
            adapter.Disable();
        }

        protected void EnableBleRadio()
        {
            var adapter = BluetoothAdapter.DefaultAdapter;
            if (adapter == null)
            {
                Log.Error("Ble", "Default Bluetooth Adapter was null");
                return;
            }

            if (adapter.IsEnabled)
            {
                Log.Trace("Ble", $"Not enabling Bluetooth because it is already enabled");
                return;
            }

            Log.Trace("Ble", "Enabling Bluetooth");
            adapter.Enable();
        }

        private void CycleRadioReenable(bool b)
        {
            // The flag is cleared before enabling so that later requests are accepted again.
            this.cycleRadioSub?.Dispose();
            this.cycleRadioSub = null;
            this.isCyclingRadio = false;
            this.EnableBleRadio();
        }

        private void CycleRadioError(Exception ex)
        {
            Log.Error("Ble", "Exception cycling BLE radio", ex);
            // The error path recovers the same way as success, so the flag is never left set.
            this.CycleRadioReenable(true);
        }

        public void Dispose()
        {
            this._whenBluetoothRadioEnabledChanged.Dispose();
            this.broadcastSub?.Dispose();
            this.cycleRadioSub?.Dispose();
            this.broadcastReceiver?.StopListening(Application.Context);
        }

        private void OnReceive(Intent intent)
        {
            if (intent.Action == BluetoothAdapter.ActionStateChanged)
            {
                // A missing extra yields int.MinValue, which matches neither On nor Off. It is
                // dropped along with the intermediate turning-on and turning-off states.
                var state = (State)intent.GetIntExtra(BluetoothAdapter.ExtraState, int.MinValue);
                if (state == State.On || state == State.Off)
                {
                    var isOn = state == State.On;
                    this._whenBluetoothRadioEnabledChanged.OnNext(isOn);
                }
            }
        }
    }
}
