// Stand-in for the Android halves of three MvvmCross 5.x plugins: MvvmCross.Plugins.Visibility.Droid (Android's
// visibility, ViewStates, for the Visibility converters), MvvmCross.Plugins.Location.Fused.Droid (the fused
// location watcher: there is no location service here, so a started watch gets no fix) and
// MvvmCross.Plugins.WebBrowser.Droid (a web page opened as a VIEW intent from the top activity, for the browser).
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

namespace MvvmCross.Plugins.WebBrowser.Droid
{
    public class MvxWebBrowserTask : IMvxWebBrowserTask
    {
        public void ShowWebPage(string url)
        {
            var activity = Mvx.Resolve<MvvmCross.Platform.Droid.Platform.IMvxAndroidCurrentTopActivity>().Activity;
            if (activity == null)
            {
                MvvmCross.Platform.Platform.MvxTrace.Trace(MvvmCross.Platform.Platform.MvxTraceLevel.Warning, "mvx", "No top activity to open {0}", url);
                return;
            }
            // the activity checks that an app takes the intent (here none does: no browser is installed)
            activity.RunOnUiThread(() => activity.StartActivity(new Android.Content.Intent(Android.Content.Intent.ActionView, Android.Net.Uri.Parse(url))));
        }
    }

    public class Plugin : IMvxPlugin
    {
        public void Load()
        {
            Mvx.RegisterSingleton<IMvxWebBrowserTask>(new MvxWebBrowserTask());
        }
    }
}
