/*
 * Declares the Bluetooth console connection. It exposes the current device, the console and the
 * connection state, each with an observable of changes. It can connect to a cached console, by
 * pair key or by device, and can disconnect with or without forgetting the device. It also offers
 * a forced club-unit disconnect and a toggle for hardware start.
 */
using System;
using System.Threading.Tasks;
using fenreVio.Api.DataObjects;
using Shire.Core.Ble.Connection;
using Pelrenia.Core.Ble.Connection;
using Shire.Core.FitPro;
using Shire.Core.FitPro.Console;
using Shire.Core.Util;
using Wolf.Core.ViewModels.Dialogs.Progress;

namespace Wolf.Core.Services
{
    public interface IBleConsoleService : IDisposable
    {
        IDevice CurrentDevice { get; }
        ConsoleConnectionState ConnectionState { get; }
        IObservable<ConsoleConnectionState> WhenConnectionStateChanged { get; }
		TimeSpan DataTimeoutSpan { get; set; }
        FenreVioProConsole Console { get; }
        IObservable<FenreVioProConsole> WhenConsoleChanged { get; }
        bool IsConnectedToConsole { get; }
        IObservable<Pelrenia.Core.Console.IConsoleInfo> WhenConsoleInitialized { get; }

        Task<FenreVioProConsole> ConnectToCachedConsole();
        Task<FenreVioProConsole> Connect(string pairKey);

        /// <summary>
        /// timeoutSeconds defaults to 45 when the caller passes none. A default declared on an
        /// interface applies only to calls typed as the interface.
        /// </summary>
        Task<FenreVioProConsole> Connect(IDevice device, int timeoutSeconds = 45);

        /// <summary>
        /// asynchronously disconnects and promises when done
        /// </summary>
        /// <returns>the result of the disconnection</returns>
        Task<bool> Disconnect(bool forgetDevice);

        /// <summary>
        /// disconnects synchonously, no promises
        /// </summary>
        void DisconnectImmediate(bool forgetDevice);

        Task ForceClubUnitDisconnect();

        void ToggleHardwareStartEnable(bool isEnabled);
    }
}
