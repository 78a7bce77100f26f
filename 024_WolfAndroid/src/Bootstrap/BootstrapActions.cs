/*
 * Declares empty subclasses of the MvvmCross plugin bootstrap action, one for each of five plugin
 * loaders: field binding, method binding, visibility, web browser and messenger. None of these
 * classes has a body. Each one only names its loader type through the generic base class.
 */
using MvvmCross.Plugins.FieldBinding;
using MvvmCross.Plugins.MethodBinding;
using MvvmCross.Plugins.Visibility;
using MvvmCross.Plugins.WebBrowser;

namespace Wolf.Android.Bootstrap
{
	public class FieldBindingPluginBootstrap
		: MvvmCross.Platform.Plugins.MvxPluginBootstrapAction<MvvmCross.Plugins.FieldBinding.PluginLoader>
	{}

	public class MethodBindingPluginBootstrap
		: MvvmCross.Platform.Plugins.MvxPluginBootstrapAction<MvvmCross.Plugins.MethodBinding.PluginLoader>
	{ }

	public class VisibilityPluginBootstrap 
		: MvvmCross.Platform.Plugins.MvxPluginBootstrapAction<MvvmCross.Plugins.Visibility.PluginLoader>
	{}

	public class WebBrowserPluginBootstrap 
		: MvvmCross.Platform.Plugins.MvxPluginBootstrapAction<MvvmCross.Plugins.WebBrowser.PluginLoader>
	{}

	public class MessengerPluginBootstrap
		: MvvmCross.Platform.Plugins.MvxPluginBootstrapAction<MvvmCross.Plugins.Messenger.PluginLoader>
	{}
}
