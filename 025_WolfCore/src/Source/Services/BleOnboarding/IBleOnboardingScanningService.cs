/*
 * Declares the onboarding scan contract that BleOnboardingScanningService implements: start a
 * scan, clear and restart it, or stop it, look up a found device by pair key, and observe list
 * snapshots and connect requests.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using fenreVio.Collections;
using Shire.Core.Ble.Connection;
using Pelrenia.Core.Ble.Connection;

namespace Wolf.Core.Source.Services.BleOnboarding
{
    public interface IBleOnboardingScanningService : IDisposable
    {
        bool IsNewPairing { get; set; }

        IObservable<List<IDevice>> WhenDeviceAdded { get; }
        IObservable<IDevice> WhenShouldConnectToDevice { get; }

        Task<IDevice> GetDeviceWithPairKey(string pairKey);

        Task ClearAndStartScan();
        Task StartScan();
        void StopScan();
    }
}
