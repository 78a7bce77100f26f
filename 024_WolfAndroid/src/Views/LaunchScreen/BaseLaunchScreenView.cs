/*
 * Base class for launch screens. Navigation starts when ShouldNavigate is set to true. It first
 * reports the device's ADB and developer-settings state to analytics, then passes any external
 * link to the view model's navigation.
 */
using Android.Provider;
using MvvmCross.Platform;
using Shire.Core.Services;
using Wolf.Core.Analytics;
using Wolf.Core.ViewModels.LaunchScreen;
using fenreVio.Logger;

namespace Wolf.Android.Views.LaunchScreen
{
    public class BaseLaunchScreenView<T> : BaseActivity<T>
        where T : LaunchScreenViewModel
    {
        protected override int LayoutResId
        {
            get
            {
                return 0;
            }
        }

        private bool shouldNavigate = false;
        /// <summary>
        /// The setter navigates on every true write, including repeated ones. A false write only
        /// stores the value.
        /// </summary>
        public bool ShouldNavigate
        {
            get
            {
                return this.shouldNavigate;
            }
            set
            {
                this.shouldNavigate = value;
                if (this.shouldNavigate)
                {
                    this.NavigateToNextScreen();
                }
            }
        }

        private const string Tag = "LaunchScreen";
        private void NavigateToNextScreen()
        {
            if (Mvx.TryResolve(out IWolfAnalytics wolfAnalytics))
            {
                // Each global setting reads 0 when it is missing, and any non-zero value counts as
                // enabled.
                int adbEnabled = global::Android.Provider.Settings.Global.GetInt(this.ContentResolver, global::Android.Provider.Settings.Global.AdbEnabled, 0);
                int developmentEnabled = global::Android.Provider.Settings.Global.GetInt(this.ContentResolver, global::Android.Provider.Settings.Global.DevelopmentSettingsEnabled, 0);
                Log.Trace(Tag, "Sending ADB report");
                wolfAnalytics.ReportAdbInfo(adbEnabled != 0, developmentEnabled != 0);
            }

            // The analytics report above is sent even when the view model is null and navigation
            // is abandoned.
            if (this.ViewModel == null)
            {
                Log.Error(Tag, this.GetType().Name + " - ViewModel is null while attempting NavigateToNextScreen");
                return;
            }

            // Stays null when no app-linking service is registered, so the view model navigates
            // without an external URI.
            string uriString = null;
            if (Mvx.TryResolve(out IAppLinking appLinking))
            {
                uriString = appLinking.ExternalUriString;
            }

            this.ViewModel.NavigateToNextScreen(uriString);
        }
    }
}
