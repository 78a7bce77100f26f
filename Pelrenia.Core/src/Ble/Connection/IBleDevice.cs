using System;
using System.Threading.Tasks;

namespace Pelrenia.Core.Ble.Connection
{
    /// <summary>
    /// A device as 021, 024 and 025 hold it: the IDevice of ICommunication.cs, clonable, with the bond removal and
    /// awaited write its callers use.
    /// </summary>
    public interface IBleDevice : IDevice, ICloneable
    {
        Task<bool> RemoveBond();
        Task<bool> WriteAsync(ICharacteristic characteristic, byte[] bytes, bool withResponse = true);
    }
}
