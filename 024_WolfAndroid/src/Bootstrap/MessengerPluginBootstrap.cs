namespace Wolf.Android.Bootstrap
{
	/// <summary>
	/// Loads the messenger plugin during setup: the settings screen and the music widgets and view models resolve
	/// IMvxMessenger.
	/// </summary>
	public class MessengerPluginBootstrap
		: MvvmCross.Platform.Plugins.MvxPluginBootstrapAction<MvvmCross.Plugins.Messenger.PluginLoader>
	{}
}
