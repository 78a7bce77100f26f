namespace fenreVio.Video
{
    /// <summary>
    /// How a video is delivered to the player. <see cref="HLS"/> is the spelling other callers use
    /// for <see cref="Hls"/>.
    /// </summary>
    public enum PlaybackType
    {
        Progressive,
        Hls,
        HLS = Hls,
        Multi,
        StreamNoRestrictions
    }
}
