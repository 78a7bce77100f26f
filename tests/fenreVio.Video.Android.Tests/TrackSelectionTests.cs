using Com.Google.Android.Exoplayer2;
using Com.Google.Android.Exoplayer2.Source;
using fenreVio.Video;
using fenreVio.Video.Android;
using Xunit;

namespace fenreVio.Video.Android.Tests
{
	public class TrackSelectionTests
	{
		static TrackGroup Tracks(params int[] heights)
		{
			var formats = new Format[heights.Length];
			for (var i = 0; i < heights.Length; i++)
				formats[i] = new Format { Height = heights[i] };
			return new TrackGroup(formats);
		}

		[Fact]
		public void Quality_picks_the_track_of_its_height_else_the_next_lower_else_an_end()
		{
#pragma warning disable CS0618
			// Medium is 360 lines: an exact match wins wherever it stands
			Assert.Equal(2, TrackSelectionUtils.GetTrackIndexForQuality(Tracks(720, 240, 360), VideoQuality.Medium));
			// High is 540 lines: between 480 and 720 the lower one is taken
			Assert.Equal(0, TrackSelectionUtils.GetTrackIndexForQuality(Tracks(480, 720, 240), VideoQuality.High));
			// above every track: the highest; below every track: the lowest
			Assert.Equal(1, TrackSelectionUtils.GetTrackIndexForQuality(Tracks(240, 480), VideoQuality.High));
			Assert.Equal(1, TrackSelectionUtils.GetTrackIndexForQuality(Tracks(720, 480), VideoQuality.Low));
			// no tracks: none
			Assert.Equal(-1, TrackSelectionUtils.GetTrackIndexForQuality(Tracks(), VideoQuality.Low));
#pragma warning restore CS0618
		}
	}
}
