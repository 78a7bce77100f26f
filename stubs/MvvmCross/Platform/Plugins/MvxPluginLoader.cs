// Stand-in for MvvmCross 5.x plugin loaders whose work is done by a platform plugin: EnsureLoaded asks the
// plugin manager to load the platform plugin registered (or found) for the loader.
using MvvmCross.Platform.Platform;

namespace MvvmCross.Platform.Plugins
{
    public abstract class MvxPlatformPluginLoader<TLoader> : IMvxPluginLoader where TLoader : IMvxPluginLoader
    {
        public void EnsureLoaded()
        {
            if (Mvx.TryResolve(out IMvxPluginManager manager))
                manager.EnsurePlatformAdaptionLoaded<TLoader>();
            else
                MvxTrace.Trace(MvxTraceLevel.Warning, "mvx", "No plugin manager: {0} not loaded", typeof(TLoader).FullName);
        }
    }
}
