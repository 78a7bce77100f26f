using System;
using Akavache.Sqlite3;

namespace Shire.Android
{
    //
    // This class is just a stub to avoid the linker from removing
    // types that we do not actually reference, but we need to keep.
    //
    // If we referenced these members from our own code, then the
    // linker/aot will not eliminate them (ie, if you are using -linksdk or -linkall)
    //
    [Preserve]
    public static class LinkerPreserve
    {
        /// <summary>
        /// The typeof reference keeps the linker from removing SQLitePersistentBlobCache. The
        /// constructor throws if this class is ever touched.
        /// </summary>
        static LinkerPreserve()
        {
            throw new Exception(typeof(SQLitePersistentBlobCache).FullName);
        }
    }

    public class PreserveAttribute : Attribute
    {
        public PreserveAttribute()
        {
        }
    }
}
