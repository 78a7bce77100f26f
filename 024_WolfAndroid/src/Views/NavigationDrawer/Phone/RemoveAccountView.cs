/*
 * An account-removal screen that shows the user's avatar and names above an explanation, with a
 * toolbar action that triggers removal. SetupView fills the fixed texts from AppStrings, looks up
 * the views and binds them to RemoveAccountViewModel in one binding set. The toolbar back button
 * runs CloseViewModel and the toolbar's next text runs RemoveUser.
 */
using System;

using Android.App;
using Android.Content.PM;
using Android.OS;
using MvvmCross.Binding.BindingContext;
using Shire.Android.Controls;
using Wolf.Android.Controls;
using Wolf.Core.Resources;
using Wolf.Core.ViewModels.NavigationDrawer;

namespace Wolf.Android.Views.NavigationDrawer.Phone
{
    /// <summary>
    /// Declaring orientation, screen size and keyboard changes as handled keeps this activity and its bindings
    /// alive on rotation instead of recreating it.
    /// </summary>
    [Activity(Theme = "@style/SettingsTheme", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.KeyboardHidden)]
    [Shire.Core.ShireMvx.PlatformAttribute(Shire.Core.ShireMvx.PlatformAttribute.FormFactorType.Mobile, typeof(RemoveAccountViewModel))]
    public class RemoveAccountView : BaseActivity<RemoveAccountViewModel>
    {
        protected override int LayoutResId => Resource.Layout.remove_account_view;

        protected override void SetupView()
        {
            // Runs the base setup first, before any Toolbar member or view below is touched.
            base.SetupView();
            Toolbar.TitleTextView.Text = AppStrings.settings_remove_account;
            // The action label is upper-cased at runtime from the shared string, so the resource
            // text itself keeps its normal casing.
            Toolbar.NextTextView.Text = AppStrings.settings_remove.ToUpper();
            // The next slot is made visible explicitly here so the remove action can be seen and
            // tapped.
            Toolbar.NextTextView.Visibility = global::Android.Views.ViewStates.Visible;
            FindViewById<FenrevioTextView>(Resource.Id.settings_remove_user_description).Text = AppStrings.settings_remove_user_description;

            var avatar = FindViewById<AvatarImage>(Resource.Id.user_profile_avatar);
            var username = FindViewById<FenrevioTextView>(Resource.Id.settings_username);
            var fullname = FindViewById<FenrevioTextView>(Resource.Id.settings_fullname);

            // Bindings only take effect when Apply is called; the using block disposes the set
            // afterwards.
            using (var set = this.CreateBindingSet<RemoveAccountView, RemoveAccountViewModel>())
            {
                set.Bind(Toolbar.BackButton).For(MvxBindingHelpers.ClickEvent(Toolbar.BackButton)).To(vm => vm.CloseViewModel);
                set.Bind(avatar).For(x => x.User).To(vm => vm.UserForAvatar);
                set.Bind(username).For(x => x.Text).To(vm => vm.Name);
                set.Bind(fullname).For(x => x.Text).To(vm => vm.Username);
                // Tapping the toolbar action runs RemoveUser directly; this view shows no
                // confirmation step before it.
                set.Bind(Toolbar.NextTextView).For(MvxBindingHelpers.ClickEvent(Toolbar.NextTextView)).To(vm => vm.RemoveUser);
                set.Apply();
            }
        }

        /// <summary>
        /// Adds no teardown of its own and only calls the base implementation.
        /// </summary>
        protected override void CleanUp()
        {
            base.CleanUp();
        }
    }
}
