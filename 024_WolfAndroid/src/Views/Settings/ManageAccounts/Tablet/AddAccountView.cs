/*
 * Shows a tablet dialog that invites a new user by email. OnViewCreated fills the fixed texts and
 * binds the email field to InviteText. It binds Cancel to CloseViewModel and Invite to
 * InviteUserCmd. It also subscribes to the keyboard's editor action, so pressing Done runs the
 * same invite command. Dismiss removes that handler before the dialog closes.
 */
using System;
using Android.Views;
using Shire.Android.Controls;
using Wolf.Core.ViewModels.Settings.ManageAccounts;
using Android.OS;
using Android.Widget;
using Shire.Core.ShireMvx;
using Wolf.Android.Views.Dialogs;
using Google.Android.Material.TextField;
using MvvmCross.Binding.BindingContext;
using Wolf.Core.Resources;

namespace Wolf.Android.Views.Settings.ManageAccounts.Tablet
{
    /// <summary>
    /// Registers this dialog as the view for AddAccountViewModel on tablets.
    /// </summary>
    [Platform(PlatformAttribute.FormFactorType.Tablet, typeof(AddAccountViewModel))]
    public class AddAccountView : BaseInputDialogFragment<AddAccountViewModel>
    {
        private TextInputLayout email;

        protected override int LayoutId => Resource.Layout.AddAccountDialogTablet;

        /// <summary>
        /// Dims the screen behind the dialog.
        /// </summary>
        protected override bool DimBackground => true;

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            var title = view.FindViewById<FenrevioTextView>(Resource.Id.tv_title);
            var description = view.FindViewById<FenrevioTextView>(Resource.Id.tv_description);
            var cancel = view.FindViewById<FenrevioTextView>(Resource.Id.tv_cancel);
            var invite = view.FindViewById<FenrevioTextView>(Resource.Id.tv_invite);
            var warning = view.FindViewById<FenrevioTextView>(Resource.Id.warningText);
            email = view.FindViewById<TextInputLayout>(Resource.Id.email_edit);

            email.Hint = AppStrings.settings_add_email_hint;
            cancel.Text = AppStrings.cancel.ToUpper();
            invite.Text = AppStrings.invite.ToUpper();

            title.Text = AppStrings.settings_add_user_title;
            description.Text = AppStrings.settings_add_user_description;
            warning.Text = AppStrings.settings_add_email_warning;
            

            var set = this.CreateBindingSet<AddAccountView, AddAccountViewModel>();

            // The binding goes to the inner EditText, because the TextInputLayout only wraps the
            // field and shows the hint.
            set.Bind(email.EditText).For(x => x.Text).To(vm => vm.InviteText);

            set.Bind(cancel).For(Shire.Android.Controls.MvxBindingHelpers.ClickEvent(cancel)).To(vm => vm.CloseViewModel);
            set.Bind(invite).For(Shire.Android.Controls.MvxBindingHelpers.ClickEvent(invite)).To(vm => vm.InviteUserCmd);

            set.Apply();

            // Subscribed after the bindings are applied; Dismiss removes this handler.
            email.EditText.EditorAction += DoInvite;
        }

        public override void Dismiss()
        {
            // Removed before base.Dismiss, to pair with the subscription in OnViewCreated.
            email.EditText.EditorAction -= DoInvite;

            base.Dismiss();
        }

        private void DoInvite(object sender, TextView.EditorActionEventArgs e)
        {
            // Only the Done action sends the invite; Next, Go and other IME actions are ignored.
            if(e.ActionId == global::Android.Views.InputMethods.ImeAction.Done)
            {
                ViewModel.InviteUserCmd.Execute();
            }
        }

        protected override void CleanUp()
        {
            base.CleanUp();
        }
    }
}
