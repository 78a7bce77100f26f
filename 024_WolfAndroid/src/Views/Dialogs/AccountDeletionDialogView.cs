/*
 * Shows a dialog that asks for the account password before deletion. SetupView finds the controls
 * and fills them with localized strings. Bind links the password field, the show-password icon and
 * both buttons to the view model. The editor-action handler, which hides the keyboard, is attached
 * in OnStart and detached in OnStop. On phones, OnResume sizes the dialog to 80% of the screen
 * width, centers it and makes it non-cancelable.
 */
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

using Google.Android.Material.TextField;

using fenreVio.Collections;

using MvvmCross.Binding.BindingContext;
using MvvmCross.Platform;

using Shire.Core.ShireMvx;

using Wolf.Android.Controls;
using Wolf.Android.Util;
using Wolf.Core;
using Wolf.Core.Resources;
using Wolf.Core.ViewModels.Dialogs;

using static Shire.Android.Controls.MvxBindingHelpers;

namespace Wolf.Android.Views.Dialogs
{
    public class AccountDeletionDialogView : BaseDialogFragment<AccountDeletionDialogViewModel>
    {
        protected override int LayoutId => Resource.Layout.deletion_activity;

        private Shire.Android.Controls.FenrevioTextView _titleTextview;
        private Shire.Android.Controls.FenrevioTextView _enterPasswordTextView;
        private JoinLoginEditTextView _passwordEditText;
        private Button _deleteButton;
        private Button _cancelButton;
        private TextInputLayout _inputFieldView;

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            SetupView(view);
            Bind();
        }

        public override void OnStart()
        {
            base.OnStart();

            // Pairs with the removal in OnStop so the handler is attached only once per start/stop
            // cycle.
            _passwordEditText.EditorAction += EditTextView_EditorAction;
        }

        public override void OnResume()
        {
            base.OnResume();

            // Tablets keep the default dialog size; the resize runs only when device information
            // resolves and reports a phone.
            if (Mvx.TryResolve<IDeviceInformation>(out var deviceInformation) && !deviceInformation.IsTablet)
                SetupDialogLayout();
        }

        public override void OnStop()
        {
            base.OnStop();

            _passwordEditText.EditorAction -= EditTextView_EditorAction;
        }

        private void SetupView(View view)
        {
            _titleTextview = view.FindViewById<Shire.Android.Controls.FenrevioTextView>(Resource.Id.text_deletion_activity_title);
            _enterPasswordTextView = view.FindViewById<Shire.Android.Controls.FenrevioTextView>(Resource.Id.text_deletion_activity_enter_password);
            _passwordEditText = view.FindViewById<JoinLoginEditTextView>(Resource.Id.delete_text_input_edit_text);
            _deleteButton = view.FindViewById<Button>(Resource.Id.button_delete);
            _cancelButton = view.FindViewById<Button>(Resource.Id.button_cancel);
            _inputFieldView = view.FindViewById<TextInputLayout>(Resource.Id.password_text_input_edit_text);

            // These labels are set directly, not bound, so they do not follow later view model
            // changes.
            _titleTextview.Text = AppStrings.account_deletion_input_password_title;
            _enterPasswordTextView.Text = AppStrings.account_deletion_input_password_message;
            _deleteButton.SetText(AppStrings.account_deletion_delete, TextView.BufferType.Normal);
            _cancelButton.SetText(AppStrings.account_deletion_cancel, TextView.BufferType.Normal);
            _inputFieldView.Hint = AppStrings.account_deletion_password;
        }

        private void SetupDialogLayout()
        {
            // Turns pixel width into dp, for example 1080 px at density 2.625 gives about 411.4
            // dp. The result is null if Resources or its metrics are missing, and the method then
            // does nothing.
            var screenWidthDp = Resources?.DisplayMetrics?.WidthPixels / Resources?.DisplayMetrics?.Density;

            if (screenWidthDp.HasValue)
            {
                // Converts 80% of the dp width back to pixels, for example 329.1 dp × 2.625 ≈ 864
                // px, which is 80% of the pixel width.
                var dialogWidth = (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, (float)(screenWidthDp.Value * 0.8), Context?.Resources?.DisplayMetrics);

                if (Dialog?.Window?.Attributes is ViewGroup.LayoutParams dialogParams)
                {
                    dialogParams.Width = dialogWidth;
                    dialogParams.Height = ViewGroup.LayoutParams.WrapContent;

                    // The changed parameters are assigned back to the window so the new size and
                    // gravity take effect.
                    Dialog.Window.Attributes = (WindowManagerLayoutParams)dialogParams;
                    Dialog.Window.SetGravity(GravityFlags.Center);
                    Dialog.SetCancelable(false);
                }
            }
        }

        private void Bind()
        {
            var set = this.CreateBindingSet<AccountDeletionDialogView, AccountDeletionDialogViewModel>();

            // OneWayToSource sends typed text to the view model, which never writes back into the
            // field.
            set.Bind(_passwordEditText).For(x => x.Text).To(vm => vm.Password).OneWayToSource();

            // Binds by name to the field's right-drawable tap. That tap runs the command that
            // flips IsPasswordHidden, and the next binding then masks or shows the text.
            set.Bind(_passwordEditText).For("DrawableRightClick").To(x => x.ChangeVisibilityCommand);

            set.Bind(_passwordEditText).For(x => x.SecureTextEntry).To(x => x.IsPasswordHidden);

            // The delete button stays disabled until CanContinue allows it.
            set.Bind(_deleteButton)
                .For(v => v.Enabled)
                .To(vm => vm.CanContinue);

            set.Bind(_deleteButton)
                .For(_deleteButton.ClickEvent())
                .To(vm => vm.ContinueCommand);

            set.Bind(_cancelButton)
                .For(_cancelButton.ClickEvent())
                .To(vm => vm.Dismiss);

            set.Apply();
        }

        private void EditTextView_EditorAction(object sender, TextView.EditorActionEventArgs e)
        {
            // Any editor action from the password field hides the soft keyboard for this view's
            // window.
            var inputMethodManager = (global::Android.Views.InputMethods.InputMethodManager)Activity.GetSystemService(Context.InputMethodService);

            inputMethodManager.HideSoftInputFromWindow(View.WindowToken, global::Android.Views.InputMethods.HideSoftInputFlags.None);
        }
    }
}
