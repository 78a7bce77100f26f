/*
 * Gives every ExoPlayer event callback an empty virtual body, so a subclass overrides only what it
 * needs. Deriving from Java.Lang.Object lets the listener be handed to the Java player.
 */
using Com.Google.Android.Exoplayer2;
using Com.Google.Android.Exoplayer2.Source;
using Com.Google.Android.Exoplayer2.Trackselection;

namespace fenreVio.ExoPlaybackListener
{
    /// <summary>
    /// A player event listener whose callbacks do nothing; listeners override the ones they need.
    /// </summary>
    public abstract class BasePlayerEventListener : Java.Lang.Object, IPlayerEventListener
    {
        public virtual void OnIsLoadingChanged(bool isLoading)
        {
        }

        public virtual void OnPlayWhenReadyChanged(bool playWhenReady, PlayWhenReadyChangeReason reason)
        {
        }

        public virtual void OnPlaybackStateChanged(PlaybackState state)
        {
        }

        /// <summary>
        /// Player errors are silently dropped unless a subclass overrides this.
        /// </summary>
        public virtual void OnPlayerError(ExoPlaybackException error)
        {
        }

        public virtual void OnPositionDiscontinuity(DiscontinuityReason reason)
        {
        }

        public virtual void OnTracksChanged(TrackGroupArray trackGroups, TrackSelectionArray trackSelections)
        {
        }
    }
}
