/*
 * Constant tag strings that group log messages by area.
 */
namespace fenreVio.Api
{
    internal static class LogTags
    {
        public const string Api = "Api";
        public const string Images = "Images";
        public const string Workout = "Workout";
    }
}
