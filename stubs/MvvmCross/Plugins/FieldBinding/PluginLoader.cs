// Stand-in for MvvmCross 5.x MvvmCross.Plugins.FieldBinding.PluginLoader: the bindable fields (INC/NC) need no
// platform part here - the binding source paths read them (MvxSourcePath) - so loading has nothing to add.
using MvvmCross.Platform.Plugins;

namespace MvvmCross.Plugins.FieldBinding
{
    public class PluginLoader : IMvxPluginLoader
    {
        public static readonly PluginLoader Instance = new PluginLoader();

        public void EnsureLoaded()
        {
        }
    }
}
