/*
 * Launches another app either from a raw string or from a LaunchableApp value.
 */
namespace Shire.Core.Services
{
    public enum LaunchableApp
    {
        WifiSettings,
        BleSettings,
        Settings,
        EruUpdate,
        /// <summary>
        /// Eru shares EruUpdate's value, so the two cannot be told apart at runtime.
        /// </summary>
        Eru = EruUpdate
    }

    public interface IAppLauncherService
    {
        void LaunchApp(string appString);
        void LaunchApp(LaunchableApp app);
    }
}
