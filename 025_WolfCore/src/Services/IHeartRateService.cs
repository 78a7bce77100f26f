/*
 * Declares access to a heart rate helper and scanner, plus a Mock flag.
 */
using Shire.Core.Ble.HeartRate;
using Pelrenia.Core.HeartRate;

namespace Wolf.Core.Services
{
    public interface IHeartRateService
    {
        IHeartRateHelper HeartRate { get; }

        IHeartRateScanner HeartRateScanner { get; }

        bool Mock { get; }
    }
}
