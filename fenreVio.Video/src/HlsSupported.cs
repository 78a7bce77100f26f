namespace fenreVio.Video
{
    /// <summary>
    /// Whether the device plays HLS video. The callers come from several versions that name the
    /// same three answers differently; the names of one answer share its value.
    /// </summary>
    public enum HlsSupported
    {
        Unknown = 0,
        Untested = Unknown,

        Enabled = 1,
        Supported = Enabled,
        Yes = Enabled,

        Disabled = 2,
        NotSupported = Disabled
    }
}
