namespace Wolf.Core.Util.Downloader
{
    /// <summary>
    /// One progress report of a file download: the bytes received so far of the total.
    /// </summary>
    public class DownloadProgress
    {
        public long BytesReceived { get; }

        public long TotalBytes { get; }

        /// <summary>
        /// What is being downloaded (e.g. the file's name), as the screen shows it.
        /// </summary>
        public string Status { get; }

        public DownloadProgress(long bytesReceived, long totalBytes, string status = null)
        {
            BytesReceived = bytesReceived;
            TotalBytes = totalBytes;
            Status = status;
        }
    }
}
