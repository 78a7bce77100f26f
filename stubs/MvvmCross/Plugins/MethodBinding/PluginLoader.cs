// Stand-in for MvvmCross 5.x MvvmCross.Plugins.MethodBinding.PluginLoader: loads the MethodBinding plugin's platform part.
using MvvmCross.Platform.Plugins;

namespace MvvmCross.Plugins.MethodBinding
{
    public class PluginLoader : MvxPlatformPluginLoader<PluginLoader>
    {
        public static readonly PluginLoader Instance = new PluginLoader();
    }
}
