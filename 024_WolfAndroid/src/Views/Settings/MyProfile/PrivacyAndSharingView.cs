/*
 * Builds the privacy and sharing settings screen, binding two switches and an error message to the
 * view model. Both switches are checked two-way and disabled while the view model is initiating,
 * and their clicks go to separate commands. The social posting row is set up and then hidden.
 * CleanUp disposes the switches after the base cleanup has run.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using Shire.Android.Controls;
using Shire.Android.Converters;
using Shire.Core.Converters;
using Wolf.Android.Controls;
using Wolf.Core.Controls;
using Wolf.Core.Resources;
using Wolf.Core.ViewModels;
using Wolf.Core.ViewModels.Settings.MyProfile;

namespace Wolf.Android.Views.Settings.MyProfile
{
    [Activity (Theme = "@style/SettingsTheme.Light", ConfigurationChanges = ActivityConfigChanges) ]
    public class PrivacyAndSharingView : BaseActivity<PrivacyAndSharingViewModel>
    {
        SettingsSwitchItem shareWorkoutsSwitch;
        SettingsSwitchItem privateAccountSwitch;

        protected override int  LayoutResId => Resource.Layout.PrivacyAndSharing;

        protected override void SetupView ()
        {
            base.SetupView ();

            Toolbar.TitleText = AppStrings.settings_myprofile_privacyandsharing;
            var bindingSet = this.CreateBindingSet<PrivacyAndSharingView, PrivacyAndSharingViewModel> ();

            // The toolbar back button runs CloseViewModel.
            bindingSet.Bind (Toolbar.BackButtonView).For (v => v.ClickEvent ()).To (vm => vm.CloseViewModel);

            var socialPostingItem = FindViewById<SettingsItem> (Resource.Id.socialPostingItem);
            socialPostingItem.Title = AppStrings.settings_myprofile_socialposting;
            bindingSet.Bind (socialPostingItem).For (v => v.ClickEvent ()).To (vm => vm.OpenSocialPostingScreen);
            // The row is titled and bound to a command but is then set to Gone, so it is never
            // shown.
            socialPostingItem.Visibility = global::Android.Views.ViewStates.Gone;

            shareWorkoutsSwitch = FindViewById<SettingsSwitchItem> (Resource.Id.shareWorkoutsSwitch);
            shareWorkoutsSwitch.Title = AppStrings.settings_myprofile_autoshareworkouts;
            bindingSet.Bind (shareWorkoutsSwitch)
                      .For (x => x.IsChecked)
                      .To (vm => vm.AutoShareWorkouts);
            // NegateBoolValueConverter inverts IsInitiating so the switch is disabled while
            // initiating. OneWay keeps changes to Enabled from being written back to the view
            // model.
            bindingSet.Bind (shareWorkoutsSwitch)
                      .For (x => x.Enabled)
                      .To (vm => vm.IsInitiating)
                      .WithConversion (new NegateBoolValueConverter (), null)
                      .OneWay ();
            // Besides the IsChecked binding, each click also runs its own command,
            // AutoShareWorkoutsClicked here.
            bindingSet.Bind(shareWorkoutsSwitch).For(x => x.ClickEvent()).To(vm => vm.AutoShareWorkoutsClicked);

            privateAccountSwitch = FindViewById<SettingsSwitchItem> (Resource.Id.privateAccountSwitch);
            privateAccountSwitch.Title = AppStrings.settings_myprofile_privateaccount;
            bindingSet.Bind (privateAccountSwitch)
                      .For (x => x.IsChecked)
                      .To (vm => vm.PrivateAccount);
            bindingSet.Bind (privateAccountSwitch)
                      .For (x => x.Enabled)
                      .To (vm => vm.IsInitiating)
                      .WithConversion (new NegateBoolValueConverter (), null)
                      .OneWay ();

            bindingSet.Bind(privateAccountSwitch).For(x => x.ClickEvent()).To(vm => vm.PrivateAccountClicked);
            // The activity's "Message" property receives the result of converting
            // FailedSettingsUpdate, with settings_sync_error passed as the converter parameter.
            bindingSet.Bind (this)
                      .For ("Message")
                      .To (vm => vm.FailedSettingsUpdate)
                      .WithConversion (new ErrorBoolToMessageValueConverter (), AppStrings.settings_sync_error);

            bindingSet.Apply ();
        }

        /// <summary>
        /// The switches are disposed and set to null after the base cleanup, so later calls find
        /// null fields and the ?. guards skip them.
        /// </summary>
        protected override void CleanUp ()
        {
            base.CleanUp ();
            shareWorkoutsSwitch?.Dispose ();
            shareWorkoutsSwitch = null;
            privateAccountSwitch?.Dispose ();
            privateAccountSwitch = null;
        }
    }
}
