namespace Wolf.Core.Util.Downloader
{
    /// <summary>
    /// One progress report of a file download: the bytes received so far of the total.
    /// </summary>
    public class DownloadProgress
    {
        public long BytesReceived { get; }

        public long TotalBytes { get; }

        public DownloadProgress(long bytesReceived, long totalBytes)
        {
            BytesReceived = bytesReceived;
            TotalBytes = totalBytes;
        }
    }
}
