/*
 * Shows a tablet dialog that confirms removing a user. OnViewCreated sets the title, description
 * and uppercase button labels. It binds the avatar, name and username to the view model's wrapped
 * values. It binds Remove to RemoveUser and Cancel to CloseViewModel.
 */
using System;
using Android.Views;
using Shire.Android.Controls;
using Wolf.Android.Controls;
using Wolf.Core.ViewModels.Settings.ManageAccounts;
using Android.OS;
using Android.Widget;
using Shire.Core.ShireMvx;
using Wolf.Android.Views.Dialogs;
using MvvmCross.Binding.BindingContext;
using Wolf.Core.Resources;

namespace Wolf.Android.Views.Settings.ManageAccounts.Tablet
{
    /// <summary>
    /// Registers this dialog as the view for RemoveAccountViewModel on tablets.
    /// </summary>
    [Platform(PlatformAttribute.FormFactorType.Tablet, typeof(RemoveAccountViewModel))]
    public class RemoveAccountView : BaseDialogFragment<RemoveAccountViewModel>
    {
        protected override int LayoutId => Resource.Layout.RemoveAccountDialogTablet;

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            var title = view.FindViewById<FenrevioTextView>(Resource.Id.tv_title);
            title.Text = AppStrings.settings_remove;
            var description = view.FindViewById<FenrevioTextView>(Resource.Id.tv_description);
            description.Text = AppStrings.settings_remove_user_description;
            var avatar = view.FindViewById<AvatarImage>(Resource.Id.userAvatar);
            var userName = view.FindViewById<FenrevioTextView>(Resource.Id.userName);
            var userUsername = view.FindViewById<FenrevioTextView>(Resource.Id.userUsername);
            var remove = view.FindViewById<TypefaceButton>(Resource.Id.remove);
            var cancel = view.FindViewById<TypefaceButton>(Resource.Id.cancel);

            // ToUpper uses the current culture, so the labels are uppercased by the device
            // locale's rules.
            remove.Text = AppStrings.settings_remove.ToUpper();
            cancel.Text = AppStrings.cancel.ToUpper();

            var set = this.CreateBindingSet<RemoveAccountView, RemoveAccountViewModel>();

            // These paths go through .Value, so each view updates when the wrapped Value changes,
            // not only when the wrapper is replaced.
            set.Bind(avatar).For(x => x.User).To(vm => vm.UserForAvatar.Value);
            set.Bind(userName).For(x => x.Text).To(vm => vm.Name.Value);
            set.Bind(userUsername).For(x => x.Text).To(vm => vm.Username.Value);
            set.Bind(remove).For(Shire.Android.Controls.MvxBindingHelpers.ClickEvent(remove)).To(vm => vm.RemoveUser);
            set.Bind(cancel).For(Shire.Android.Controls.MvxBindingHelpers.ClickEvent(cancel)).To(vm => vm.CloseViewModel);

            set.Apply();
        }

        /// <summary>
        /// This override is empty, so base CleanUp is not called, unlike the other views here,
        /// which call base first.
        /// </summary>
        protected override void CleanUp()
        {
            
        }
    }
}
