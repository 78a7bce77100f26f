/*
 * Picks the first screen by platform, WelcomeViewModel on iOS and LaunchScreenViewModel on every
 * other OS, then makes sure the web browser and location plugins are loaded before the app starts.
 */
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using Wolf.Core.ViewModels.LaunchScreen;
using Wolf.Core.ViewModels.Onboarding;
using Acr.DeviceInfo;

namespace Wolf.Core
{
    public class App : MvxApplication
    {
        public override void Initialize()
        {
            if (DeviceInfo.Hardware.OS == OperatingSystemType.iOS)
            {
                RegisterAppStart<WelcomeViewModel>();
            }
            else
            {
                RegisterAppStart<LaunchScreenViewModel>();
            }

            MvvmCross.Plugins.WebBrowser.PluginLoader.Instance.EnsureLoaded();
            MvvmCross.Plugins.Location.PluginLoader.Instance.EnsureLoaded();
        }
    }
}
