// Stand-in for MvvmCross 5.x MvvmCross.Plugins.Visibility.PluginLoader: loads the Visibility plugin's platform part.
using MvvmCross.Platform.Plugins;

namespace MvvmCross.Plugins.Visibility
{
    public class PluginLoader : MvxPlatformPluginLoader<PluginLoader>
    {
        public static readonly PluginLoader Instance = new PluginLoader();
    }
}
