/*
 * Wraps one headphone as a picker entry. The constructor copies the name, reads the state from the
 * connection helper and sets the icon. It then subscribes to the helper's state-change stream,
 * filtered to this device's Id. From then on, each event runs UpdateState, a State or Enabled
 * change runs OnStateChanged, and that recomputes Icon. Dispose ends the subscription and disposes
 * the device unless it is connected.
 */
using System;
using System.Reactive.Linq;
using Shire.Core.Ble.Headphone;
using Pelrenia.Core.Ble.Connection;
using Pelrenia.Core.Util;

namespace Wolf.Core.ViewModels.BluetoothDevicePicker.Picker.Model
{
    public class HeadphoneBasePickerItemViewModel : BasePickerItemViewModel
    {
        private readonly HeadphoneConnectionHelperBase connectionHelper;
        private IDisposable stateChangedSub;
        private bool isDisposed;

        public IHeadphone Device { get; }

        public override Guid Id => Device.Id;

        public override int Rssi => Device.Rssi;

        public override string Name { get; }

        /// <summary>
        /// A bonded headphone is not counted as disconnected, even when State is Disconnected.
        /// </summary>
        public override bool IsDisconnected => CurrentBondState == BondState.None
                                               && State.Value == DeviceState.Disconnected;

        private BondState CurrentBondState => connectionHelper.GetCurrentBondState(Device);

        public HeadphoneBasePickerItemViewModel(HeadphoneConnectionHelperBase connectionHelper,
            IHeadphone device)
        {
            this.connectionHelper = connectionHelper;

            Device = device;
            Name = device.Name;

            UpdateState();
            // The base handlers already exist, so a State change can reach OnStateChanged. This
            // explicit call sets the icon even if no change event fires.
            UpdateIcon();

            stateChangedSub = connectionHelper.OnStateChanged
                .Where(id => id == Id)
                .SubscribeWithErrorLogging(_ => UpdateState());
        }

        protected override void OnStateChanged(object obj, EventArgs args)
        {
            UpdateIcon();
        }

        private void UpdateIcon()
        {
            // Disabled takes priority over state. Connected and Paired share one icon, and every
            // other state gets the generic one.
            if (!Enabled.Value)
                Icon.Value = PickerIconType.HeadphoneDisabled;
            else if (State.Value == DeviceState.Connected || State.Value == DeviceState.Paired)
                Icon.Value = PickerIconType.HeadphoneConnected;
            else
                Icon.Value = PickerIconType.HeadphoneOthers;
        }

        private void UpdateState()
        {
            State.Value = connectionHelper.GetState(Device).ToDeviceState();
        }

        public override void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected override void Dispose(bool disposing)
        {
            if (isDisposed) return;

            if (disposing)
            {
                stateChangedSub?.Dispose();
                stateChangedSub = null;
            }

            // This runs whether or not disposing is true. A connected device is left undisposed.
            if (State.Value != DeviceState.Connected &&
                Device is IDisposable disposable)
            {
                disposable.Dispose();
            }

            base.Dispose(disposing);
            isDisposed = true;
        }

        public override object Clone() => new HeadphoneBasePickerItemViewModel(connectionHelper, Device);
    }
}
