/*
 * Shows the phone screen for inviting another account. It is an activity that loads the
 * add-account layout, fills its labels from AppStrings and binds them to AddAccountPhoneViewModel.
 * The toolbar back button runs CloseViewModel, the toolbar's Next text (shown as an uppercase send
 * label) runs InviteUserCmd, and the email field's text is bound to InviteText. AccountMessage is
 * bound to the activity's SettingsMessage target, and ShowSettingsMessage responds by closing the
 * view model.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.Design.Widget;
using Android.Support.V7.Widget;
using Android.Util;
using Android.Views;
using Wolf.Core.Resources;
using Wolf.Core.ViewModels;
using Wolf.Core.ViewModels.NavigationDrawer;
using Wolf.Android.Adapters;
using Shire.Core.ShireMvx;
using MvvmCross.Binding.BindingContext;
using System.Threading.Tasks;
using Wolf.Core.Interfaces;
using Shire.Android.Controls;

namespace Wolf.Android.Views.NavigationDrawer.Phone
{
    /// <summary>
    /// Orientation and ScreenSize changes are handled by the activity itself, so Android does not
    /// recreate it on rotation and the bindings made in SetupView stay in place.
    /// </summary>
    [Activity(Theme = "@style/SettingsTheme",
        ConfigurationChanges = global::Android.Content.PM.ConfigChanges.Orientation | global::Android.Content.PM.ConfigChanges.ScreenSize)]
    [Platform(Shire.Core.ShireMvx.PlatformAttribute.FormFactorType.Phone, typeof(AddAccountPhoneViewModel))]
    public class AddAccountView : BaseActivity<AddAccountPhoneViewModel>, ISettingsMessage
    {

        protected override int LayoutResId
        {
            get { return Resource.Layout.AddAccountView; }

        }

        protected override void SetupView()
        {
            base.SetupView();

            var description = (FindViewById<FenrevioTextView>(Resource.Id.description));
            TextInputLayout email = (FindViewById<TextInputLayout>(Resource.Id.editTextEmail));
            email.Hint = AppStrings.settings_add_user_hint;

            Toolbar.TitleTextView.Text = AppStrings.settings_add_account;
            Toolbar.NextTextView.Text = AppStrings.send.ToUpper();
            // The Next text is made visible here so that this screen's toolbar shows a send
            // action.
            Toolbar.NextTextView.Visibility = ViewStates.Visible;
            description.Text = AppStrings.settings_add_user_description;

            var bindingSet = this.CreateBindingSet<AddAccountView, AddAccountPhoneViewModel>();

            bindingSet.Bind(Toolbar.BackButton).For(Toolbar.BackButton.ClickEvent()).To(vm => vm.CloseViewModel);
            bindingSet.Bind(Toolbar.NextTextView).For(Toolbar.NextTextView.ClickEvent()).To(vm => vm.InviteUserCmd);
            bindingSet.Bind(email.EditText).For(x => x.Text).To(vm => vm.InviteText);
            bindingSet.Bind(this).For("SettingsMessage").To(vm => vm.AccountMessage);

            bindingSet.Apply();
        }

        /// <summary>
        /// Whatever message arrives, the response is the same: CloseVM is called on the view model.
        /// </summary>
        public async Task ShowSettingsMessage(string message)
        {
            ViewModel.CloseVM();
        }
    }
}
