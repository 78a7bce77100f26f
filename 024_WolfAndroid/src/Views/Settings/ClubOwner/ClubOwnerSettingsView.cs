/*
 * A landscape, tablet-form-factor activity for club owner settings. It reuses PrimarySettingsView:
 * its own binding set and Android binding context go to SetupBindings, and the set is applied once
 * that call returns.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using Shire.Android;
using Shire.Android.Controls;
using Shire.Android.Converters;
using Shire.Core.ShireMvx;
using Wolf.Core.Controls;
using Wolf.Android.Controls;
using Wolf.Core;
using Wolf.Core.ViewModels.Settings.ClubOwner;

namespace Wolf.Android.Views.Settings.ClubOwner
{
    [Activity(Theme = "@style/SettingsTheme.Light", ScreenOrientation = ScreenOrientation.Landscape, ConfigurationChanges = ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.UiMode | ConfigChanges.ScreenSize)]
    [PlatformAttribute(PlatformAttribute.FormFactorType.Tablet, typeof(ClubOwnerSettingsViewModel))]
    public class ClubOwnerSettingsView : PrimarySettingsView<ClubOwnerSettingsViewModel>
    {
        protected override int LayoutResId => Resource.Layout.ClubOwnerSettingsView_Phone;

        protected override string TitleText => Wolf.Core.Resources.AppStrings.club_owner_settings;

        protected override void SetupView()
        {
            base.SetupView();

            var bindingSet = this.CreateBindingSet<ClubOwnerSettingsView, ClubOwnerSettingsViewModel>();

            // The as cast gives null when BindingContext does not implement
            // IMvxAndroidBindingContext. That value is passed on unchanged.
            var bindingContext = BindingContext as MvvmCross.Binding.Droid.BindingContext.IMvxAndroidBindingContext;
            SetupBindings(bindingContext, bindingSet);

            // Applied after SetupBindings, so every binding that call adds to the set takes effect
            // together.
            bindingSet.Apply();
        }
    }
}
