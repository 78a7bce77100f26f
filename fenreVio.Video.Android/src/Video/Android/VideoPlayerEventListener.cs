/*
 * Listens to ExoPlayer events for the video player, logging them and republishing errors and end
 * of playback as observable streams. When tracks change and the owning combined player asks to
 * force a single track from adaptive streams, it finds the first video renderer and its first
 * video track group. It then pins the selector to the one track TrackSelectionUtils picks for the
 * player's selected quality, or forces the lowest bitrate when no video group is found.
 */
using System;
using System.Reactive.Subjects;
using fenreVio.ExoPlaybackListener;
using fenreVio.Logger;

namespace fenreVio.Video.Android
{
    public class VideoPlayerEventListener : BasePlayerEventListener
    {
        private const string Tag = "Video";
        /// <summary>
        /// Subjects are hot, so subscribers attaching after an error or completion do not receive
        /// it.
        /// </summary>
        private readonly Subject<Exception> _videoErrorOccured = new Subject<Exception>();
        private readonly Subject<bool> _videoPlaybackCompleted = new Subject<bool>();
        private readonly CombinedAudioVideoPlayer avPlayer;

        public VideoPlayerEventListener(CombinedAudioVideoPlayer avPlayer)
        {
            this.avPlayer = avPlayer;
        }

        public IObservable<Exception> VideoErrorOccured => _videoErrorOccured;

        public IObservable<bool> VideoPlaybackCompleted => _videoPlaybackCompleted;

        public override void OnIsLoadingChanged(bool isLoading)
        {
            Log.Trace(Tag, $"Video player loading changed, Is Loading: {isLoading}");
        }

        public override void OnPlayWhenReadyChanged(bool playWhenReady, Com.Google.Android.Exoplayer2.PlayWhenReadyChangeReason reason)
        {
            Log.Trace(Tag, $"Video playWhenReady changed: playWhenReady={playWhenReady} playWhenReadyChangeReason={reason}");
        }

        public override void OnPlaybackStateChanged(Com.Google.Android.Exoplayer2.PlaybackState state)
        {
            Log.Trace(Tag, $"Video playback state changed: state={state}");
            // Only the Ended state publishes completion, and the value is always true.
            if (state == Com.Google.Android.Exoplayer2.PlaybackState.Ended)
                _videoPlaybackCompleted.OnNext(true);
        }


        public override void OnPlayerError(Com.Google.Android.Exoplayer2.ExoPlaybackException error)
        {
            Log.Error(Tag, "Video player error", error);
            _videoErrorOccured.OnNext(error);
        }

        public override void OnTracksChanged(Com.Google.Android.Exoplayer2.Source.TrackGroupArray trackGroups, Com.Google.Android.Exoplayer2.Trackselection.TrackSelectionArray trackSelections)
        {
            // Without the force flag the selector's adaptive choice is left untouched.
            if (!avPlayer.ForceSingleTrackFromAdaptive) return;

            var trackSelector = avPlayer.videoTrackSelector;

            var videoTrackIndex = -1;
            Com.Google.Android.Exoplayer2.Source.TrackGroupArray selectedTrackGroup = null;
            var MappedTrackInfo = trackSelector?.CurrentMappedTrackInfo;
            // A null selector or mapping info makes the loop bound a null int?, so the comparison
            // is false and the loop is skipped.
            for (int i = 0; i < MappedTrackInfo?.RendererCount; ++i)
            {
                // The first video renderer wins; its index keys the override below.
                if (MappedTrackInfo.GetRendererType(i) != Com.Google.Android.Exoplayer2.TrackType.Video)
                    continue;

                videoTrackIndex = i;
                selectedTrackGroup = MappedTrackInfo.GetTrackGroups(i);
                break;
            }

            Com.Google.Android.Exoplayer2.Source.TrackGroup selectedVideoTracks = null;
            var videoGroupIndex = -1;
            for (int i = 0; i < selectedTrackGroup?.Length; ++i)
            {
                var trackGroup = selectedTrackGroup.Get(i);
                // A group counts as video by its first format's MIME type only.
                var trackFormat = trackGroup?.GetFormat(0);
                if (!Com.Google.Android.Exoplayer2.Util.MimeTypes.IsVideo(trackFormat?.SampleMimeType))
                    continue;

                selectedVideoTracks = trackGroup;
                videoGroupIndex = i;
                break;
            }

            // Reached with a null selector after both searches found nothing.
            if (trackSelector == null)
                return;
            if (videoTrackIndex > -1 && selectedTrackGroup != null && selectedVideoTracks != null)
            {
                var qualityIndex = TrackSelectionUtils.GetTrackIndexForQuality(selectedVideoTracks, avPlayer.SelectedVideoQuality);

                //Change the current overriden video track index only
                var forceOverride = new Com.Google.Android.Exoplayer2.Trackselection.DefaultTrackSelector.SelectionOverride(videoGroupIndex, new int[] { qualityIndex });
                // Builds on the current parameters so other settings stay; the override lists a
                // single track index, so only that track plays within the group.
                trackSelector.SetParameters(trackSelector.BuildUponParameters().SetSelectionOverride(videoTrackIndex, selectedTrackGroup, forceOverride));
            }
            else
            {
                // With no video renderer or video group found, lowest bitrate is forced instead of
                // a specific track.
                var parameters = trackSelector.GetParameters();
                parameters.ForceLowestBitrate = true;
                trackSelector.SetParameters(parameters);
            }
        }
    }
}
