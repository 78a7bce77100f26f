namespace Shire.Core.Services.Playback
{
    /// <summary>
    /// The workout runners' log tag; the value is that of <see cref="LogTags"/>.
    /// </summary>
    public static class Constants
    {
        public const string Workout = LogTags.Workout;
    }
}
