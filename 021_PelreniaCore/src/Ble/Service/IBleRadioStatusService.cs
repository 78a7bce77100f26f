using System;

namespace Pelrenia.Core.Ble.Service
{
    /// <summary>
    /// Whether the Bluetooth radio is on (the platform supplies it).
    /// </summary>
    public interface IBleRadioStatusService
    {
        bool IsBluetoothRadioEnabled();
        IObservable<bool> WhenBluetoothRadioEnabledChanged { get; }
    }
}
