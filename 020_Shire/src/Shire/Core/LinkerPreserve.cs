using System;

namespace Shire.Core

{
    public class PreserveAttribute : Attribute
    {
    }

    /// <summary>
    /// The static constructor runs only on first use of the type, so the throw never fires unless
    /// something touches this class.
    /// </summary>
    [Preserve]
    public static class LinkerPreserve
    {
        /// <summary>
        /// The typeof reference keeps SQLitePersistentBlobCache visible to the linker; the
        /// exception merely gives that reference a use.
        /// </summary>
        static LinkerPreserve()
        {
            // We want the compiler to pre-compute the value of akavache's version of
            // types.. so that the [Preserve] attribute on SQLitePersistentBlobCache's ctor
            // won't be removed in release builds via the linker.
            throw new Exception(typeof(Akavache.Sqlite3.SQLitePersistentBlobCache).FullName);
        }
    }
}
