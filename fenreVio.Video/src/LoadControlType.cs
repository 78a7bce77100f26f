namespace fenreVio.Video
{
    /// <summary>
    /// Available load control types to be used when creating a player.
    /// </summary>
    public enum LoadControlType
    {
        /// <summary>
        /// Use default settings for <see cref="Android.Exoplayer2.DefaultLoadControl"/>.
        /// </summary>
        Default,

        /// <summary>
        /// Use a player load control implementation that tries to maintain a constant buffer size throughout
        /// playback.
        /// 
        /// This type of controller should be used when you want "less" variability in how the player buffers data
        /// when network performance degrades. Instead of buffering more data or fewer segments to maintain the
        /// same player stability, where that distinction is really unimportant to the user, the controller
        /// consistently maintains a fixed buffer size which defaults to <see cref="Android.Exoplayer2.DefaultLoadControl.DefaultBufferForPlaybackMs"/>ms
        /// seconds of video available
        /// for playback.
        /// 
        /// This means that when network performance begins to degrade, where this controller kicks in
        /// the player will begin to show buffering indicators which may look like the video stopped playing,
        /// but does ensure that the buffer is never starved.
        /// </summary>
        Drip,

        /// <summary>
        /// No type was chosen (an unset or unknown setting); the player uses the default.
        /// </summary>
        None
    }
}
