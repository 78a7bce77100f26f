/*
 * Appends each formatted bytes-log line to the fixed file name FitProBytes.txt through the log
 * file service.
 */
using fenreVio.Logger.Files;

namespace Wolf.Core.Services.FitProBytesLog
{
    public class FitProBytesLogFileServiceDestination : FenreVioProBytesLogDestination
    {
        private readonly ILogFileService logFileService;
        private readonly string fileName = "FitProBytes.txt";

        public FitProBytesLogFileServiceDestination(ILogFileService logFileService)
        {
            this.logFileService = logFileService;
        }

        public void Append(string log)
        {
            logFileService.WriteTextToFile(fileName, log);
        }
    }
}
