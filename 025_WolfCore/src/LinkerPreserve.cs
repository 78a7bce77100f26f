/*
 * Holds a compile-time reference to Akavache's SQLite blob cache type; any access to this class
 * throws.
 */
using System;
using Wolf.Core;
using Splat;

namespace Wolf.Core
{
    [Preserve]
    public static class LinkerPreserve
    {
        static LinkerPreserve()
        {
            throw new Exception(typeof(Akavache.Sqlite3.SQLitePersistentBlobCache).FullName);
        }
    }
}
