/*
 * Answers whether the current video has caption tracks by waiting for the ExoPlayer's next tracks
 * change. CurrentVideoHasCaptions registers this object as a listener and awaits a shared
 * completion source. OnTracksChanged then clears that source, scans the track groups for a text
 * track and completes the source. Only a CombinedAudioVideoPlayer can be checked, and any other
 * player gives false at once. A call does not finish until the player reports tracks, and every
 * other listener callback is ignored.
 */
using Com.Google.Android.Exoplayer2;
using Com.Google.Android.Exoplayer2.Source;
using Com.Google.Android.Exoplayer2.Trackselection;
using Com.Google.Android.Exoplayer2.Util;
using fenreVio.Video;
using fenreVio.Video.Android;
using Java.Lang;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Wolf.Core
{
    public class ClosedCaptionsLanguagesDetector : Object, IClosedCaptionsLanguagesDetector, IPlayerEventListener
    {
        /// <summary>
        /// The pending result for waiting callers, or null when no request is open.
        /// CurrentVideoHasCaptions sets it and OnTracksChanged clears it.
        /// </summary>
        TaskCompletionSource<bool> tracksTcs;

        public async Task<bool> CurrentVideoHasCaptions(ICombinedAudioVideoPlayer videoPlayer)
        {
            if (videoPlayer is not CombinedAudioVideoPlayer combinedPlayer)
            {
                return false;
            }

            // A pending source is shared, so every caller awaiting it is completed by the same
            // tracks change.
            tracksTcs ??= new TaskCompletionSource<bool>();
            var simpleExoPlayer = combinedPlayer.VideoPlayer;
            // The listener is added for this call and removed once the tracks are reported.
            simpleExoPlayer.AddListener(this);

            bool hasCaptions = await tracksTcs.Task;
            // A request made after this one was completed still needs the listener.
            if (tracksTcs == null)
            {
                simpleExoPlayer.RemoveListener(this);
            }
            return hasCaptions;
        }

        public void OnTracksChanged(TrackGroupArray trackGroups, TrackSelectionArray trackSelections)
        {
            // The source is taken and cleared before it is completed. A continuation that runs
            // inline from TrySetResult then sees a null field and removes the listener, and a
            // later request starts a fresh source.
            var currentTcs = tracksTcs;
            tracksTcs = null;

            // Captions exist when any track group carries a text track.
            bool result = false;
            for (int i = 0; i < trackGroups.Length; i++)
            {
                // Each group is judged by the sample MIME type of its first format. Once one group
                // matches, the result stays true for the rest of the loop.
                if (MimeTypes.GetTrackType(trackGroups.Get(i).GetFormat(0).SampleMimeType) == C.TrackTypeText)
                {
                    result = true;
                }
            }
            // The null check covers a tracks change that arrives while no request is waiting.
            currentTcs?.TrySetResult(result);
        }

        /// <summary>
        /// This and the remaining callbacks are empty; only OnTracksChanged is used from
        /// IPlayerEventListener.
        /// </summary>
        public void OnEvents(IPlayer player, PlayerEvents events)
        {
        }

        public void OnExperimentalOffloadSchedulingEnabledChanged(bool offloadSchedulingEnabled)
        {
        }

        public void OnExperimentalSleepingForOffloadChanged(bool sleepingForOffload)
        {
        }

        public void OnIsLoadingChanged(bool isLoading)
        {
        }

        public void OnIsPlayingChanged(bool isPlaying)
        {
        }

        public void OnLoadingChanged(bool isLoading)
        {
        }

        public void OnMediaItemTransition(MediaItem mediaItem, MediaItemTransitionReason reason)
        {
        }

        public void OnPlaybackParametersChanged(PlaybackParameters playbackParameters)
        {
        }

        public void OnPlaybackStateChanged(PlaybackState state)
        {
        }

        public void OnPlaybackSuppressionReasonChanged(PlaybackSuppressionReason playbackSuppressionReason)
        {
        }

        public void OnPlayerError(ExoPlaybackException error)
        {
        }

        public void OnPlayerStateChanged(bool playWhenReady, PlaybackState playbackState)
        {
        }

        public void OnPlayWhenReadyChanged(bool playWhenReady, PlayWhenReadyChangeReason reason)
        {
        }

        public void OnPositionDiscontinuity(DiscontinuityReason reason)
        {
        }

        public void OnRepeatModeChanged(RepeatMode repeatMode)
        {
        }

        public void OnSeekProcessed()
        {
        }

        public void OnShuffleModeEnabledChanged(bool shuffleModeEnabled)
        {
        }

        public void OnStaticMetadataChanged(IList<Com.Google.Android.Exoplayer2.Metadata.Metadata> metadataList)
        {
        }

        public void OnTimelineChanged(Timeline timeline, Object manifest, TimelineChangeReason reason)
        {
        }

        public void OnTimelineChanged(Timeline timeline, TimelineChangeReason reason)
        {
        }
    }
}
