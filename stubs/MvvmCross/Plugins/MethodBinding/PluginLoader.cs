// Stand-in for MvvmCross 5.x MvvmCross.Plugins.MethodBinding.PluginLoader: binding to a view-model method (as a
// command) needs no platform part here - the binding source paths do it (MvxSourcePath) - so loading has nothing
// to add.
using MvvmCross.Platform.Plugins;

namespace MvvmCross.Plugins.MethodBinding
{
    public class PluginLoader : IMvxPluginLoader
    {
        public static readonly PluginLoader Instance = new PluginLoader();

        public void EnsureLoaded()
        {
        }
    }
}
