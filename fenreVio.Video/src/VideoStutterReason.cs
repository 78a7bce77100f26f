namespace fenreVio.Video
{
    /// <summary>
    /// Represents the reason for the <see cref="IVideoPlayerController.VideoStutter"/> event.
    /// </summary>
    public enum VideoStutterReason
    {
        /// <summary>
        /// A stutter caused by a period transition.
        /// </summary>
        PeriodTransition,
        /// <summary>
        /// A stutter caused by a seek operation.
        /// </summary>
        Seek,
        /// <summary>
        /// A stutter caused by a seek adjustment, for example when adjustments are enabled
        /// for players in HighLander Mode or for live stream behind live edge.
        /// </summary>
        SeekAdjustment,
        /// <summary>
        /// A stutter caused by an ad insertion event.
        /// </summary>
        AdInsertion,
        /// <summary>
        /// An internal library/user stutter.
        /// </summary>
        Internal
    }
}
