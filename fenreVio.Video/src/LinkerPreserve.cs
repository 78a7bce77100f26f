using System;

namespace fenreVio.Video
{
#pragma warning disable CA1812 // This class is only for linker.
    /// <summary>
    /// This class is only here to anchor type references and to
    /// preserve some classes when linking the application.
    ///
    /// See https://docs.microsoft.com/en-us/xamarin/ios/deploy-test/linker?tabs=macos#preserving-types for more info.
    /// </summary>
    [Preserve]
    public static class LinkerPreserve
    {
        /// <summary>
        /// Never meant to run: referencing the Akavache SQLite cache type here keeps the linker
        /// from stripping it; running this constructor always throws.
        /// </summary>
        static LinkerPreserve()
        {
            throw new Exception(typeof(Akavache.Sqlite3.SQLitePersistentBlobCache).FullName);
        }
    }
#pragma warning restore CA1812 // This class is only for linker.

    /// <summary>
    /// This attribute is only present to mark classes as preserved in the Linker.
    /// It also serves as documentation that those classes are needed for some
    /// reason even if they look unused to the linker.
    /// </summary>
#pragma warning disable CA1813 // Avoid unsealed attributes
    public class PreserveAttribute : Attribute
#pragma warning restore CA1813 // Avoid unsealed attributes
    {
        /// <summary>
        /// Parameterless so the attribute can be applied bare, as on LinkerPreserve.
        /// </summary>
        public PreserveAttribute()
        { }
    }
}
