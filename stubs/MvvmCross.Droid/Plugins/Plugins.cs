// Stand-in for the Android halves of two MvvmCross 5.x plugins: MvvmCross.Plugins.Visibility.Droid (Android's
// visibility, ViewStates, for the Visibility converters) and MvvmCross.Plugins.Location.Fused.Droid (the fused
// location watcher: there is no location service here, so a started watch gets no fix).
using Android.Views;
using MvvmCross.Platform;
using MvvmCross.Platform.Plugins;
using MvvmCross.Platform.UI;

namespace MvvmCross.Plugins.Visibility.Droid
{
    public class MvxDroidVisibility : IMvxNativeVisibility
    {
        public object ToNative(MvxVisibility visibility)
        {
            switch (visibility)
            {
                case MvxVisibility.Visible:
                    return ViewStates.Visible;
                case MvxVisibility.Hidden:
                    return ViewStates.Invisible;
                default:
                    return ViewStates.Gone;
            }
        }
    }

    public class Plugin : IMvxPlugin
    {
        public void Load()
        {
            Mvx.RegisterSingleton<IMvxNativeVisibility>(new MvxDroidVisibility());
        }
    }
}

namespace MvvmCross.Plugins.Location.Fused.Droid
{
    public class MvxAndroidFusedLocationWatcher : MvxLocationWatcher
    {
        protected override void PlatformSpecificStart(MvxLocationOptions options)
        {
        }

        protected override void PlatformSpecificStop()
        {
        }
    }

    public class Plugin : IMvxPlugin
    {
        public void Load()
        {
            Mvx.RegisterSingleton<IMvxLocationWatcher>(new MvxAndroidFusedLocationWatcher());
        }
    }
}
