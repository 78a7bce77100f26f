/*
 * Shows the tablet confirmation dialog for removing an account. OnViewCreated sets the fixed
 * title, description and uppercase button labels from AppStrings. It then binds the avatar to
 * UserForAvatar and the two text lines to Name and Username, so the dialog displays whichever user
 * the view model holds. The remove button runs RemoveUser and the cancel button runs
 * CloseViewModel.
 */
using System;
using Android.Views;
using MvvmCross.Binding.BindingContext;
using Wolf.Core.ViewModels.NavigationDrawer;
using Wolf.Android.Controls;
using Wolf.Core.Resources;
using Shire.Core.ShireMvx;
using Android.Support.Design.Widget;
using Shire.Android.Controls;

namespace Wolf.Android.Views.NavigationDrawer.Tablet
{
    [Platform(Shire.Core.ShireMvx.PlatformAttribute.FormFactorType.Tablet, typeof(RemoveAccountViewModel))]
    public class RemoveAccountView : BaseDialogFragment<RemoveAccountViewModel>
    {
        protected override int LayoutId
        {
            get { return Resource.Layout.RemoveAccountView; }
        }

        public override void OnViewCreated(View view, global::Android.OS.Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            view.FindViewById<FenrevioTextView>(Resource.Id.titulo).Text = AppStrings.settings_remove;
            view.FindViewById<FenrevioTextView>(Resource.Id.descripcion).Text = AppStrings.settings_remove_user_description;
            var avatar = view.FindViewById<AvatarImage>(Resource.Id.image_avatar);
            var first = view.FindViewById<FenrevioTextView>(Resource.Id.first);
            var second = view.FindViewById<FenrevioTextView>(Resource.Id.second);
            var removeBtn = (view.FindViewById<TypefaceButton>(Resource.Id.remove));
            var cancelBtn = (view.FindViewById<TypefaceButton>(Resource.Id.cancel));
            // Button labels are uppercased in code from the shared strings rather than taken in
            // uppercase from the resources.
            removeBtn.Text = AppStrings.settings_remove.ToUpper();
            cancelBtn.Text = AppStrings.cancel.ToUpper();

            var bindingSet = this.CreateBindingSet<RemoveAccountView, RemoveAccountViewModel>();

            // The avatar control takes a user object through its User property, not an image, and
            // draws itself from it.
            bindingSet.Bind(avatar).For(x => x.User).To(vm => vm.UserForAvatar);
            bindingSet.Bind(first).For(x => x.Text).To(vm => vm.Name);
            bindingSet.Bind(second).For(x => x.Text).To(vm => vm.Username);
            bindingSet.Bind(removeBtn).For(removeBtn.ClickEvent()).To(vm=>vm.RemoveUser);
            bindingSet.Bind(cancelBtn).For(cancelBtn.ClickEvent()).To(vm => vm.CloseViewModel);

            bindingSet.Apply();
        }

        /// <summary>
        /// Left empty, so this dialog runs no cleanup of its own and does not call the base
        /// CleanUp.
        /// </summary>
        protected override void CleanUp()
        {
        }
    }
}
