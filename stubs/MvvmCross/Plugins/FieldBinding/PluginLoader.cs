// Stand-in for MvvmCross 5.x MvvmCross.Plugins.FieldBinding.PluginLoader: loads the FieldBinding plugin's platform part.
using MvvmCross.Platform.Plugins;

namespace MvvmCross.Plugins.FieldBinding
{
    public class PluginLoader : MvxPlatformPluginLoader<PluginLoader>
    {
        public static readonly PluginLoader Instance = new PluginLoader();
    }
}
