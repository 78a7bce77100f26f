/*
 * Full-screen web view for choosing an upgrade, drawn in black with white status text.
 */
using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Views;

using Wolf.Core.ViewModels.Onboarding;

namespace Wolf.Android.Views.Onboarding
{
    [Activity(Theme = "@style/LightNoActionBarTheme",
              ConfigurationChanges = THEME_CONFIG_CHANGES)]
    public class PFUpgradeSelectView : BaseFullScreenWebViewView<PFUpgradeSelectViewModel>
    {
        protected override StatusTextColorOptions StatusTextColor => StatusTextColorOptions.White;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // Fitting system windows keeps the content clear of the status and navigation bars.
            MainLayout.SetFitsSystemWindows(true);
            MainLayout.SetBackgroundColor(Color.Black);
        }

        /// <summary>
        /// Back runs the view model's cancel command instead of just finishing the activity.
        /// </summary>
        public override void OnBackPressed()
        {
            ViewModel.CancelCommand.Execute(null);
        }
    }
}
