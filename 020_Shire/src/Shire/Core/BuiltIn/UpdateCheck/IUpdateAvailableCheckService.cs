/*
 * Checks for updates; the full check can report progress per UpdateType and allow downgrades,
 * while the short one only answers whether any updates exist.
 */
using System;
using System.Threading.Tasks;

namespace Shire.Core.BuiltIn.UpdateCheck
{
    public interface IUpdateAvailableCheckService
    {
        Task<UpdateCheckResult> GetAvailableUpdates(bool enableDowngrade, bool useFallback, IProgress<UpdateType> progress = null);
        Task<bool> GetAreUpdatesAvailable(bool useFallback = false);
    }
}
