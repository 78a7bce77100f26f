// Stand-in for MvvmCross 5.x MvvmCross.Plugins.WebBrowser.PluginLoader: loads the WebBrowser plugin's platform part.
using MvvmCross.Platform.Plugins;

namespace MvvmCross.Plugins.WebBrowser
{
    public class PluginLoader : MvxPlatformPluginLoader<PluginLoader>
    {
        public static readonly PluginLoader Instance = new PluginLoader();
    }
}
