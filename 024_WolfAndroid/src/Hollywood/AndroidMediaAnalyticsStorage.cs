using System;
using Com.Google.Android.Exoplayer2;

namespace Wolf.Android.Hollywood
{
	/// <summary>
	/// What the player's listeners share while a video plays: the analytics counters (Data), the timeline last
	/// reported, and the load/stall state the renderers' callbacks read and set to time the first load and stalls.
	/// </summary>
	public class AndroidMediaAnalyticsStorage
	{
		public AndroidMediaAnalyticsData Data { get; set; } = new AndroidMediaAnalyticsData();

		public Timeline CurrentTimeline { get; set; }

		public bool IsInitialLoad { get; set; } = true;
		public DateTime InitialLoadStartTime { get; set; } = DateTime.Now;

		public bool IsAudioInitialLoad { get; set; } = true;
		public bool IsAudioStalled { get; set; }
		public DateTime AudioStallStartTime { get; set; }
	}
}
