/*
 * Checks how obsolete quality values map onto resolution values, and how a pixel height becomes a
 * resolution label.
 */
using fenreVio.Video;
using Xunit;

namespace fenreVio.Tests
{
	public class VideoTests
	{
		[Fact]
		public void Old_qualities_map_to_resolutions_and_heights_to_labels()
		{
#pragma warning disable CS0618
			// CS0618 is silenced because Auto and Low are obsolete, while a value that is already
			// a resolution maps to itself.
			Assert.Equal(VideoQuality.Resolution1080P, VideoQuality.Auto.MapToNewQuality());
			Assert.Equal(VideoQuality.Resolution270P, VideoQuality.Low.MapToNewQuality());
#pragma warning restore CS0618
			Assert.Equal(VideoQuality.Resolution720P, VideoQuality.Resolution720P.MapToNewQuality());
			Assert.Equal("720p", ResolutionUtils.GetVideoResolution(1000));
			Assert.Equal("144p", ResolutionUtils.GetVideoResolution(0));
		}
	}
}
