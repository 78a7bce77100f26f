using Pelrenia.Core.Ble.Connection;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Wolf.Core.Services.BleOnboarding
{
    /// <summary>
    /// This service handles the scanning of ble devices used in the ble onboarding flow
    /// </summary>
    public interface IBleOnboardingScanningService : IDisposable
    {
        /// <summary>
        /// True if the given scanning session is a new pairing
        /// </summary>
        bool IsNewPairing { get; set; }

        /// <summary>
        /// It's possible for the cached scanning results to become stale and the service stored devices cached to be out of date.
        /// This is typically the case when a user successfully pairs a console and later attempts to factory reset the console.
        /// When the console unpairs because it was factory reset, the cached device to which the BleConnectInteractor maintains a 
        /// reference becomes stale by just a millisecond or two. This leads to the console attempting to pair and connect with
        /// the phone but instead the phone connects to the console as a view device. 
        /// This method will clear the cache and give our scanner a new cache of devices as reported by the platform.
        /// </summary>
        Task ClearAndStartScan();

        /// <summary>
        /// Starts the scan service
        /// </summary>
        Task StartScan();

        /// <summary>
        /// Stops the scan service
        /// </summary>
        void StopScan();

        /// <summary>
        /// An observable containing all of the available devices
        /// </summary>
        IObservable<List<IBleDevice>> WhenDeviceAdded { get; }

        /// <summary>
        /// An observable containing the next device to connect to, based upon which devices are available, signal strength, and pair key presence
        /// </summary>
        IObservable<IBleDevice> WhenShouldConnectToDevice { get; }

        /// <summary>
        /// Returns a ble device that matches the given pair key. If there's no such device, null will be returned.
        /// </summary>
        Task<IBleDevice> GetDeviceWithPairKey(string pairKey);
    }
}
