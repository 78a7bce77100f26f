using System;
using Akavache.Sqlite3;
using Akavache;
using System.Linq;

namespace fenreVio.Video.Android
{
    // Linking might strip away code from the target assembly unless it is being referenced
    // by other code in the target assembly. This attribute helps to prevent linking issues.
    [Preserve]
    public static class LinkerPreserve
    {
        /// <summary>
        /// Referencing the SQLite cache type keeps the linker from stripping it. The constructor
        /// throws if it ever runs, so the class must never be used at runtime.
        /// </summary>
        static LinkerPreserve()
        {
            throw new Exception(typeof(SQLitePersistentBlobCache).FullName);
        }
    }

    /// <summary>
    /// Only the attribute's name matters to the linker, so it needs no members.
    /// </summary>
    public class PreserveAttribute : Attribute
    {
        public PreserveAttribute() { }
    }
}
