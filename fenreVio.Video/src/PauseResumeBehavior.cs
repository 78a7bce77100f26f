namespace fenreVio.Video
{
    /// <summary>
    /// This enum is used to determine how the player should behave when
    /// resuming playback from a paused state. It determines whether it seeks
    /// to the last calculated pause time of the player or to the live stream time, for
    /// resuming a live stream with buffered content.
    /// </summary>
    public enum PauseResumeBehavior
    {
        /// <summary>
        /// The default behavior when resuming from a paused state, so the player
        /// will resume directly by calling <see cref="Android.Exoplayer2.SimpleExoPlayer.Play"/>,
        /// which will resume either live streaming content (if configured using 
        /// `SetHighlanderMode`), or on-demand content. Pausing when streaming live
        /// will immediately skip ahead to the device clock plus offset configured
        /// to achieve the highlander streaming style behavior.
        /// </summary>
        ResumeFromPauseTime,

        /// <summary>
        /// When pausing live streaming content (with buffered content), resuming
        /// will seek to the live streaming time (highlander mode). This means that
        /// the viewer will be able to pause and get intentional buffering of the live
        /// stream, but when they resume the stream will seek to the "live" time 
        /// so that paused experience, even for buffered live content, never results
        /// in the viewer being behind where they would have been on the playlist minus the Highlander Stream time.
        /// This can be used to allow viewers to have a convenience pause and are not
        /// penalized by the highlander style behavior.
        /// </summary>
        ResumeLiveStreamTime
    }
}
