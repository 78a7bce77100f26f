/*
 * Assembles the bytes-logging chain: a file destination, then the formatter, then a wrapper gated
 * on the SendFitProBytesLog flag. Only the wrapper is returned, so callers reach the formatter
 * only while that flag is enabled.
 */
using fenreVio.Logger.Files;
using Pelrenia.Core.Communication.Logging;
using Shire.Core.Services;
using Pelrenia.Core.Communication;

namespace Wolf.Core.Services.FitProBytesLog
{
    public static class FitProBytesLoggerFactory
    {
        public static FenreVioProBytesLogger Create(ILogFileService logFileService)
        {
            var destination = new FitProBytesLogFileServiceDestination(logFileService);
            var logger = new FitProBytesLogger(destination);
            var enabledByFeatureFlag = new FitProBytesLogEnabledByFeatureFlag(FeatureFlags.SendFitProBytesLog, logger);

            return enabledByFeatureFlag;
        }
    }
}
