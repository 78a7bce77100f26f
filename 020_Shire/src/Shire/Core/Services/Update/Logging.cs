namespace Shire.Core.Services.Update
{
    /// <summary>
    /// The updaters' log categories; the values are those of <see cref="LogTags"/>.
    /// </summary>
    public static class Logging
    {
        public static class Category
        {
            public const string Updating = LogTags.Updating;
        }
    }
}
