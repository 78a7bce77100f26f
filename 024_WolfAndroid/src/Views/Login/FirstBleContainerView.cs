/*
 * Hosts FirstBleContainerViewModel in a plain activity using its own layout resource. It applies
 * an empty binding set, ignores fragments passed to AddFragment and implements IDismissible with a
 * Dismiss that does nothing.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using MvvmCross.Platform.Core;
using Shire.Android;
using Shire.Android.ShireMvx;
using MvvmCross.Binding.Droid.BindingContext;
using Android.Runtime;
using MvvmCross.Binding.BindingContext;
using Shire.Android.Controls;
using Wolf.Core.Resources;
using Wolf.Core.ViewModels;
using Wolf.Core.ViewModels.Login;
using Shire.Core.ShireMvx;

namespace Wolf.Android.Views.Login
{
    /// <summary>
    /// AdjustResize shrinks the window for the soft keyboard, and the listed configuration changes,
    /// including orientation, keep the same activity instance.
    /// </summary>
    [Activity(Theme = "@style/LightNoActionBarTheme",
        ConfigurationChanges = ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.UiMode | ConfigChanges.ScreenSize,
        WindowSoftInputMode = SoftInput.AdjustResize)]
    public class FirstBleContainerView : BaseActivity<FirstBleContainerViewModel>, IDismissible
    {
        protected override int LayoutResId => Resource.Layout.FirstBleContainerView;

        /// <summary>
        /// Helper method to setup the activity.  Should be called after SetContentView()
        /// </summary>
        protected override void SetupView()
        {
            base.SetupView();

            var set = this.CreateBindingSet<FirstBleContainerView, FirstBleContainerViewModel>();

            set.Apply();
        }

        /// <summary>
        /// Clean up any resources here
        /// </summary>
        protected override void CleanUp()
        {
            base.CleanUp();
        }

        /// <summary>
        /// Because this override is empty, fragments handed to this method are never added by this
        /// activity.
        /// </summary>
        protected override void AddFragment(ShireFragment fragment)
        {
            // no-op.
        }

        #region IDismissible implementation
        public void Dismiss()
        {
            
        }
        #endregion
    }
}
