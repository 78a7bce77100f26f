/*
 * Base dialog for forms that collect an email address and submit it. OnViewCreated looks up the
 * controls, and SetupBindings wires them to the view model. The SuccessVisible flag switches the
 * dialog between the form (title, tagline, email field, submit button) and the success state
 * (image, success title, OK button). Subclasses must call SetupBindings only after OnViewCreated
 * has filled the fields, because it uses them without null checks. CleanUp unhooks the handlers,
 * disposes each control and nulls its field.
 */
using System;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Android.Views.InputMethods;
using Google.Android.Material.TextField;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Core.ViewModels;
using Shire.Android.Converters;
using Shire.Android.Controls;
using Wolf.Core.ViewModels.Prelogin;

namespace Wolf.Android.Views.Prelogin
{
    public abstract class ClubEmailProcessingDialogView<TView, TViewModel> : ClubUnitPreloginBaseDialogView<TView, TViewModel>
        where TView : ClubUnitPreloginBaseDialogView<TView, TViewModel>, IMvxBindingContextOwner
        where TViewModel : ClubEmailProcessingDialogViewModel, IMvxViewModel
    {
        protected global::Android.Widget.Button submitButton;
        protected global::Android.Widget.Button okButton;

        protected TextInputLayout email;

        protected global::Android.Widget.ImageView successImage;

        protected AndroidX.AppCompat.Widget.AppCompatTextView title;
        protected AndroidX.AppCompat.Widget.AppCompatTextView tagline;

        protected AndroidX.AppCompat.Widget.AppCompatTextView successTitle;

        /// <summary>
        /// Both converters read the same SuccessVisible flag. The first is used on every form
        /// control and the second on every success control, so one flag swaps the two groups.
        /// </summary>
        protected VisibilityGoneValueConverter goneWhenSuccessfulConverter = new VisibilityGoneValueConverter(true);
        protected VisibilityGoneValueConverter visibleWhenSuccessfulConverter = new VisibilityGoneValueConverter(false);

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            submitButton = view.FindViewById<global::Android.Widget.Button>(Resource.Id.edit_renewal_form_apply_button);
            email = view.FindViewById<TextInputLayout>(Resource.Id.email_address_edittext);
            title = view.FindViewById<AndroidX.AppCompat.Widget.AppCompatTextView>(Resource.Id.login_club_login_instructions_title);
            tagline = view.FindViewById<AndroidX.AppCompat.Widget.AppCompatTextView>(Resource.Id.emailProcessingTagline);
            successImage = view.FindViewById<global::Android.Widget.ImageView>(Resource.Id.successImage);
            successTitle = view.FindViewById<AndroidX.AppCompat.Widget.AppCompatTextView>(Resource.Id.successTitle);
            okButton = view.FindViewById<global::Android.Widget.Button>(Resource.Id.okButton);
        }

        protected override void SetupBindings(MvxFluentBindingDescriptionSet<TView, TViewModel> bindingSet)
        {
            base.SetupBindings(bindingSet);

            // Removing the handler before adding it keeps one subscription if SetupBindings runs
            // more than once; removing a handler that was never added does nothing.
            submitButton.Click -= OnSubmitButtonClicked;
            submitButton.Click += OnSubmitButtonClicked;

            // OneTime bindings copy the text once, so later changes to these titles are not shown.
            bindingSet.Bind(submitButton).For(x => x.Text).To(vm => vm.SubmitButtonTitle).OneTime();
            bindingSet.Bind(submitButton).For(x => x.Visibility).To(vm => vm.SuccessVisible).WithConversion(goneWhenSuccessfulConverter);
            bindingSet.Bind(submitButton).For(x => x.Enabled).To(vm => vm.SubmitButtonEnabled);

            email.EditText.FocusChange -= OnEmailFocusChange;
            email.EditText.FocusChange += OnEmailFocusChange;

            bindingSet.Bind(email.EditText).For(x => x.Text).To(vm => vm.Email);
            // Errors from the view model appear on the TextInputLayout, not on its inner EditText.
            bindingSet.Bind(email).For(x => x.Error).To(vm => vm.EmailError);
            bindingSet.Bind(email).For(x => x.Visibility).To(vm => vm.SuccessVisible).WithConversion(goneWhenSuccessfulConverter);

            bindingSet.Bind(title).For(x => x.Text).To(vm => vm.Title).OneTime();
            bindingSet.Bind(title).For(x => x.Visibility).To(vm => vm.SuccessVisible).WithConversion(goneWhenSuccessfulConverter);
            bindingSet.Bind(tagline).For(x => x.Text).To(vm => vm.Tagline).OneTime();
            bindingSet.Bind(tagline).For(x => x.Visibility).To(vm => vm.SuccessVisible).WithConversion(goneWhenSuccessfulConverter);

            // Converts the resource name from the view model into a drawable through the inherited
            // stringToDrawableConverter.
            bindingSet.Bind(successImage).For("ImageViewFromResource").To(vm => vm.SuccessImageResourceName).WithConversion(stringToDrawableConverter);
            bindingSet.Bind(successImage).For(x => x.Visibility).To(vm => vm.SuccessVisible).WithConversion(visibleWhenSuccessfulConverter);
            bindingSet.Bind(successTitle).For(x => x.Text).To(vm => vm.SuccessTitle).OneTime();
            bindingSet.Bind(successTitle).For(x => x.Visibility).To(vm => vm.SuccessVisible).WithConversion(visibleWhenSuccessfulConverter);

            bindingSet.Bind(okButton).For(x => x.Text).To(vm => vm.OkButtonTitle).OneTime();
            // Tapping OK runs the view model's CloseViewModel command; the submit button is
            // handled in code instead, so it can clear focus and hide the keyboard first.
            bindingSet.Bind(okButton).For(Shire.Android.Controls.MvxBindingHelpers.ClickEvent(okButton)).To(vm => vm.CloseViewModel);
            bindingSet.Bind(okButton).For(x => x.Visibility).To(vm => vm.SuccessVisible).WithConversion(visibleWhenSuccessfulConverter);
        }

        protected override void ShowKeyboard()
        {
            var editText = email?.EditText;
            // Passes null on to the overload when the email field is gone.
            ShowKeyboard(editText);
        }

        protected override void HideKeyboard()
        {
            var inputMethod = GetInputMethod(email?.EditText);
            // Closes the keyboard only when the input method reports it is active for the email
            // field.
            if (inputMethod?.IsActive == true)
            {
                CloseKeyboard(inputMethod);
            }
        }

        /// <summary>
        /// Empty hook that subclasses can override to react to the email field gaining or losing
        /// focus.
        /// </summary>
        protected virtual void OnEmailFocusChange(object sender, View.FocusChangeEventArgs e)
        {
        }

        protected virtual void OnSubmitButtonClicked(object sender, EventArgs e)
        {
            var editText = email?.EditText;
            if (editText != null)
            {
                // With focusable-in-touch-mode off, ClearFocus cannot hand focus straight back to
                // this field. Turning it on again lets the user tap into it later.
                editText.FocusableInTouchMode = false;
                editText.ClearFocus();
                editText.FocusableInTouchMode = true;
            }

            HideKeyboard();
            // Focus and keyboard are dealt with before the Submit command runs with a null
            // parameter. Nothing is submitted when there is no view model.
            ViewModel?.Submit.Execute(null);
        }

        protected override void CleanUp()
        {
            // The base cleanup runs first, then each handler is removed before its control is
            // disposed.
            base.CleanUp();

            if (submitButton != null)
            {
                submitButton.Click -= OnSubmitButtonClicked;
            }
            DisposeForegroundBackground(submitButton);
            submitButton?.Dispose();
            submitButton = null;

            DisposeForegroundBackground(okButton);
            okButton?.Dispose();
            okButton = null;

            if (email?.EditText != null)
            {
                email.EditText.FocusChange -= OnEmailFocusChange;
            }
            email?.Dispose();
            email = null;

            // Clears the image drawable before the view is disposed.
            successImage?.SetImageDrawable(null);
            successImage?.Dispose();
            successImage = null;

            title?.Dispose();
            title = null;
            tagline?.Dispose();
            tagline = null;
            successTitle?.Dispose();
            successTitle = null;
        }
    }
}
