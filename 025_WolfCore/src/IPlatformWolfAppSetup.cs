/*
 * Platform hooks that set up the app, and that delete or corrupt its local database and caches.
 */
using System.Threading.Tasks;

namespace Wolf.Core
{
    public interface IPlatformWolfAppSetup
    {
        Task SetupWolfApp();
        void NukeSQLDB();
        void NukeSecureCacheDir();
        void CorruptLocalCache();
        void CorruptSecureCache();
    }
}
