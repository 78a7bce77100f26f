namespace Shire.Core.Music.FeedFm
{
    public static class FeedFmExtensions
    {
        /// <summary>
        /// A null track gives an info object with all fields null, not a null result.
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
