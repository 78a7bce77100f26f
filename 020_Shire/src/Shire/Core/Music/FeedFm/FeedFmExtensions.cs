/*
 * Converts Feed.fm player types into the app's own types. A player state becomes a music state,
 * and a track becomes lock-screen media info.
 */
namespace Shire.Core.Music.FeedFm
{
    public static class FeedFmExtensions
    {
        /// <summary>
        /// The player's state as the music state machine names it: a plain pause is a manual one, a temporary pause
        /// one for a music region; the others keep their names.
        /// </summary>
        public static MusicState ToMusicState(this AudioPlayerState state)
        {
            // Several player states fold into one music state: Ready and ReadyToPlay both give
            // Ready, and Waiting and WaitingForItem both give Waiting. Any state not listed,
            // Uninitialized included, falls through to Uninitialized.
            switch (state)
            {
                case AudioPlayerState.AvailableOfflineOnly: return MusicState.AvailableOfflineOnly;
                case AudioPlayerState.Paused: return MusicState.PausedManually;
                case AudioPlayerState.PausedDisabled: return MusicState.PausedDisabled;
                case AudioPlayerState.PausedTemporary: return MusicState.PausedForMusicRegion;
                case AudioPlayerState.PausedByHeadphoneRemoval: return MusicState.PausedByHeadphoneRemoval;
                case AudioPlayerState.Playing: return MusicState.Playing;
                case AudioPlayerState.Ready:
                case AudioPlayerState.ReadyToPlay: return MusicState.Ready;
                case AudioPlayerState.Stalled: return MusicState.Stalled;
                case AudioPlayerState.Unavailable: return MusicState.Unavailable;
                case AudioPlayerState.Waiting:
                case AudioPlayerState.WaitingForItem: return MusicState.Waiting;
                case AudioPlayerState.RequestingSkip: return MusicState.RequestingSkip;
                case AudioPlayerState.Complete: return MusicState.Complete;
                default: return MusicState.Uninitialized;
            }
        }

        /// <summary>
        /// A null track does not throw. It still yields an info object, with album, artist and
        /// track all null.
        /// </summary>
        public static LockScreenMediaInfo ToLockScreenMediaInfo(this AudioTrack track)
        {
            return new LockScreenMediaInfo
            {
                Album = track?.Album,
                Artist = track?.Artist,
                Track = track?.Title
            };
        }
    }
}
