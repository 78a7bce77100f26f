using System;

namespace Pelrenia.Core.Ble.Service
{
    /// <summary>
    /// Disposable because it exposes a radio-state observable that holds subscriptions.
    /// </summary>
    public interface IBleRadioStatusService : IDisposable
    {
        bool IsBluetoothRadioEnabled();

        /// <summary>
        /// currentScreen (for the log) and onCancel are optional and may be null.
        /// </summary>
        void RequestEnableBluetooth(bool notifyIfCannotEnable, string currentScreen = null, Action onCancel = null);

        /// <summary>
        /// True when the radio is on; otherwise asks to turn it on (as RequestEnableBluetooth) and answers false.
        /// </summary>
        bool CheckAndRequestBluetooth(bool notifyIfCannotEnable, string currentScreen = null, Action onCancel = null);

        IObservable<bool> WhenBluetoothRadioEnabledChanged { get; }
    }
}
