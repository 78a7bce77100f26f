using Pelrenia.FitPro1.Communication;
using Shire.Core.FitPro.Connection;

namespace Shire.Core.FitPro.Communication
{
    /// <summary>
    /// The Bluetooth console adapter: 022's adapter, whose default packet format is the Bluetooth one, over
    /// the console connection.
    /// </summary>
    public class FitProBleConsoleCommunicationAdapter : FitProCommunicationAdapter, FenreVioProConnectionAdapter
    {
        public FitProBleConsoleCommunicationAdapter(FenreVioProConnection connection)
            : base(connection, null)
        {
        }

        FenreVioProConnection FenreVioProConnectionAdapter.Connection => Connection as FenreVioProConnection;
    }
}
