namespace fenreVio.Video
{
    /// <summary>
    /// A video could not be had for a workout (no source, or the player failed to load it); the
    /// type is the message, so callers catch this one type for every video failure.
    /// </summary>
    public class FenrevioVideoException : System.Exception
    {
        public FenrevioVideoException()
            : base() { }
    }
}
