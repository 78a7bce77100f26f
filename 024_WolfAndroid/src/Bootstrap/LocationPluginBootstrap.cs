/*
 * Registers the fused Android location plugin with MvvmCross's plugin loader through a bootstrap
 * action.
 */
using MvvmCross.Plugins.Location;
using MvvmCross.Plugins.Location.Fused.Droid;
using MvvmCross.Platform.Plugins;

namespace Wolf.Android.Bootstrap
{
	public class LocationPluginBootstrap
		: MvxLoaderPluginBootstrapAction<PluginLoader, MvvmCross.Plugins.Location.Fused.Droid.Plugin>
	{
	}
}
