/*
 * Fetches the three update manifests, for console apps, brainboard and system firmware, each with
 * a flag to use a fallback source instead.
 */
using System.Threading.Tasks;
using fenreVio.Api.DataObjects;

namespace Shire.Core.BuiltIn.UpdateCheck
{
    public interface IUpdateManifestSource
    {
        Task<ConsoleAppsUpdates> GetConsoleAppsManifest(bool useFallback = false);
        Task<BrainboardUpdate> GetBrainboardManifest(bool useFallback = false);
        Task<AndroidFirmwareUpdate> GetSystemFirmwareManifest(bool useFallback = false);
    }
}
