/*
 * Shows the tablet form of the invite-account screen as a dialog fragment over a dimmed
 * background. OnViewCreated fills the labels and binds the email text to InviteText. It binds the
 * cancel label to CloseViewModel and the invite label to InviteUserCmd. It also subscribes to the
 * keyboard's editor action, so pressing Done runs InviteUserCmd as well. The email layout is kept
 * in a field so that Dismiss and OnDestroyView can detach that handler later.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using Wolf.Core.Resources;
using Wolf.Core.ViewModels;
using Wolf.Core.ViewModels.NavigationDrawer;
using Wolf.Android.Controls;
using Wolf.Android.Views.Dialogs;
using Shire.Core.ShireMvx;
using Android.Support.Design.Widget;
using Shire.Android.Controls;
using Android.Views.InputMethods;

namespace Wolf.Android.Views.NavigationDrawer.Tablet
{
    [Platform(Shire.Core.ShireMvx.PlatformAttribute.FormFactorType.Tablet, typeof(AddAccountViewModel))]
    public class AddAccountView : BaseInputDialogFragment<AddAccountViewModel>
    {
        /// <summary>
        /// Kept as a field rather than a local because the editor-action handler attached in
        /// OnViewCreated must later be removed from this same EditText.
        /// </summary>
        TextInputLayout email;

        protected override int LayoutId
        {
            get { return Resource.Layout.AddAccountView; }
        }

        protected override bool DimBackground
        {
            get { return true; }
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            var invite = (view.FindViewById<FenrevioTextView>(Resource.Id.invite));
            var description = (view.FindViewById<FenrevioTextView>(Resource.Id.description));
            var cancel = (view.FindViewById<FenrevioTextView>(Resource.Id.cancel));
            var doInvite = (view.FindViewById<FenrevioTextView>(Resource.Id.do_invite));
            email = (view.FindViewById<TextInputLayout>(Resource.Id.editTextEmail));
            email.Hint = AppStrings.settings_add_user_hint;
            cancel.Text = AppStrings.cancel.ToUpper();
            doInvite.Text = AppStrings.invite.ToUpper();
            invite.Text = AppStrings.invite;
            description.Text = AppStrings.settings_add_user_description;

            var bindingSet = this.CreateBindingSet<AddAccountView, AddAccountViewModel>();

            bindingSet.Bind(email.EditText).For(x => x.Text).To(vm => vm.InviteText);
            bindingSet.Bind(cancel).For(cancel.ClickEvent()).To(vm => vm.CloseViewModel);
            bindingSet.Bind(doInvite).For(doInvite.ClickEvent()).To(vm => vm.InviteUserCmd);

            bindingSet.Apply();

            // Lets the keyboard's action key submit the invite without tapping the invite label.
            email.EditText.EditorAction += DoInvite;
        }

        protected override void SetLayoutDimens()
        {
            // Width comes from the base class's measuredWidthPx and height wraps the content, so
            // the dialog is only as tall as the invite form.
            this.Dialog.Window.SetLayout(measuredWidthPx, ViewGroup.LayoutParams.WrapContent);
        }

        public override void Dismiss()
        {
            // The handler is removed both here and in OnDestroyView so it is detached on whichever
            // path runs. Removing a delegate that is no longer subscribed does nothing.
            email.EditText.EditorAction -= DoInvite;
            base.Dismiss();
        }

        public override void OnDestroyView()
        {
            email.EditText.EditorAction -= DoInvite;
            base.OnDestroyView();
        }

        private void DoInvite(object sender, TextView.EditorActionEventArgs e)
        {
            // Only the Done action triggers the invite; other IME actions such as Next or Go are
            // ignored. The command is executed with a null parameter.
            if (e.ActionId == ImeAction.Done)
            {
                ViewModel.InviteUserCmd.Execute(null);
            }
        }

        protected override void CleanUp()
        {
            base.CleanUp();
        }
    }
}
