/*
 * Checks whether the Bluetooth radio is enabled and asks for it to be turned on, publishing each
 * enabled-state change as a bool; disposable.
 */
using System;

namespace Shire.Core.Services
{
    public interface IBleRadioStatusService : IDisposable
    {
        bool IsBluetoothRadioEnabled();

        /// <summary>
        /// onCancel is optional and defaults to null.
        /// </summary>
        void RequestEnableBluetooth(bool notifyIfCannotEnable, Action onCancel = null);

        IObservable<bool> WhenBluetoothRadioEnabledChanged { get; }
    }
}
