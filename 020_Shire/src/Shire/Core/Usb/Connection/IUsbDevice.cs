/*
 * A disposable USB connection with connect, disconnect, a connected flag and a stream of
 * connection-state changes.
 */
using System;

namespace Shire.Core.Usb.Connection
{
    public interface IUsbDevice : IDisposable
    {
        IObservable<bool> WhenConnectionStateChanged { get; }

        bool IsConnected { get; }

        void Connect();

        /// <summary>
        /// The default body ignores headlessBike and calls the parameterless Connect.
        /// </summary>
        void Connect(bool headlessBike) => Connect();

        void Disconnect();
    }
}
