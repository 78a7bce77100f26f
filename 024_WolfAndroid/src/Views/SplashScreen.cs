using Android.App;
using Android.Content.PM;
using MvvmCross.Droid.Views;

namespace Wolf.Android.Views
{
    /// <summary>
    /// The launcher activity: runs the MvvmCross setup (Setup, then Wolf.Core.App) and starts the app once it is done.
    /// The launch screen that follows inflates no layout either, so none is shown here.
    /// </summary>
    [Activity(MainLauncher = true, NoHistory = true, ScreenOrientation = ScreenOrientation.Unspecified)]
    public class SplashScreen : MvxSplashScreenActivity
    {
        public SplashScreen() : base(NoContent)
        {
        }
    }
}
