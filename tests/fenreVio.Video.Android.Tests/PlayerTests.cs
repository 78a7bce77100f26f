/*
 * Exercises the Android combined audio and video player on ExoPlayer: which load control the
 * factory picks, when the event listener reports that playback ended, and how sources load. Each
 * player is built from one QualitySettings instance that is shared by both factories and the
 * player. The tests read state right after a load starts, such as volumes, play flags, positions
 * and the failure flag.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Com.Google.Android.Exoplayer2;
using fenreVio.ExoPlayer.Extensions;
using fenreVio.Video;
using fenreVio.Video.Android;
using Xunit;

namespace fenreVio.Video.Android.Tests
{
	public class PlayerTests
	{
		/// <summary>
		/// Buffer and selection values are fixed. Only VideoQuality and LoadControlType can be set,
		/// so tests can vary them.
		/// </summary>
		class QualitySettings : IVideoQualitySettings
		{
			public VideoQuality VideoQuality { get; set; } = VideoQuality.Resolution720P;
			public LoadControlType LoadControlType { get; set; }
			public int MinBufferMs => 15000;
			public int MaxBufferMs => 120000;
			public int PlaybackBufferMs => 7000;
			public int PlaybackBufferAfterRebufferMs => 7000;
			public int MinDurationForQualityIncreaseMs => 45000;
			public int MaxDurationForQualityDecreaseMs => 120000;
			public int MinDurationToRetainAfterDiscardMs => 7000;
			public float BandwidthFraction => 0.6f;
			public float BufferedFractionToLiveEdgeForQualityIncrease => 0.75f;
			public int MinTimeBetweenBufferReevaluationMs => 2000;
			public int InitialBitrateEstimate => -1;
			public bool ViewportOrientationMayChange => true;
			public DataSourceType DataSourceType => DataSourceType.Default;
			public int LiveStreamSecondsBehindEdge => 10;
			public SettingsInfo LiveSettings => null;
			public SettingsInfo VodSettings { get; } = new SettingsInfo { PlaybackBufferMs = 7000 };
		}

		/// <summary>
		/// The same settings go to both factories and to the player, so one change reaches every
		/// part.
		/// </summary>
		static CombinedAudioVideoPlayer Player(QualitySettings settings)
			=> new CombinedAudioVideoPlayer(null, new LoadControlFactory(settings), new AdaptiveTrackSelectionFactory(settings), settings);

		[Fact]
		public void Load_control_is_drip_only_for_the_drip_type()
		{
			// Drip gives the video side a DripLoadControl, while None gives the audio side
			// ExoPlayer's DefaultLoadControl.
			Assert.IsType<DripLoadControl>(new LoadControlFactory(new QualitySettings { LoadControlType = LoadControlType.Drip }).CreateVideoLoadControl());
			Assert.IsType<DefaultLoadControl>(new LoadControlFactory(new QualitySettings { LoadControlType = LoadControlType.None }).CreateAudioLoadControl());
		}

		[Fact]
		public void Playback_end_is_reported_once_the_player_ends_and_not_before()
		{
			var listener = new VideoPlayerEventListener(Player(new QualitySettings()));
			var completed = new List<bool>();
			listener.VideoPlaybackCompleted.Subscribe(completed.Add);

			// Buffering and Ready push nothing, and only Ended pushes a single true.
			listener.OnPlaybackStateChanged(PlaybackState.Buffering);
			listener.OnPlaybackStateChanged(PlaybackState.Ready);
			Assert.Empty(completed);
			listener.OnPlaybackStateChanged(PlaybackState.Ended);
			Assert.Equal(new[] { true }, completed);
		}

		[Theory]
		[InlineData(VideoQuality.Resolution720P, true)]
#pragma warning disable CS0618
		[InlineData(VideoQuality.Auto, false)]
#pragma warning restore CS0618
		public async Task A_fixed_quality_without_a_video_track_falls_back_to_the_lowest_bitrate(VideoQuality quality, bool forcedLowest)
		{
			using var player = Player(new QualitySettings { VideoQuality = quality });
			await player.StartLoadVodSource("http://127.0.0.1/video.m3u8", PlaybackType.Hls);
			Assert.False(player.VideoFailedToLoad);

			// A track change with no track information makes a fixed resolution force the lowest
			// bitrate on the video selector, while the obsolete Auto leaves it off.
			new VideoPlayerEventListener(player).OnTracksChanged(null, null);

			Assert.Equal(forcedLowest, player.videoTrackSelector.GetParameters().ForceLowestBitrate);
		}

		[Fact]
		public async Task A_new_load_keeps_volumes_and_position_and_a_load_without_source_fails()
		{
			using var player = Player(new QualitySettings());
			// Volumes set before the load must be carried onto the players that the load creates.
			player.VideoVolume = 0.3f;
			player.AudioVolume = 0.6f;
			await player.StartLoadVodSource("http://127.0.0.1/video.m3u8", PlaybackType.Hls, "http://127.0.0.1/music.mp3");
			player.SeekTo(42.5, PlayerType.Both, true);
			player.Play(PlayerType.Both);
			// Pausing only the video leaves the audio playing.
			player.Pause(PlayerType.Video);

			Assert.Equal(0.3f, player.VideoPlayer.Volume);
			Assert.Equal(0.6f, player.AudioPlayer.Volume);
			Assert.False(player.VideoPlayer.PlayWhenReady);
			Assert.True(player.AudioPlayer.PlayWhenReady);
			Assert.Equal(42.5, player.AudioPosition);
			// The video position is kept in whole seconds, so 42.5 reads back as 42.
			Assert.Equal(42, player.LastVideoPositionSeconds);

			// A null source fails the load and drops the video player, yet the last position
			// survives.
			await player.StartLoadVodSource(null, PlaybackType.Hls);
			Assert.True(player.VideoFailedToLoad);
			Assert.Null(player.VideoPlayer);
			Assert.Equal(42, player.LastVideoPositionSeconds);
		}

		/// <summary>A screen gives the player a video id; the player is there at once (the screen attaches it) and
		/// loads the source the lookup answers; a video without sources leaves it without one, the load failed.</summary>
		[Fact]
		public async Task A_video_id_loads_the_looked_up_source_into_the_players_made_at_once()
		{
			var settings = new QualitySettings();
			var answer = new TaskCompletionSource<string>();
			var asked = new List<(string, PlaybackType)>();
			// The lookup records each request and answers vid-100 with a task that is still
			// pending, while any other id gets null at once.
			using var player = new CombinedAudioVideoPlayer(null, new LoadControlFactory(settings), new AdaptiveTrackSelectionFactory(settings), settings,
				(id, type) => { asked.Add((id, type)); return id == "vid-100" ? answer.Task : Task.FromResult<string>(null); });

			// This call is not awaited, so the player can be checked while the lookup is still
			// open.
			var load = player.StartLoadSource("vid-100", PlaybackType.Progressive);
			Assert.Equal(PlaybackState.Idle, player.VideoPlayer.PlaybackState);
			answer.SetResult("https://media.example/vid-100/720p.mp4");
			await load;
			Assert.Equal(new[] { ("vid-100", PlaybackType.Progressive) }, asked);
			// Once the answer arrives, the source is loaded and the player starts buffering.
			Assert.Equal(PlaybackState.Buffering, player.VideoPlayer.PlaybackState);
			Assert.False(player.VideoFailedToLoad);

			await player.StartLoadSource("vid-unknown", PlaybackType.Progressive);
			Assert.True(player.VideoFailedToLoad);
			Assert.Equal(PlaybackState.Idle, player.VideoPlayer.PlaybackState);
		}
	}
}
