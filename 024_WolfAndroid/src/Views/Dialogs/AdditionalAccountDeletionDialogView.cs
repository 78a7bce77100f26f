/*
 * Shows a confirmation dialog that must be acknowledged before an additional account is deleted.
 * OnViewCreated finds and labels the views, builds two styled texts, and then binds the buttons
 * and checkbox to the view model. Those texts are a tappable membership link and a caution message
 * with a red lead-in. The checkbox and the Continue button both follow the view model's
 * CanContinue flag. On phones, OnResume also narrows the dialog window to 90% of the screen width,
 * centres it, and makes it non-cancelable.
 */
using System;
using Android.OS;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using Shire.Android.Controls;
using Shire.Core.ShireMvx;
using Wolf.Core;
using Wolf.Core.Resources;
using Wolf.Core.ViewModels.Dialogs;
using MvvmCross.Platform;
using Shire.Android;
using Wolf.Core.Controls;

namespace Wolf.Android.Views.Dialogs
{
    public class AdditionalAccountDeletionDialogView : BaseDialogFragment<AdditionalAccountDeletionDialogViewModel>
    {
        protected override int LayoutId => Resource.Layout.additional_account_deletion_dialog_view;
        
        private FenrevioTextView _titleTextview;
        private FenrevioTextView _manageMembershipTextView;
        private FenrevioTextView _deleteAccountTextview;
        private FenrevioTextView _confirmationTextview;
        private FenrevioTextView _checkBoxTextview;
        private CheckBox _checkBox;
        private Button _continueButton;
        private Button _cancelButton;
        
        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            SetupView(view);
            // Bind must run after SetupView, because the binding set reads the view fields that
            // SetupView assigns.
            Bind();
        }
        
        public override void OnResume()
        {
            base.OnResume();
            
            // If no IDeviceInformation is registered, or the device is a tablet, the window keeps
            // the layout's default size.
            Mvx.TryResolve(out IDeviceInformation deviceInformation);
            if(deviceInformation == null || deviceInformation.IsTablet )
                return;

            SetupDialogLayout();
        }
        
        private void SetupView(View view)
        {
            _titleTextview = view.FindViewById<FenrevioTextView>(2131429500);
            _manageMembershipTextView = view.FindViewById<FenrevioTextView>(2131428546);
            _deleteAccountTextview = view.FindViewById<FenrevioTextView>(Resource.Id.delete_account_textview);
            _confirmationTextview = view.FindViewById<FenrevioTextView>(Resource.Id.confirmation_textview);
            _checkBoxTextview = view.FindViewById<FenrevioTextView>(Resource.Id.check_box_text_view);
            _checkBox = view.FindViewById<CheckBox>(Resource.Id.check_box);
            _continueButton = view.FindViewById<Button>(Resource.Id.continue_button);
            _cancelButton = view.FindViewById<Button>(Resource.Id.cancel_button);
            
            _titleTextview.Text = AppStrings.account_deletion_confirmation_title;
            _confirmationTextview.Text = AppStrings.account_deletion_continue_confirmation_text;
            _checkBoxTextview.Text = AppStrings.account_deletion_check_box_text;

            _continueButton.SetText(AppStrings.account_deletion_continue, TextView.BufferType.Normal);
            _cancelButton.SetText(AppStrings.account_deletion_cancel, TextView.BufferType.Normal);
            
            ConfigureMembershipTextView();
            ConfigureDeleteTextView();
        }

        private void ConfigureMembershipTextView()
        {
            // The link range is the position of the inserted phrase inside the formatted sentence.
            // For example, with format "A {0} B" and a five-character phrase, startIndex is 2 and
            // endIndex is 7.
            string manageMembership = string.Format(AppStrings.account_deletion_manage_membership_format, AppStrings.account_deletion_manage_membership);
            int startIndex = manageMembership.IndexOf(AppStrings.account_deletion_manage_membership, StringComparison.Ordinal);
            int endIndex = startIndex + AppStrings.account_deletion_manage_membership.Length;
            
            // Only the phrase span becomes a link, and tapping it runs
            // OpenManageMembershipCommand.
            FenrevioLinkText.SetLinkText(ViewModel.OpenManageMembershipCommand, _manageMembershipTextView, Colors.FenrevioBlue,manageMembership, startIndex, endIndex, false);
        }

        private void ConfigureDeleteTextView()
        {
            string deleteText = string.Format(AppStrings.account_deletion_caution_message_format, AppStrings.account_deletion_caution_text);
            // The red span starts at 0, so it covers the caution text only when the format string
            // puts {0} at its very beginning.
            int startIndex = 0;
            int endIndex = AppStrings.account_deletion_caution_text.Length;
            
            global::Android.Text.SpannableString spannableString = new global::Android.Text.SpannableString(deleteText);
            // ExclusiveExclusive keeps the red color from spreading to text inserted at either
            // edge of the span.
            spannableString.SetSpan(new global::Android.Text.Style.ForegroundColorSpan(global::Android.Graphics.Color.Red), startIndex, endIndex, global::Android.Text.SpanTypes.ExclusiveExclusive);
            _deleteAccountTextview.SpannableText = spannableString;
        }
        
        private void SetupDialogLayout()
        {
            // Null-conditional operators make width null if Resources or DisplayMetrics is
            // missing. For example, 1080 px at density 3 gives 360 dp, and 0.9 of that is 324 dp.
            double? width = Resources?.DisplayMetrics?.WidthPixels / Resources?.DisplayMetrics?.Density * 0.9;
            if(width == null)
                return;
            
            // This turns the dp width back into pixels, so 324 dp at density 3 becomes about 972
            // px.
            int widthInPixels = (int)global::Android.Util.TypedValue.ApplyDimension(global::Android.Util.ComplexUnitType.Dip, (float)width, Context?.Resources?.DisplayMetrics);
                
            var layoutParams = Dialog?.Window?.Attributes;
            if(layoutParams == null)
                return;
                
            layoutParams.Width = widthInPixels;
            layoutParams.Height = ViewGroup.LayoutParams.WrapContent;
            // The modified attributes are assigned back so that the window applies the new width
            // and height.
            Dialog.Window.Attributes = (WindowManagerLayoutParams)layoutParams;
            Dialog.Window.SetGravity(GravityFlags.Center);
            // With cancelable off, the dialog closes only through the bound Cancel or Continue
            // actions.
            Dialog.SetCancelable(false);
        }
        
        private void Bind()
        {
            var set = this.CreateBindingSet<AdditionalAccountDeletionDialogView, AdditionalAccountDeletionDialogViewModel>();
            
            set.Bind(_continueButton).For(MvxBindingHelpers.ClickEvent(_continueButton))
                .To(vm => vm.ContinueCommand);
            
            // Tapping the label next to the checkbox, not the checkbox itself, runs
            // ChangeCanContinueCommand.
            set.Bind(_checkBoxTextview).For(MvxBindingHelpers.ClickEvent(_checkBoxTextview))
                .To(vm => vm.ChangeCanContinueCommand);
            
            // The checkbox state and the Continue button's enabled state both mirror CanContinue,
            // so they always agree.
            set.Bind(_continueButton).For(v => v.Enabled)
                .To(vm => vm.CanContinue);
            
            set.Bind(_checkBox).For(v => v.Checked)
                .To(vm => vm.CanContinue);
            
            set.Bind(_cancelButton).For(MvxBindingHelpers.ClickEvent(_cancelButton))
                .To(vm => vm.Dismiss);
            
            set.Apply();
        }
    }
}
