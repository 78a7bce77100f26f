/*
 * Base view model for one entry in a device picker. Subclasses supply the id, signal strength,
 * name and disconnected check. The base holds the observable icon, state and enabled values. The
 * constructor enables the item and sends any State or Enabled change to the abstract
 * OnStateChanged hook. Dispose detaches those handlers once.
 */
using System;
using MvvmCross.Core.ViewModels;
using MvvmCross.FieldBinding;
using Pelrenia.Core.Ble.Connection;

namespace Wolf.Core.ViewModels.BluetoothDevicePicker.Picker.Model
{
    public abstract class BasePickerItemViewModel : MvxViewModel, IDisposable, ICloneable
    {
        private bool isDisposed;

        public abstract Guid Id { get; }

        public abstract int Rssi { get; }

        public abstract string Name { get; }

        public readonly INC<PickerIconType> Icon = new NC<PickerIconType>();

        public readonly INC<DeviceState> State = new NC<DeviceState>(DeviceState.Disconnected);

        public readonly INC<bool> Enabled = new NC<bool>();

        public abstract bool IsDisconnected { get; }

        protected BasePickerItemViewModel()
        {
            // This runs before the handlers are attached, so enabling the item does not call
            // OnStateChanged on a subclass that is only partly built.
            Enabled.Value = true;

            State.Changed += OnStateChanged;
            Enabled.Changed += OnStateChanged;
        }

        protected abstract void OnStateChanged(object obj, EventArgs args);

        public virtual void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // A repeated call returns here, so the handlers are removed only once.
            if (isDisposed) return;
            if (disposing)
            {
                State.Changed -= OnStateChanged;
                Enabled.Changed -= OnStateChanged;
            }
            isDisposed = true;
        }

        public abstract object Clone();
    }
}
