/*
 * Runs the club-unit sign-in dialog, with username and password fields, a sign-in button and a
 * forgot-password link. OnViewCreated finds the views, gives both inputs the muli typeface and
 * styles part of the forgot-password text. It also prepares a ConstraintSet from the root layout
 * and starts a soft-keyboard listener, then builds and applies the bindings. Keyboard show and
 * hide events switch one view's height constraint between two percentages and reapply the set. A
 * button click clears field focus, hides the keyboard and runs the view model's SignIn command;
 * CleanUp unhooks the handlers and disposes what OnViewCreated created.
 */
using System;
using System.Linq.Expressions;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Text;
using Android.Text.Style;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.ConstraintLayout.Widget;
using Google.Android.Material.TextField;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platform.Core;
using Shire.Android;
using Shire.Android.Controls;
using Splat;
using Wolf.Android.Spans;
using Wolf.Android.Util;
using Wolf.Core.Controls;
using Wolf.Core.Resources;
using Wolf.Core.ViewModels.Prelogin;

namespace Wolf.Android.Views.Prelogin
{
    public class ClubUnitLoginDialogView : ClubUnitPreloginBaseDialogView<
        ClubUnitLoginDialogView,
        ClubUnitLoginDialogViewModel>
    {
        /// <summary>
        /// These are fractions of the parent layout. The width is set once, and the height switches
        /// to the minimum while the keyboard is hidden and to the maximum while it is shown.
        /// </summary>
        private const float CardViewPercentWidth = 0.43f;
        private const float CardViewMinPercentHeight = 0.69f;
        private const float CardViewMaxPercentHeight = 0.9f;

        Button loginButton;
        TextInputLayout userName;
        TextInputLayout password;
        AppCompatTextView forgetPassword;
       ConstraintLayout constraintLayout;
        ConstraintSet constraintSet;

        SpannableStringBuilder stringBuilder;
        ForegroundColorSpan foregroundColorSpan;
        FenrevioCustomTypefaceSpan customTypefaceSpan;
        SoftKeyboardListener keyboardListener;


        protected override int LayoutId => Resource.Layout.clubunit_login_dialog_view;

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            loginButton = view.FindViewById<Button>(Resource.Id.login_button);
            userName = view.FindViewById<TextInputLayout>(Resource.Id.user_name);
            userName.Typeface = FenrevioTypeface.Type.muli.GetTypeface();
            password = view.FindViewById<TextInputLayout>(Resource.Id.password);
            password.Typeface = FenrevioTypeface.Type.muli.GetTypeface();
            forgetPassword = view.FindViewById<AppCompatTextView>(Resource.Id.forget_password);

            var forgetPasswordString = AppStrings.forget_your_password;
            stringBuilder = new SpannableStringBuilder(forgetPasswordString);
            // The match ignores case, so the hint word is found even when the sentence capitalises
            // it differently. If the word is absent, plain text is shown and both span fields stay
            // null.
            if (forgetPasswordString.Contains(AppStrings.password_hint, StringComparison.InvariantCultureIgnoreCase))
            {
                var indexOfForgetYourPasswordString = forgetPasswordString.IndexOf(AppStrings.password_hint,
                    StringComparison.InvariantCultureIgnoreCase);
                // The end index is exclusive: a match at index 12 with a length of 8 styles
                // indices 12 to 19.
                var endIndexOfForgetPasswordString = indexOfForgetYourPasswordString + AppStrings.password_hint.Length;
                foregroundColorSpan = new ForegroundColorSpan(Colors.Named0069D2.ToNative());
                // ExclusiveInclusive keeps text inserted at the start outside the span but
                // includes text appended at the end. The colour span and the bold typeface span
                // cover the same range.
                stringBuilder.SetSpan(foregroundColorSpan,
                    indexOfForgetYourPasswordString,
                    endIndexOfForgetPasswordString,
                    SpanTypes.ExclusiveInclusive
                );
                customTypefaceSpan = new FenrevioCustomTypefaceSpan(FenrevioTypeface.Type.muliBold);
                stringBuilder.SetSpan(customTypefaceSpan,
                    indexOfForgetYourPasswordString,
                    endIndexOfForgetPasswordString,
                    SpanTypes.ExclusiveInclusive
                );
            }

            forgetPassword.TextFormatted = stringBuilder;

            constraintLayout = view.FindViewById<ConstraintLayout>(Resource.Id.sign_in_root);
            constraintSet = new ConstraintSet();
            // Clone copies the layout's current constraints, so later edits change only the
            // percentage values. ApplyTo in the keyboard handlers writes the whole set back,
            // including the width set here.
            constraintSet.Clone(constraintLayout);
            constraintSet.ConstrainPercentWidth(Resource.Id.fenrevio_sign_in_logo, CardViewPercentWidth);

            // Tracking starts before the handlers are attached; CleanUp ends tracking and detaches
            // them.
            keyboardListener = new SoftKeyboardListener(Activity);
            keyboardListener.BeginTrackKeyboard();
            keyboardListener.KeyboardDidAppear += OnKeyboardDidAppear;
            keyboardListener.KeyboardDidDisappear += OnKeyboardDidDisappear;


            var bindingSet =
                this.CreateBindingSet<ClubUnitLoginDialogView, ClubUnitLoginDialogViewModel>();
            SetupBindings(bindingSet);
            
            bindingSet.Apply();
        }

        protected override void SetupBindings(MvxFluentBindingDescriptionSet<ClubUnitLoginDialogView,
            ClubUnitLoginDialogViewModel> bindingSet)
        {
            base.SetupBindings(bindingSet);

            // Removing the handler before adding it keeps a single handler even if SetupBindings
            // runs more than once.
            loginButton.Click -= OnLoginButtonClicked;
            loginButton.Click += OnLoginButtonClicked;

            bindingSet.Bind(loginButton)
                .For(x => x.Text)
                .To(vm => vm.SignInButtonTitle)
                .OneTime();

            // This binding has no OneTime, so the enabled state follows the view model as it
            // changes.
            bindingSet.Bind(loginButton)
                .For(x => x.Enabled)
                .To(vm => vm.SignInButtonEnabled);

            bindingSet.Bind(userName)
                .For(x => x.Hint)
                .To(vm => vm.UsernameHint)
                .OneTime();

            // The username and password text bindings are live rather than OneTime, so the field
            // contents and the view model stay connected.
            bindingSet.Bind(userName.EditText)
                .For(x => x.Text)
                .To(vm => vm.Username);

            bindingSet.Bind(password)
                .For(x => x.Hint)
                .To(vm => vm.PasswordHint)
                .OneTime();

            bindingSet.Bind(password.EditText)
                .For(x => x.Text)
                .To(vm => vm.Password);

            // Error is bound live, so the layout shows or clears the message whenever
            // PasswordError changes.
            bindingSet.Bind(password)
                .For(x => x.Error)
                .To(vm => vm.PasswordError);

            bindingSet.Bind(forgetPassword)
                .For(MvxBindingHelpers.ClickEvent(forgetPassword))
                .To(vm => vm.ForgetPassword);
        }

        /// <summary>
        /// Both keyboard handlers change the same cloned set, so each ApplyTo keeps the width
        /// constraint and swaps only the height.
        /// </summary>
        private void OnKeyboardDidDisappear(object sender, EventArgs e)
        {
            constraintSet.ConstrainPercentHeight(Resource.Id.fenrevio_sign_in_logo, CardViewMinPercentHeight);
            constraintSet.ApplyTo(constraintLayout);
        }

        private void OnKeyboardDidAppear(object sender, EventArgs e)
        {
            constraintSet.ConstrainPercentHeight(Resource.Id.fenrevio_sign_in_logo, CardViewMaxPercentHeight);
            constraintSet.ApplyTo(constraintLayout);
        }

        protected override void ShowKeyboard()
        {
            // If the username layout is null, null is passed to the base ShowKeyboard.
            var editText = userName?.EditText;
            base.ShowKeyboard(editText);
        }

        protected override void HideKeyboard()
        {
            // The username edit text is tried first. If its manager is missing or inactive, the
            // password layout is tried. The keyboard is closed only when one of them reports
            // active, so nothing happens when both are null.
            InputMethodManager inputMethodManager = GetInputMethod(userName?.EditText);

            if (inputMethodManager?.IsActive != true)
                inputMethodManager = GetInputMethod(password);

            if (inputMethodManager?.IsActive == true)
                CloseKeyboard(inputMethodManager);
        }

        protected override void CleanUp()
        {
            // Here the base cleanup runs first, and this class's fields are released after it.
            base.CleanUp();

            // The click handler is detached before disposal, so the disposed button holds no
            // reference back to this dialog.
            if (loginButton != null)
                loginButton.Click -= OnLoginButtonClicked;

            DisposeForegroundBackground(loginButton);
            loginButton?.Dispose();
            loginButton = null;
            userName?.Dispose();
            userName = null;

            // The password toggle drawable is disposed and detached before the password layout
            // itself.
            if (password?.PasswordVisibilityToggleDrawable != null)
            {
                password.PasswordVisibilityToggleDrawable.Dispose();
                password.PasswordVisibilityToggleDrawable=null;
            }
            
            password?.Dispose();
            password = null;
            DisposeForegroundBackground(forgetPassword);
            forgetPassword?.Dispose();
            forgetPassword = null;
            stringBuilder?.Dispose();
            stringBuilder = null;
            foregroundColorSpan?.Dispose();
            foregroundColorSpan = null;
            customTypefaceSpan?.Dispose();
            customTypefaceSpan = null;

            // Ending tracking and removing the handlers stops keyboard events from reaching
            // ConstraintSet calls after cleanup.
            if (keyboardListener != null)
            {
                keyboardListener.EndTrackKeyboard();
                keyboardListener.KeyboardDidAppear -= OnKeyboardDidAppear;
                keyboardListener.KeyboardDidDisappear -= OnKeyboardDidDisappear;
            }
        }


        private void OnLoginButtonClicked(object sender, EventArgs e)
        {
           var eUsername = userName?.EditText;
           var pwd = password?.EditText;

            if (eUsername != null && pwd != null)
            {
                // Touch-mode focusability is switched off while focus is cleared, so neither field
                // keeps or takes back focus during the clear. It is then turned back on, so the
                // user can tap into the fields again.
                eUsername.FocusableInTouchMode = false;
                pwd.FocusableInTouchMode = false;
                eUsername.ClearFocus();
                pwd.ClearFocus();
                eUsername.FocusableInTouchMode = true;
                pwd.FocusableInTouchMode = true;
            }

            // The keyboard is hidden before SignIn runs. With no view model, the click only clears
            // focus and hides the keyboard.
            HideKeyboard();
            ViewModel?.SignIn.Execute();
        }
    }
}
