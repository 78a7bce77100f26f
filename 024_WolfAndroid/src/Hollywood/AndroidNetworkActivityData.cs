namespace Wolf.Android.Hollywood
{
	/// <summary>
	/// One bandwidth sample as the bandwidth meter reports it: the bytes downloaded since the last
	/// sample and the bitrate it now estimates.
	/// </summary>
	public class AndroidNetworkActivityData
	{
		public AndroidNetworkActivityData(long downloadedBytes, long estimatedBitrate)
		{
			DownloadedBytes = downloadedBytes;
			EstimatedBitrate = estimatedBitrate;
		}

		public long DownloadedBytes { get; }
		public long EstimatedBitrate { get; }
	}
}
