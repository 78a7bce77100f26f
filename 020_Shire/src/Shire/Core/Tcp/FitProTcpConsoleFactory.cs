using fenreVio.Logger.Files;
using Pelrenia.Core.Ble.Connection;
using Pelrenia.Core.Tcp;
using Pelrenia.FitPro1.Tcp;
using Shire.Core.FitPro;
using Shire.Core.FitPro.Communication;
using Shire.Core.FitPro.Connection;
using Shire.Core.FitPro.Console;
using Shire.Core.Services.Fatality;

namespace Shire.Core.Tcp
{
    /// <summary>
    /// 021's TCP link to a virtual console, as the connection FitProConsole takes.
    /// </summary>
    public class FitProTcpConsoleConnection : FitProTcpConnection, FenreVioProConnection
    {
        public FitProTcpConsoleConnection(IBleDevice device) : base(device)
        {
        }
    }

    /// <summary>
    /// 003's FitPro1-over-TCP adapter, as the adapter FitProConsole takes.
    /// </summary>
    public class FitProTcpConsoleAdapter : FitProTcpConsoleCommunicationAdapter, FenreVioProConnectionAdapter
    {
        FenreVioProConnection FenreVioProConnectionAdapter.Connection => Connection as FenreVioProConnection;
    }

    public static class FitProTcpConsoleFactory
    {
        /// <summary>
        /// The console at the device's address (TcpDevice.SharedDevice once the address was asked for), as
        /// FitProConsole.BluetoothFactory makes one for a Bluetooth device.
        /// </summary>
        public static FenreVioProConsole Create(TcpDevice device, FenreVioProEventHandler fitProEventHandler, IFatalityService fatalityService, ILogFileService logFileService)
        {
            var conn = new FitProTcpConsoleConnection(device);
            var adapter = new FitProTcpConsoleAdapter { Connection = conn, FatalityService = fatalityService as Pelrenia.Core.Services.Fatality.IFatalityService };
            return new FitProConsole(conn, adapter, fitProEventHandler, fatalityService, logFileService, false);
        }
    }
}
