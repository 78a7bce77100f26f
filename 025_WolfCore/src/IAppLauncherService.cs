/*
 * Opens another app, given either as a name string or as a LaunchableApp.
 */
namespace Wolf.Core
{
    public interface IAppLauncherService
    {
        void LaunchApp(string appString);
        void LaunchApp(LaunchableApp app);
    }
}
