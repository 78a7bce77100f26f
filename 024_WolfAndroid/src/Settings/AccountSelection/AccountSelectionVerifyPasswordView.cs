/*
 * Lets the user pick an account from a horizontal list and enter a password, with a staged
 * fade-in. SetupView hides the header, list, password field and both buttons, binds them to the
 * view model, and then fades the header in. When that animation ends, OnAnimationEnd waits on
 * tcsAnimation, which the IsCollectionLoaded setter completes once the view model reports the
 * collection loaded. Only then are the remaining controls faded in. The fade runs at most once,
 * because tcsAnimation is nulled after it and in CleanUp.
 */
using System;
using System.Threading.Tasks;
using Android.Animation;
using Android.App;
using Android.Content.PM;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Droid.Support.V7.RecyclerView;
using Shire.Android.Controls;
using Shire.Android.Converters;
using Wolf.Android.Controls;
using Wolf.Android.Views;
using Wolf.Core.Resources;
using Wolf.Core.ViewModels.Settings.AccountSelection;
using Xamarin.Essentials;
using static Shire.Android.Controls.MvxBindingHelpers;

namespace Wolf.Android.Settings.AccountSelection
{
    [Activity(Theme = "@style/SelectAccountTheme.Light",
        ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.UiMode | ConfigChanges.Orientation | ConfigChanges.KeyboardHidden | ConfigChanges.Keyboard)]
    public class AccountSelectionVerifyPasswordView : BaseActivity<AccountSelectionVerifyPasswordViewModel>
    {
        private FenrevioTextView headerText;
        private ImageButton backToolbarButton;
        private MvxRecyclerView users;
        private FenrevioEditTextView editTextInputPassword;
        private FenrevioButton buttonSubmit;
        private FenrevioButton buttonForgotPassword;
        /// <summary>
        /// Completed by the IsCollectionLoaded setter and awaited in OnAnimationEnd;
        /// RunContinuationsAsynchronously keeps the fade-in continuation from running inline inside
        /// the binding's property setter.
        /// </summary>
        private TaskCompletionSource<bool> tcsAnimation = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);

        private bool isCollectionLoaded = default;

        protected override int LayoutResId => IsSmallScreenSize ? Resource.Layout.activity_account_selection_verify_password_small : Resource.Layout.activity_account_selection_verify_password;

        private const long HeaderStartDelay = 500;
        private const long CardLoadStartDelay = 200;

        public bool IsCollectionLoaded
        {
            get { return isCollectionLoaded; }
            set
            {
                isCollectionLoaded = value;

                // Only true completes the task, and TrySetResult makes repeated true values
                // harmless; false is stored but leaves a pending fade waiting.
                if (value)
                    tcsAnimation?.TrySetResult(value);
            }
        }

        protected override void SetupView()
        {
            base.SetupView();

            headerText = FindViewById<FenrevioTextView>(Resource.Id.account_selection_header_text);
            // Each control starts fully transparent and becomes visible only through the fade
            // animations, so if the collection never reports loaded, the list, field and buttons
            // stay invisible.
            headerText.Alpha = 0;

            backToolbarButton = FindViewById<ImageButton>(Resource.Id.back_toolbar_button);

            editTextInputPassword = FindViewById<FenrevioEditTextView>(Resource.Id.account_selection_input_password);
            editTextInputPassword.Alpha = 0;

            buttonSubmit = FindViewById<FenrevioButton>(Resource.Id.account_selection_button_submit);
            buttonSubmit.Alpha = 0;

            buttonForgotPassword = FindViewById<FenrevioButton>(Resource.Id.account_selection_button_forgot_password);
            buttonForgotPassword.Alpha = 0;

            headerText.Text = AppStrings.account_selection_verify_password_select_account;
            editTextInputPassword.Hint = AppStrings.account_selection_verify_password_hint;
            buttonSubmit.Text = AppStrings.account_selection_verify_password_submit.ToUpper();
            buttonForgotPassword.Text = AppStrings.account_selection_verify_forgot_password;

            users = FindViewById<MvxRecyclerView>(Resource.Id.users);

            // Account cards are laid out in a single horizontal, non-reversed row.
            users.SetLayoutManager(new LinearLayoutManager(this, (int)Orientation.Horizontal, false));

            users.Adapter = new AccountSelectionAdapter(BindingContext as IMvxAndroidBindingContext);

            users.Alpha = 0;

            DoBindingSet();


            // The header waits HeaderStartDelay (500 ms) and then fades in over the button-press
            // duration resource; its end listener starts the rest of the sequence in
            // OnAnimationEnd.
            var headerDuration = Resources.GetInteger(Resource.Integer.animation_duration_button_press);
            headerText?.Animate()
                   .Alpha(1)
                   .SetDuration(headerDuration)
                   .SetStartDelay(HeaderStartDelay)
                   .SetListener(new AnimatorListener(null, OnAnimationEnd));
        }

        private void DoBindingSet()
        {
            var set = this.CreateBindingSet<AccountSelectionVerifyPasswordView, AccountSelectionVerifyPasswordViewModel>();


            set.Bind(users).For(v => v.ItemsSource).To(vm => vm.ItemCollection);
            // Binding the activity's own IsCollectionLoaded to the view model is what releases the
            // deferred fade-in.
            set.Bind(this).For(v => v.IsCollectionLoaded).To(vm => vm.IsCollectionLoaded);

            set.Bind(headerText).For(x => x.Text).To(vm => vm.TitleString);

            set.Bind(backToolbarButton).For(backToolbarButton.ClickEvent()).To(x => x.GoBackCommand);

            set.Bind(editTextInputPassword).For(x => x.Text).To(vm => vm.InputPassword).TwoWay();
            // The password field and both buttons share IsUserSelected as their visibility source,
            // so they appear or disappear together as a selection is made or cleared.
            set.Bind(editTextInputPassword).For("Visibility").To(vm => vm.IsUserSelected).WithConversion(new VisibilityGoneValueConverter(invert:false), null);

            set.Bind(buttonSubmit).For(buttonSubmit.ClickEvent()).To(x => x.SubmitPasswordCommand);
            set.Bind(buttonSubmit).For(x => x.Enabled).To(vm => vm.IsSubmitPasswordEnabled);
            set.Bind(buttonSubmit).For("Visibility").To(vm => vm.IsUserSelected).WithConversion(new VisibilityGoneValueConverter(invert: false), null);

            set.Bind(buttonForgotPassword).For(buttonForgotPassword.ClickEvent()).To(x => x.ForgotPasswordCommand);
            set.Bind(buttonForgotPassword).For("Visibility").To(vm => vm.IsUserSelected).WithConversion(new VisibilityGoneValueConverter(invert: false), null);

            set.Apply();
        }

        protected override void CleanUp()
        {
            base.CleanUp();

            // Once the task is dropped, a load reported later completes nothing, and an
            // OnAnimationEnd that has not yet checked the field skips the fade.
            tcsAnimation = null;
        }

        public async void OnAnimationEnd(Animator animation)
        {
            // Runs only if the task still exists and completes with true. If the collection loaded
            // before the header finished, the await returns at once; otherwise the method resumes
            // when the setter completes the task.
            if (tcsAnimation?.Task is not null && await tcsAnimation?.Task)
            {
                // All four controls fade in together over the input duration resource after
                // CardLoadStartDelay (200 ms).
                var headerDuration = Resources.GetInteger(Resource.Integer.animation_duration_input);
                users?.Animate()
                       .Alpha(1)
                       .SetDuration(headerDuration)
                       .SetStartDelay(CardLoadStartDelay)
                       .SetListener(null);

                editTextInputPassword?.Animate()
                        ?.Alpha(1)
                        .SetDuration(headerDuration)
                        ?.SetStartDelay(CardLoadStartDelay)
                        .SetListener(null);

                buttonSubmit?.Animate()
                        ?.Alpha(1)
                        .SetDuration(headerDuration)
                        ?.SetStartDelay(CardLoadStartDelay)
                        .SetListener(null);

                buttonForgotPassword?.Animate()
                        ?.Alpha(1)
                        .SetDuration(headerDuration)
                        ?.SetStartDelay(CardLoadStartDelay)
                        .SetListener(null);

                tcsAnimation = null;
            }
        }

        public override void OnBackPressed()
        {
            // Back presses go to GoBackCommand instead of the default activity handling, so the
            // view model decides how to leave.
            ViewModel.GoBackCommand.Execute(false);
        }
    }
}
