// Stand-in for MvvmCross 5.x MvvmCross.Plugins.Location.PluginLoader: loads the Location plugin's platform part.
using MvvmCross.Platform.Plugins;

namespace MvvmCross.Plugins.Location
{
    public class PluginLoader : MvxPlatformPluginLoader<PluginLoader>
    {
        public static readonly PluginLoader Instance = new PluginLoader();
    }
}
