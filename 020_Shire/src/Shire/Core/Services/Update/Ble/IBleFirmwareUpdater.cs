/*
 * Updates a BLE device's firmware, chosen either by device object or by pair key, and publishes
 * update state and integer progress as streams; disposable.
 */
using Shire.Core.Ble.Connection;
using Pelrenia.Core.Ble.Connection;
using System;
using System.Threading.Tasks;

namespace Shire.Core.Services.Update.Ble
{
    public interface IBleFirmwareUpdater : IDisposable
    {
        IObservable<UpdateState> WhenUpdateStateChange { get; }
        IObservable<int> WhenUpdateProgressChange { get; }

        Task Update(IDevice device);

        Task Update(string desiredPairKey);
    }
}
