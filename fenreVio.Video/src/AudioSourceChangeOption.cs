namespace fenreVio.Video
{
    /// <summary>
    /// What the player does when an audio output (headphones) is connected or disconnected.
    /// </summary>
    public enum AudioSourceChangeOption
    {
        Pause,
        Resume
    }
}
