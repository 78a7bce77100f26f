namespace Shire.Core.Analytics
{
    /// <summary>
    /// Log tags by the name the web view and competition code use; the values are those of <see cref="LogTags"/>.
    /// </summary>
    public static class LogConstants
    {
        public const string Workout = LogTags.Workout;
        public const string WebView = LogTags.WebView;
    }
}
