/*
 * Records a file's expected size, the bytes downloaded, and whether downloading succeeded.
 */
namespace Wolf.Core.RetailDemo.Services.StrengthMirror
{
    public class FileDownloadReport
    {
        public long ResourceBytes { get; set; }

        public long DownloadedBytes { get; set; }

        public bool DownloadedSuccessfully { get; set; }

        public FileDownloadReport()
        {
        }
    }
}
