/*
 * Binds a four-digit PIN entry dialog to its view model. A numeric keypad sends each digit as a
 * string parameter to a single command. Four digit/dot pairs, a title, an error line, confirm and
 * cancel buttons and a toolbar mirror view-model state. All wiring happens in OnViewCreated
 * through one binding set, and the bindings are created when Apply runs at the end. The single
 * LockPinDoesntMatch flag drives the visibility of the error line, the dots and the digits
 * together, so one property switches the whole PIN display between its two looks.
 */
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platform.Converters;
using MvvmCross.Platform.Core;
using Shire.Android.Converters;
using Shire.Android.Controls;
using Shire.Core.Converters;
using Wolf.Android.Controls;
using Wolf.Core.ViewModels;
using Wolf.Core.ViewModels.Dialogs;
using MvxBindingHelpers = Shire.Android.Controls.MvxBindingHelpers;

namespace Wolf.Android.Views.Dialogs
{
    public class LockPinDialogView : BaseDialogFragment<LockPinDialogViewModel>
    {
        /// <summary>
        /// The layout is picked from the base class's IsSmallScreenSize flag. Both layouts must
        /// contain every id looked up below, because FindViewById returns null for a missing id and
        /// the toolbar's BackButtonView is read directly from the result.
        /// </summary>
        protected override int LayoutId => IsSmallScreenSize ? Resource.Layout.layout_dialog_lock_pin_small : Resource.Layout.layout_dialog_lock_pin;

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            // The binding set is typed on this dialog and its view model, so each lambda below
            // names a real view-model property and is checked when compiling; nothing is bound
            // until Apply.
            var set = this.CreateBindingSet<LockPinDialogView, LockPinDialogViewModel>();

            #region PIN

            // The title has no mode given, so it takes the binding's default direction.
            TextView tvTitle = view.FindViewById<TextView>(Resource.Id.ev_profile_lock_pin_title);
			set.Bind(tvTitle).For(x => x.Text).To(vm => vm.Title);

            // This line shows SubTitle as its text. Its visibility follows LockPinDoesntMatch
            // through the converter built with no arguments, the same form the four dots use.
            TextView nPinIssueTextView = view.FindViewById<TextView>(Resource.Id.ev_profile_lock_pin_error_message);
            set.Bind(nPinIssueTextView).For(x => x.Text).To(vm => vm.SubTitle).TwoWay();
			set.Bind(nPinIssueTextView).For(x => x.Visibility).To(vm => vm.LockPinDoesntMatch).WithConversion(new VisibilityInvisibleValueConverter()).TwoWay();

            // Each digit slot binds its text to its own PinNumberN property. Its visibility uses
            // the converter built with true, while each dot uses the default converter. The same
            // flag therefore maps one way for digits and another way for dots and the error line.
            TextView nPinNumber1TextView = view.FindViewById<TextView>(Resource.Id.ev_profile_lock_pin_number_1);
            set.Bind(nPinNumber1TextView).For(x => x.Text).To(vm => vm.PinNumber1).TwoWay();
            set.Bind(nPinNumber1TextView).For(x => x.Visibility).To(vm => vm.LockPinDoesntMatch).WithConversion(new VisibilityInvisibleValueConverter(true)).TwoWay();

            // The dot for slot 1 has only a visibility binding, and its text comes from the
            // layout.
            TextView nPinDot1TextView = view.FindViewById<TextView>(Resource.Id.ev_profile_lock_pin_dot_1);
            set.Bind(nPinDot1TextView).For(x => x.Visibility).To(vm => vm.LockPinDoesntMatch).WithConversion(new VisibilityInvisibleValueConverter()).TwoWay();

            TextView nPinNumber2TextView = view.FindViewById<TextView>(Resource.Id.ev_profile_lock_pin_number_2);
            set.Bind(nPinNumber2TextView).For(x => x.Text).To(vm => vm.PinNumber2).TwoWay();
            set.Bind(nPinNumber2TextView).For(x => x.Visibility).To(vm => vm.LockPinDoesntMatch).WithConversion(new VisibilityInvisibleValueConverter(true)).TwoWay();

            TextView nPinDot2TextView = view.FindViewById<TextView>(Resource.Id.ev_profile_lock_pin_dot_2);
            set.Bind(nPinDot2TextView).For(x => x.Visibility).To(vm => vm.LockPinDoesntMatch).WithConversion(new VisibilityInvisibleValueConverter()).TwoWay();

            TextView nPinNumber3TextView = view.FindViewById<TextView>(Resource.Id.ev_profile_lock_pin_number_3);
            set.Bind(nPinNumber3TextView).For(x => x.Text).To(vm => vm.PinNumber3).TwoWay();
            set.Bind(nPinNumber3TextView).For(x => x.Visibility).To(vm => vm.LockPinDoesntMatch).WithConversion(new VisibilityInvisibleValueConverter(true)).TwoWay();

            TextView nPinDot3TextView = view.FindViewById<TextView>(Resource.Id.ev_profile_lock_pin_dot_3);
            set.Bind(nPinDot3TextView).For(x => x.Visibility).To(vm => vm.LockPinDoesntMatch).WithConversion(new VisibilityInvisibleValueConverter()).TwoWay();

            TextView nPinNumber4TextView = view.FindViewById<TextView>(Resource.Id.ev_profile_lock_pin_number_4);
            set.Bind(nPinNumber4TextView).For(x => x.Text).To(vm => vm.PinNumber4).TwoWay();
            set.Bind(nPinNumber4TextView).For(x => x.Visibility).To(vm => vm.LockPinDoesntMatch).WithConversion(new VisibilityInvisibleValueConverter(true)).TwoWay();

            TextView nPinDot4TextView = view.FindViewById<TextView>(Resource.Id.ev_profile_lock_pin_dot_4);
            set.Bind(nPinDot4TextView).For(x => x.Visibility).To(vm => vm.LockPinDoesntMatch).WithConversion(new VisibilityInvisibleValueConverter()).TwoWay();

            // Every keypad button executes the same ClickNumber command, with its digit passed as
            // a string. For example, tapping the 7 key runs ClickNumber with "7". Which PinNumber
            // slot receives the digit is decided in the view model, not here.
            Button pinNumber1Button = view.FindViewById<Button>(Resource.Id.ev_profile_lock_pin_keyboard_1);
            set.Bind(pinNumber1Button).For(MvxBindingHelpers.ClickEvent(pinNumber1Button)).To(vm => vm.ClickNumber).CommandParameter("1");
            Button pinNumber2Button = view.FindViewById<Button>(Resource.Id.ev_profile_lock_pin_keyboard_2);
            set.Bind(pinNumber2Button).For(MvxBindingHelpers.ClickEvent(pinNumber2Button)).To(vm => vm.ClickNumber).CommandParameter("2");
            Button pinNumber3Button = view.FindViewById<Button>(Resource.Id.ev_profile_lock_pin_keyboard_3);
            set.Bind(pinNumber3Button).For(MvxBindingHelpers.ClickEvent(pinNumber3Button)).To(vm => vm.ClickNumber).CommandParameter("3");
            Button pinNumber4Button = view.FindViewById<Button>(Resource.Id.ev_profile_lock_pin_keyboard_4);
            set.Bind(pinNumber4Button).For(MvxBindingHelpers.ClickEvent(pinNumber4Button)).To(vm => vm.ClickNumber).CommandParameter("4");
            Button pinNumber5Button = view.FindViewById<Button>(Resource.Id.ev_profile_lock_pin_keyboard_5);
            set.Bind(pinNumber5Button).For(MvxBindingHelpers.ClickEvent(pinNumber5Button)).To(vm => vm.ClickNumber).CommandParameter("5");
            Button pinNumber6Button = view.FindViewById<Button>(Resource.Id.ev_profile_lock_pin_keyboard_6);
            set.Bind(pinNumber6Button).For(MvxBindingHelpers.ClickEvent(pinNumber6Button)).To(vm => vm.ClickNumber).CommandParameter("6");
            Button pinNumber7Button = view.FindViewById<Button>(Resource.Id.ev_profile_lock_pin_keyboard_7);
            set.Bind(pinNumber7Button).For(MvxBindingHelpers.ClickEvent(pinNumber7Button)).To(vm => vm.ClickNumber).CommandParameter("7");
            Button pinNumber8Button = view.FindViewById<Button>(Resource.Id.ev_profile_lock_pin_keyboard_8);
            set.Bind(pinNumber8Button).For(MvxBindingHelpers.ClickEvent(pinNumber8Button)).To(vm => vm.ClickNumber).CommandParameter("8");
            Button pinNumber9Button = view.FindViewById<Button>(Resource.Id.ev_profile_lock_pin_keyboard_9);
            set.Bind(pinNumber9Button).For(MvxBindingHelpers.ClickEvent(pinNumber9Button)).To(vm => vm.ClickNumber).CommandParameter("9");
            Button pinNumber0Button = view.FindViewById<Button>(Resource.Id.ev_profile_lock_pin_keyboard_0);
            set.Bind(pinNumber0Button).For(MvxBindingHelpers.ClickEvent(pinNumber0Button)).To(vm => vm.ClickNumber).CommandParameter("0");

            // Delete has no command parameter, so the view model alone decides which slot to
            // clear.
            Button pinDeleteButton = view.FindViewById<Button>(Resource.Id.ev_profile_lock_pin_keyboard_del);
            set.Bind(pinDeleteButton).For(MvxBindingHelpers.ClickEvent(pinDeleteButton)).To(vm => vm.ClickDelete);

            // The confirm button's text, click, enabled state and opacity all come from the view
            // model. Enabled and Alpha both read ButtonConfirmEnabled, so they change together.
            Button pinConfirmButton = view.FindViewById<Button>(Resource.Id.ev_profile_lock_pin_button_confirm);
            set.Bind(pinConfirmButton).For(x => x.Text).To(vm => vm.ButtonConfirmText);
            set.Bind(pinConfirmButton).For(MvxBindingHelpers.ClickEvent(pinConfirmButton)).To(vm => vm.ClickConfirm);
            set.Bind(pinConfirmButton).For(x => x.Enabled).To(vm => vm.ButtonConfirmEnabled);
            // The converter is given 1f and 0.5f as its two outputs, so the button is drawn at one
            // of those opacities depending on ButtonConfirmEnabled.
            set.Bind(pinConfirmButton).For(x => x.Alpha).To(vm => vm.ButtonConfirmEnabled).WithConversion(new BoolToFloatValueConverter(1f, 0.5f));

            Button pinCancelButton = view.FindViewById<Button>(Resource.Id.ev_profile_lock_pin_button_cancel);
            set.Bind(pinCancelButton).For(MvxBindingHelpers.ClickEvent(pinCancelButton)).To(vm => vm.ClickCancel);
            // FenrevioToolbar exposes its back button as BackButtonView, which is bound to
            // ClickBack separately from the dialog's cancel button.
            FenrevioToolbar toolbar = view.FindViewById<FenrevioToolbar>(Resource.Id.ev_profile_toolbar);
            set.Bind(toolbar.BackButtonView).For(MvxBindingHelpers.ClickEvent(toolbar.BackButtonView)).To(vm => vm.ClickBack);
            // The toolbar's visibility follows IsConfirming through the default converter, so the
            // toolbar appears or disappears as the view model moves in or out of its confirming
            // stage.
            set.Bind(toolbar).For(x => x.Visibility).To(vm => vm.IsConfirming).WithConversion(new VisibilityInvisibleValueConverter());
            #endregion

            // LockPin ErrorMessages                     
            set.Bind(this).For("Message").To(vm => vm.ErrorMessage).OneWay();

            // Apply creates every binding declared above, including the one-way ErrorMessage
            // binding to "Message" on this dialog. That target is named by string, so it is only
            // resolved at run time. Apply must stay last, because a Bind call placed after it
            // would not be part of this set.
            set.Apply();
        }
    }
}
