namespace fenreVio.Video
{
    /// <summary>
    /// Which of the combined player's two players a call applies to: the trainer video, the
    /// separate music audio, or both. The other names are the ones other callers use for the same
    /// choices.
    /// </summary>
    public enum PlayerType
    {
        Video = 1,
        Audio = 2,
        Both = Video | Audio,
        AudioVideo = Both,
        EitherPlayer = Both,
        Speed = Both,
        Media = Audio,
        Main = Video,
        Viewer = Video
    }
}
