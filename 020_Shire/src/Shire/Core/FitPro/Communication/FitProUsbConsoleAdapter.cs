using Pelrenia.FitPro1.Communication;
using Shire.Core.FitPro.Connection;

namespace Shire.Core.FitPro.Communication
{
    /// <summary>
    /// The USB console adapter: 022's USB adapter (whole frames, USB format, fatality after five lost items) over the
    /// console connection, as the adapter FitProConsole takes.
    /// </summary>
    public class FitProUsbConsoleAdapter : FitProUsbConsoleCommunicationAdapter, FenreVioProConnectionAdapter
    {
        public FitProUsbConsoleAdapter(FenreVioProConnection connection, Pelrenia.Core.Services.Fatality.IFatalityService fatalityService)
            : base(connection, fatalityService)
        {
        }

        FenreVioProConnection FenreVioProConnectionAdapter.Connection => Connection as FenreVioProConnection;
    }
}
