/*
 * Phone screen that confirms removing an account, selected for RemoveAccountViewModel through the
 * phone PlatformAttribute. It fills fixed texts and binds the avatar, name and email views to the
 * view model. It wires the toolbar back button to CloseViewModel and the uppercased remove button
 * to RemoveUser, all in one binding set applied at the end.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using Shire.Core.ShireMvx;
using MvvmCross.Binding.BindingContext;
using Wolf.Android.Controls;
using Shire.Android.Controls;
using Wolf.Core.ViewModels.Settings.ManageAccounts;
using Wolf.Core.Resources;

namespace Wolf.Android.Views.Settings.ManageAccounts.Phone
{
    [Activity(Theme = "@style/SettingsTheme.Light", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.KeyboardHidden | ConfigChanges.Keyboard | ConfigChanges.UiMode)]
    [Platform(PlatformAttribute.FormFactorType.Phone, typeof(RemoveAccountViewModel))]
    public class RemoveAccountView : BaseActivity<RemoveAccountViewModel>
    {
        protected override int LayoutResId => Resource.Layout.view_remove_account_layout;

        protected override void SetupView()
        {
            base.SetupView();
            Toolbar.TitleText = AppStrings.settings_remove_account;
            Toolbar.RightTextButton.Text = AppStrings.settings_remove.ToUpper();

            var description = FindViewById<FenrevioTextView>(Resource.Id.remove_description);
            description.Text = AppStrings.settings_remove_user_description;
            var avatar = FindViewById<AvatarImage>(Resource.Id.avatar);
            var nameTextView = FindViewById<FenrevioTextView>(Resource.Id.name);
            var emailTextView = FindViewById<FenrevioTextView>(Resource.Id.email);

            var set = this.CreateBindingSet<RemoveAccountView, RemoveAccountViewModel>();
            set.Bind(Toolbar.BackButtonView).For(Toolbar.BackButtonView.ClickEvent()).To(vm => vm.CloseViewModel);

            // Each path goes through a .Value member, so these views follow the inner Value of
            // UserForAvatar, Name and Username rather than those members themselves.
            set.Bind(avatar).For(x => x.User)
                .To(vm => vm.UserForAvatar.Value);

            set.Bind(nameTextView).For(x => x.Text)
                .To(vm => vm.Name.Value);

            set.Bind(emailTextView).For(x => x.Text)
                .To(vm => vm.Username.Value);

            // The remove command is wired last, but like the other bindings it only becomes active
            // when Apply runs.
            set.Bind(Toolbar.RightTextButton).For(Toolbar.RightTextButton.ClickEvent()).To(vm => vm.RemoveUser);
            set.Apply();
        }
    }
}
