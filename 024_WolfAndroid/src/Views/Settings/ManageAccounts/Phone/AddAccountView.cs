/*
 * Phone screen for inviting a user, tied by the PlatformAttribute to AddAccountPhoneViewModel on
 * the phone form factor. It sets fixed texts, then binds the toolbar back button to
 * CloseViewModel, the send button to InviteUserCmd, the email field to InviteText and a toast
 * message to the activity.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Google.Android.Material.TextField;

using Android.Views;
using Shire.Core.ShireMvx;
using Wolf.Core.ViewModels.Settings.ManageAccounts;
using Wolf.Core.Resources;
using Wolf.Android.Controls;
using Shire.Android.Controls;
using MvvmCross.Binding.BindingContext;

namespace Wolf.Android.Views.Settings.ManageAccounts.Phone
{
    [Activity(Theme = "@style/SettingsTheme.Light", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.KeyboardHidden | ConfigChanges.Keyboard | ConfigChanges.UiMode)]
    [Platform(PlatformAttribute.FormFactorType.Phone, typeof(AddAccountPhoneViewModel))]
    public class AddAccountView : BaseActivity<AddAccountPhoneViewModel>
    {
        protected override int LayoutResId => Resource.Layout.view_add_account_layout;

        protected override void SetupView()
        {
            base.SetupView();

            var description = FindViewById<FenrevioTextView>(Resource.Id.description);
            var editText = FindViewById<TextInputLayout>(Resource.Id.email);
            editText.Hint = AppStrings.settings_add_user_hint;
            Toolbar.TitleText = AppStrings.settings_add_user_title_phone;

            Toolbar.RightTextButton.Text = AppStrings.send.ToUpper();
            description.Text = AppStrings.settings_add_user_description;
            var set = this.CreateBindingSet<AddAccountView, AddAccountPhoneViewModel>();
            set.Bind(Toolbar.BackButtonView).For(Toolbar.BackButtonView.ClickEvent()).To(vm => vm.CloseViewModel);
            set.Bind(Toolbar.RightTextButton).For(Toolbar.RightTextButton.ClickEvent()).To(vm => vm.InviteUserCmd);
            // The binding targets the EditText inside the TextInputLayout, because TextInputLayout
            // is a container and the typed text lives in its child EditText.
            set.Bind(editText.EditText).For(x => x.Text).To(vm => vm.InviteText);
            // "Message" is a string target resolved at runtime on this activity, so renaming that
            // property breaks the toast binding without a compile error.
            set.Bind(this).For("Message").To(vm => vm.ToastMessage);
            set.Apply();
        }
    }
}
