using System;

namespace Pelrenia.Core.Ble
{
    /// <summary>
    /// Remembers the devices the user paired with.
    /// </summary>
    public interface IPersistentBluetoothDevices
    {
        void SaveBondedHrm(Guid deviceId);
    }
}
