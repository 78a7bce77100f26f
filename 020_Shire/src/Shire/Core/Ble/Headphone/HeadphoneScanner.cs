using System;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Runtime.CompilerServices;
using Acr.Logging;
using Pelrenia.Core.Ble.Connection;

namespace Shire.Core.Ble.Headphone
{
    public enum ConnectionState
    {
        Disconnected,
        Connecting,
        Connected
    }

    /// <summary>
    /// A headphone as the pickers show it. HeadphoneDeviceState and ConnectionState have the same three
    /// values but are separate types, so they cannot be assigned to each other without a cast.
    /// </summary>
    public enum HeadphoneDeviceState
    {
        Disconnected,
        Connecting,
        Connected
    }

    public enum BondState
    {
        Unbonded,
        Bonding,
        Bonded,
        None = Unbonded,
        BOND_NONE = Unbonded,
        NONE = Unbonded,
        BONDING = Bonding,
        BONDED = Bonded
    }

    public interface IHeadphone
    {
        string Name { get; }
        Guid Id { get; }
        int Rssi { get; }
        BondState BondState { get; }
    }


    public interface IHeadphoneScanner : IDisposable
    {
        /// <summary>
        /// Without a requested length the implementation picks the scan length. Ended fires when
        /// the scan stops.
        /// </summary>
        IObservable<IHeadphone> ScanWithFilter(HeadphoneDeviceFilterBase filter, int? requestedScanSeconds = null);
        void StopScan();
        event EventHandler Ended;
    }
}
