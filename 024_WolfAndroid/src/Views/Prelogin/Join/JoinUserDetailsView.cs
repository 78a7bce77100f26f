/*
 * Builds the details step of the join page. Every label comes from AppStrings, and the text fields
 * bind two-way to the view model. Their error flags, the password visibility toggle, the next
 * button's enabled state and the loading view bind one way from it. The birthday field cannot be
 * typed into: a tap opens a date dialog, and the picked date is written to the view model's
 * Birthday, whose formatted value then fills the field. The next button runs NextCommand.
 */
using System;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using Google.Android.Material.TextField;
using fenreVio.Extensions.Android;
using MvvmCross.Binding.BindingContext;
using Shire.Android.Controls;
using Shire.Core.Converters;
using Shire.Core.ShireMvx;
using Wolf.Android.Controls;
using Wolf.Android.Views.Dialogs;
using Wolf.Core.Resources;
using Wolf.Core.ViewModels.Prelogin.Join;

namespace Wolf.Android.Views.Prelogin.Join
{
    /// <summary>
    /// User details page of the pre-login pages, after the Join page's e-mail: e-mail, password, first and last name and
    /// birthday (picked in a date dialog) of the new account, created by Continue.
    /// </summary>
    public class JoinUserDetailsView : BaseFragment<JoinUserDetailsViewModel>, DatePickerDialog.IOnDateSetListener
    {
        /// <summary>
        /// Kept as a field because OnStart and OnStop attach and detach its click handler.
        /// </summary>
        JoinLoginEditTextView birthdayEditText;

        protected override int LayoutId => Resource.Layout.view_join_user_details;

        public override void OnStart()
        {
            base.OnStart();
            // birthdayEditText is assigned in OnViewCreated, before OnStart runs. The handler is
            // added here and removed in OnStop, so it is attached once per start.
            birthdayEditText.Click += BirthdayEditText_Click;
        }

        public override void OnStop()
        {
            base.OnStop();
            birthdayEditText.Click -= BirthdayEditText_Click;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            View.FindViewById<FenrevioTextView>(Resource.Id.title).Text = AppStrings.join_progress_title_my_info;
            View.FindViewById<FenrevioTextView>(Resource.Id.subtitle).Text = AppStrings.create_your_fenrevio_account;

            View.FindViewById<TextInputLayout>(Resource.Id.emailAddressEditTextContainer).Hint = AppStrings.email_hint;
            var emailEditText = View.FindViewById<JoinLoginEditTextView>(Resource.Id.emailEditText);
            // The e-mail field's message is fixed here, so EmailError only switches it on or off.
            emailEditText.ErrorText = AppStrings.invalid_email_address;

            View.FindViewById<TextInputLayout>(Resource.Id.passwordEditTextContainer).Hint = AppStrings.password_hint;
            var passwordEditText = View.FindViewById<JoinLoginEditTextView>(Resource.Id.passwordEditText);
            // The password's message is always the too-short text, shown while PasswordTooShort is
            // true.
            passwordEditText.ErrorText = AppStrings.settings_myprofile_password_dialog_short;

            View.FindViewById<TextInputLayout>(Resource.Id.firstNameEditTextContainer).Hint = AppStrings.first_name_hint;
            var firstNameEditText = View.FindViewById<JoinLoginEditTextView>(Resource.Id.firstNameEditText);
            View.FindViewById<TextInputLayout>(Resource.Id.lastNameEditTextContainer).Hint = AppStrings.last_name_hint;
            var lastNameEditText = View.FindViewById<JoinLoginEditTextView>(Resource.Id.lastNameEditText);

            View.FindViewById<TextInputLayout>(Resource.Id.birthdayEditTextContainer).Hint = AppStrings.settings_myprofile_birthdate;
            birthdayEditText = View.FindViewById<JoinLoginEditTextView>(Resource.Id.birthdayEditText);
            // The birthday is picked in the date dialog, not typed.
            birthdayEditText.Focusable = false;

            var loadingView = View.FindViewById(Resource.Id.buttonsLayoutLoadingView);

            var nextButton = View.FindViewById<TypefaceButton>(Resource.Id.nextButton);
            nextButton.Text = AppStrings.registration_continue;

            var bindingSet = this.CreateBindingSet<JoinUserDetailsView, JoinUserDetailsViewModel>();

            bindingSet.Bind(emailEditText)
                .For(x => x.Text)
                .To(x => x.Email)
                .TwoWay();

            bindingSet.Bind(emailEditText)
                .For(x => x.HasError)
                .To(x => x.EmailError);

            bindingSet.Bind(passwordEditText)
                .For(x => x.Text)
                .To(x => x.Password)
                .TwoWay();

            // Tapping the drawable on the field's right toggles the password between hidden and
            // shown. SecureTextEntry below follows PasswordIsHidden.
            bindingSet.Bind(passwordEditText)
                .For("DrawableRightClick")
                .To(x => x.TogglePasswordVisibility);

            bindingSet.Bind(passwordEditText)
                .For(x => x.SecureTextEntry)
                .To(x => x.PasswordIsHidden);

            bindingSet.Bind(passwordEditText)
                .For(x => x.HasError)
                .To(x => x.PasswordTooShort);

            bindingSet.Bind(firstNameEditText)
                .For(x => x.Text)
                .To(x => x.FirstName)
                .TwoWay();

            bindingSet.Bind(lastNameEditText)
                .For(x => x.Text)
                .To(x => x.LastName)
                .TwoWay();

            // One way only: the field shows Birthday as formatted by DisplayDateConverter, and the
            // date itself changes only through OnDateSet.
            bindingSet.Bind(birthdayEditText)
                .For(x => x.Text)
                .To(x => x.Birthday)
                .WithConversion(new DisplayDateConverter())
                .OneWay();

            bindingSet.Bind(this)
                .For("Message")
                .To(x => x.ErrorMessage)
                .OneWay();

            bindingSet.Bind(nextButton)
                .For(MvxBindingHelpers.ClickEvent(nextButton))
                .To(x => x.NextCommand);

            // Continue stays disabled whenever NextButtonEnabled is false in the view model.
            bindingSet.Bind(nextButton)
                .For(x => x.Enabled)
                .To(x => x.NextButtonEnabled);

            bindingSet.Bind(loadingView)
                .For(x => x.Visibility)
                .To(x => x.IsLoading)
                .WithConversion("Visibility", null);

            bindingSet.Apply();
        }

        void BirthdayEditText_Click(object sender, EventArgs e)
        {
            // Hides the soft keyboard left open by the text fields before the dialog shows.
            Activity.DismissKeyboard();
            // As the app's other date dialog: from 1900 to today, opened on the birthday or on today; the view model's
            // birthday check (13 or older) decides.
            new DatePickerDialogFragment(Activity, ViewModel.Birthday.Value ?? DateTime.Today, DateTime.Today, new DateTime(1900, 1, 1), this)
                .Show(ChildFragmentManager, "birthday_picker");
        }

        public void OnDateSet(DatePicker view, int year, int month, int dayOfMonth)
        {
            // DatePicker months count from 0, so one is added: year 1990, month 0, day 15 becomes
            // 15 January 1990. Setting Birthday.Value then updates the field through the one-way
            // binding.
            ViewModel.Birthday.Value = new DateTime(year, month + 1, dayOfMonth);
        }

        /// <summary>
        /// Nothing to release here, because the only handler is removed in OnStop.
        /// </summary>
        protected override void CleanUp()
        {
        }
    }
}
