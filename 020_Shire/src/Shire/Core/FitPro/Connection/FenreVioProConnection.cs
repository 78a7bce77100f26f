using System;
using System.Threading.Tasks;

namespace Shire.Core.FitPro.Connection
{
    public interface FenreVioProConnection : Pelrenia.Core.Connection.IDeviceConnection, IDisposable
    {
        bool Initialized { get; }

        IObservable<bool> WhenInitialized { get; }

        IObservable<byte[]> WhenValueUpdated { get; }

        Task SendBytes(byte[] bytes);

        /// <summary>
        /// Like SendBytes, but also takes a delay as a TimeSpan.
        /// </summary>
        Task SendBytesWithReadDelay(byte[] bytes, TimeSpan delay);

        Task<bool> Disconnect();
    }

    /// <summary>
    /// A connection to a machine that tries again on its own after it drops.
    /// </summary>
    public interface FenreVioProDeviceConnection : FenreVioProConnection
    {
        bool IsReconnecting { get; }
    }

    /// <summary>
    /// IDisposable already comes through FenreVioProConnection, so listing it again adds nothing.
    /// </summary>
    public interface FenreVioProWearableConnection : FenreVioProConnection, IDisposable
    {
        Task<int> GetBatteryLevel();
    }

    /// <summary>
    /// This interface does not extend FenreVioProConnection, so code that needs both must check for
    /// each separately.
    /// </summary>
    public interface FenreVioProUsbConnection
    {
        Task ClearBuffer();
    }
}
