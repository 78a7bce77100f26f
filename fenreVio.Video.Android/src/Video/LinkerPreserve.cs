/*
 * Names SQLitePersistentBlobCache in a static constructor that throws, so first use of
 * LinkerPreserve raises a TypeInitializationException wrapping one whose message is that type's
 * full name.
 */
using Akavache.Sqlite3;
using System;
using System.Reactive.Linq;
using System.Reactive;
using System.Reactive.Threading.Tasks;
using System.Reactive.Concurrency;
using RefitInternalGenerated;

namespace fenreVio.Video
{
    /// <summary>
    /// Binds to this namespace's PreserveAttribute, which outranks the imported
    /// RefitInternalGenerated one.
    /// </summary>
    [Preserve]
    public static class LinkerPreserve
    {
        static LinkerPreserve()
        {
            throw new Exception(typeof (SQLitePersistentBlobCache).FullName);
        }
    }

    public class PreserveAttribute : System.Attribute
    {
    }
}
