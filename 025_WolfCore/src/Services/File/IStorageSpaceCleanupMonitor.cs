using System.Threading.Tasks;
using Shire.Core.Source.Util.SystemResources;

namespace Wolf.Core.Services.File
{
    /// <summary>
    /// Cleanup runs in response to a DiskSpaceEvent raised by the platform.
    /// </summary>
    public interface IStorageSpaceCleanupMonitor
    {
        /// <summary>
        /// Cleans up the application storage.
        /// </summary>
        /// <returns>A task.</returns>
        Task CleanupStorage(DiskSpaceEvent diskSpaceEvent);
    }
}
