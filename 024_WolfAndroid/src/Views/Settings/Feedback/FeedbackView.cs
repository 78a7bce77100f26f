/*
 * Hosts a settings screen where the user writes feedback and optionally fills in contact and
 * product purchase details. SetupView finds the entry fields, wires the toolbar send button and
 * applies the MvvmCross bindings. When the view model raises its UserRefreshed interaction,
 * OnUserRefreshed fills the fields from the view model's FeedbackInfo. Tapping send copies the
 * current field texts into a new FeedbackInfo for DoSend. A message bound from the view model
 * slides in for three seconds, then the view model's close command runs; the isDisposed flag set
 * in CleanUp stops that animation if the activity is torn down mid-way.
 */
using Android.App;
using Android.Content.PM;
using Android.Transitions;
using Android.Views;
using Android.Widget;
using AndroidX.ConstraintLayout.Widget;
using fenreVio.Extensions;
using fenreVio.Extensions.Android;
using fenreVio.Logger;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform.Core;
using Shire.Android.Controls;
using Shire.Android.Converters;
using Shire.Android.ShireMvx;
using Shire.Core.Converters;
using Shire.Core.ShireMvx;
using System;
using System.Threading.Tasks;
using Wolf.Android.Controls;
using Wolf.Android.Views.Dialogs;
using Wolf.Core.Interfaces;
using Wolf.Core.ViewModels.Settings.Feedback;
using Wolf.Core.Source.Services;
using Wolf.Core.Resources;
using Wolf.Android.Source.Views;

namespace Wolf.Android.Views.Settings.Feedback
{
    /// <summary>
    /// The listed configuration changes are handled in place rather than by recreating the
    /// activity, so rotation or keyboard changes keep the fields, bindings and event subscriptions
    /// set up here.
    /// </summary>
    [Activity(
        Theme = "@style/SettingsTheme.Light",
        ScreenOrientation = ScreenOrientation.Behind,
        ConfigurationChanges = ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.UiMode | ConfigChanges.ScreenSize)]
    public class FeedbackView : BaseKeyboardResizingView<FeedbackViewModel>, ISettingsMessage
    {
        #region - Fields -

        /// <summary>
        /// Its visibility follows the view model's busy state through the binding in DoBindingSet.
        /// </summary>
        private RelativeLayout activityIndicator;

        private LabelledTextEntry feedbackContainer;
        private LabelledTextEntry firstNameContainer;
        private LabelledTextEntry lastNameContainer;
        private LabelledTextEntry addressContainer;
        private LabelledTextEntry cityContainer;
        private LabelledTextEntry stateContainer;
        private LabelledTextEntry postalCodeContainer;
        private LabelledTextEntry phoneNumberContainer;
        private LabelledTextEntry emailContainer;
        private LabelledTextEntry serialContainer;
        private LabelledTextEntry modelContainer;
        private LabelledTextEntry purchaseLocationContainer;
        private LabelledTextEntry purchaseDateContainer;
        /// <summary>
        /// A view over the purchase date entry whose click is bound to the EditDate command, so the
        /// date comes from a picker rather than from typing; see DialogClosed.
        /// </summary>
        private View purchaseDateMask;

        /// <summary>
        /// Set first thing in CleanUp and checked by ShowSettingsMessage, both before and after its
        /// delay.
        /// </summary>
        private bool isDisposed;

        /// <summary>
        /// Backing field for UserInteraction, which the setter keeps subscribed to at most one
        /// interaction at a time.
        /// </summary>
        private IMvxInteraction<object> refreshUser;

        #endregion

        #region - Properties -

        /// <summary>
        /// Picks a separate tablet layout; both must contain the view ids looked up in SetupView.
        /// </summary>
        protected override int LayoutResId => IsTablet ? Resource.Layout.view_settings_feedback_tablet : Resource.Layout.view_settings_feedback;

        public IMvxInteraction<object> UserInteraction
        {
            get => refreshUser;
            // Unsubscribes from the previous interaction before storing the new one, so a rebind
            // does not leave OnUserRefreshed attached twice.
            set
            {
                if (refreshUser != null)
                    refreshUser.Requested -= OnUserRefreshed;
                refreshUser = value;
                refreshUser.Requested += OnUserRefreshed;
            }
        }

        #endregion

        #region - Setup View -

        protected override void SetupView()
        {
            base.SetupView();

            Toolbar.TitleText = AppStrings.settings_feedback;

            SetRootLayout(Resource.Id.rootLayout, false);

            var feedbackHeader = FindViewById<FenrevioTextView>(Resource.Id.txtFeedbackHeader);
            feedbackHeader.Text = AppStrings.feedbackview_feedback_header;

            activityIndicator = FindViewById<RelativeLayout>(Resource.Id.rlActivityIndicator);

            var optionalHeader = FindViewById<FenrevioTextView>(Resource.Id.txtOptionalHeader);
            optionalHeader.Text = AppStrings.feedbackview_additional_information_title;

            var txtOptionalLabel = FindViewById<FenrevioTextView>(Resource.Id.txtOptionalLabel);
            txtOptionalLabel.Text = AppStrings.feedbackview_additional_information_description;

            firstNameContainer = FindViewById<LabelledTextEntry>(Resource.Id.firstNameContainer);
            lastNameContainer = FindViewById<LabelledTextEntry>(Resource.Id.lastNameContainer);
            addressContainer = FindViewById<LabelledTextEntry>(Resource.Id.addressContainer);
            cityContainer = FindViewById<LabelledTextEntry>(Resource.Id.cityContainer);
            stateContainer = FindViewById<LabelledTextEntry>(Resource.Id.stateContainer);
            postalCodeContainer = FindViewById<LabelledTextEntry>(Resource.Id.postalCodeContainer);
            phoneNumberContainer = FindViewById<LabelledTextEntry>(Resource.Id.phoneNumberContainer);
            emailContainer = FindViewById<LabelledTextEntry>(Resource.Id.emailContainer);
            serialContainer = FindViewById<LabelledTextEntry>(Resource.Id.serialContainer);
            modelContainer = FindViewById<LabelledTextEntry>(Resource.Id.modelContainer);
            purchaseLocationContainer = FindViewById<LabelledTextEntry>(Resource.Id.purchaseLocationContainer);
            purchaseDateContainer = FindViewById<LabelledTextEntry>(Resource.Id.purchaseDateContainer);
            feedbackContainer = FindViewById<LabelledTextEntry>(Resource.Id.feedbackContainer);

            // Field texts are filled later, in OnUserRefreshed; here only the feedback entry is
            // set up, with the email entry as its linked entry, closing the chain built there.
            feedbackContainer?.Setup(emailContainer, AppStrings.feedback_label, AppStrings.feedback_hint);

            purchaseDateMask = FindViewById<View>(Resource.Id.purchaseDateMask);

            Toolbar.RightTextButton.Text = AppStrings.send.ToUpper();
            // Removing before adding keeps exactly one handler attached even if SetupView runs
            // again; OnResume repeats the same pattern.
            Toolbar.RightTextButton.Click -= OnSendClicked;
            Toolbar.RightTextButton.Click += OnSendClicked;

            // Bindings are applied last so that every view they target has already been found.
            DoBindingSet();
        }

        private void DoBindingSet()
        {
            var invertBoolConverter = new NegateBoolValueConverter();

            var set = this.CreateBindingSet<FeedbackView, FeedbackViewModel>();

            set.Bind(this).For(x => x.UserInteraction).To(vm => vm.UserRefreshed).OneWay();

            // The converter inverts the busy flag, so the send button is disabled while the
            // activity indicator is shown and a second send cannot be started.
            set.Bind(Toolbar.RightTextButton).For(x => x.Enabled).To(vm => vm.ShowActivityIndicator).WithConversion(invertBoolConverter);
            set.Bind(activityIndicator).For(x => x.Visibility).To(vm => vm.ShowActivityIndicator).WithConversion(new VisibilityGoneValueConverter(false));

            // Bound by name to the view model's message, reaching this view through its
            // ISettingsMessage implementation.
            set.Bind(this).For("SettingsMessage").To(vm => vm.SendFeedbackMessage).OneWay();

            set.Bind(Toolbar.BackButtonView).For(MvxBindingHelpers.ClickEvent(Toolbar.BackButtonView)).To(vm => vm.CloseViewModel);
            set.Bind(purchaseDateMask).For(MvxBindingHelpers.ClickEvent(purchaseDateMask)).To(vm => vm.EditDate);

            set.Apply();
        }

        /// <summary>
        /// Runs each time the view model raises UserRefreshed and overwrites every field with the
        /// view model's FeedbackInfo values, passing null ones on as null.
        /// </summary>
        private void OnUserRefreshed(object sender, MvxValueEventArgs<object> e)
        {
            // The fields are null until SetupView has run, so a refresh arriving earlier is logged
            // and ignored.
            if (firstNameContainer == null) { Log.Error(nameof(FeedbackView), $"{nameof(firstNameContainer)} is null!"); return; }

            // The first argument links each entry to the next one: email, first name, last name,
            // address, city, state, postal code, phone, serial, model, purchase location, purchase
            // date, then feedback, which SetupView links back to email.
            emailContainer.Setup(firstNameContainer, ViewModel.EmailHintStr, AppStrings.feedbackview_email_placeholder, ViewModel?.FeedbackInfo?.EmailAddress, global::Android.Text.InputTypes.TextVariationEmailAddress);
            firstNameContainer.Setup(lastNameContainer, AppStrings.feedbackview_firstname_hint, AppStrings.feedbackview_firstname_placeholder, ViewModel?.FeedbackInfo?.FirstName);
            lastNameContainer.Setup(addressContainer, AppStrings.feedbackview_lastname_hint, AppStrings.feedbackview_lastname_placeholder, ViewModel?.FeedbackInfo?.LastName);
            addressContainer.Setup(cityContainer, AppStrings.feedbackview_address_hint, AppStrings.feedbackview_address_placeholder, ViewModel?.FeedbackInfo?.StreetAddress);
            cityContainer.Setup(stateContainer, AppStrings.feedbackview_city_hint, AppStrings.feedbackview_city_placeholder, ViewModel?.FeedbackInfo?.City);
            stateContainer.Setup(postalCodeContainer, AppStrings.feedbackview_state_hint, AppStrings.feedbackview_state_placeholder, ViewModel?.FeedbackInfo?.State);
            postalCodeContainer.Setup(phoneNumberContainer, AppStrings.feedbackview_zipcode_hint, AppStrings.feedbackview_zipcode_placeholder, ViewModel?.FeedbackInfo?.PostalCode, global::Android.Text.InputTypes.ClassNumber);
            phoneNumberContainer.Setup(serialContainer, AppStrings.feedbackview_phone_number_hint, AppStrings.feedbackview_phone_number_placeholder, ViewModel?.FeedbackInfo?.PhoneNumber, global::Android.Text.InputTypes.ClassPhone);
            serialContainer.Setup(modelContainer, AppStrings.feedbackview_serial_number_hint, AppStrings.feedbackview_serial_number_placeholder, ViewModel?.FeedbackInfo?.SerialNumber);
            modelContainer.Setup(purchaseLocationContainer, AppStrings.feedbackview_model_number_hint, AppStrings.feedbackview_model_number_placeholder, ViewModel?.FeedbackInfo?.ModelNumber);
            purchaseLocationContainer.Setup(purchaseDateContainer, AppStrings.feedbackview_purchase_location_hint, AppStrings.feedbackview_purchase_location_placeholder, ViewModel?.FeedbackInfo?.PurchaseLocation);
            purchaseDateContainer.Setup(feedbackContainer, AppStrings.feedbackview_purchase_date_hint, AppStrings.feedbackview_purchase_date_placeholder, ViewModel?.FeedbackInfo?.PurchaseDate);
        }

        /// <summary>
        /// Builds a fresh FeedbackInfo from what is on screen rather than from the view model's
        /// copy, so unsaved edits are included.
        /// </summary>
        private void OnSendClicked(object sender, EventArgs args)
        {
            // Only marks the email entry with an error when the view model rejects its text; the
            // send below runs in either case.
            ValidateFileds();

            ViewModel.DoSend(new FeedbackInfo
            {
                Description = feedbackContainer.Text,
                FirstName = firstNameContainer.Text,
                LastName = lastNameContainer.Text,
                StreetAddress = addressContainer.Text,
                City = cityContainer.Text,
                State = stateContainer.Text,
                PostalCode = postalCodeContainer.Text,
                PhoneNumber = phoneNumberContainer.Text,
                EmailAddress = emailContainer.Text,
                SerialNumber = serialContainer.Text,
                ModelNumber = modelContainer.Text,
                PurchaseLocation = purchaseLocationContainer.Text,
                PurchaseDate = purchaseDateContainer.Text
            });
        }

        private void ValidateFileds()
        {
            if (!ViewModel.IsEmailValid(emailContainer.Text))
                emailContainer.ShowError(true);
        }

        /// <summary>
        /// Lookups happen on each call because the message may arrive after the views are gone; the
        /// early return covers both cleanup and a layout without the message view.
        /// </summary>
        public async Task ShowSettingsMessage(string message)
        {
            var root = FindViewById<ConstraintLayout>(Resource.Id.rootLayout);
            var messageView = FindViewById<FenrevioTextView>(Resource.Id.txtMessage);

            if (isDisposed || messageView == null)
                return;

            messageView.Text = message;

            // The same 500 ms slide transition is reused for showing and hiding, so the message
            // enters and leaves through the bottom edge.
            var slideDown = new Slide(GravityFlags.Bottom);
            slideDown.SetDuration(500);
            TransitionManager.BeginDelayedTransition(root, slideDown);
            messageView.Visibility = ViewStates.Visible;

            // Keeps the message visible for three seconds; the activity may be cleaned up during
            // this await, hence the second isDisposed check.
            await Task.Delay(TimeSpan.FromSeconds(3));

            if (isDisposed) return;

            TransitionManager.BeginDelayedTransition(root, slideDown);
            messageView.Visibility = ViewStates.Gone;

            // After the message hides, the screen closes through the view model rather than by
            // finishing the activity directly.
            ViewModel.CloseViewModel.SafeExecute();        
        }

        /// <summary>
        /// Dismisses the soft keyboard when a touch lands on the send or back button, before the
        /// event is passed on to those buttons.
        /// </summary>
        public override bool DispatchTouchEvent(MotionEvent ev)
        {
            var rightButton = Toolbar.RightTextButton.ContainsTouch(ev);
            var backButton = Toolbar.BackButtonView.ContainsTouch(ev);

            if (rightButton || backButton)
                this.DismissKeyboard();

            return base.DispatchTouchEvent(ev);
        }

        /// <summary>
        /// Detaching while paused means a send cannot be triggered while the activity is not in the
        /// foreground.
        /// </summary>
        protected override void OnPause()
        {
            base.OnPause();
            Toolbar.RightTextButton.Click -= OnSendClicked;
        }

        protected override void OnResume()
        {
            base.OnResume();
            // SetupView has already attached the handler before the first resume, so the removal
            // here prevents a double subscription and a double send.
            Toolbar.RightTextButton.Click -= OnSendClicked;
            Toolbar.RightTextButton.Click += OnSendClicked;
        }

        protected override void CleanUp()
        {
            // Set before base cleanup so a ShowSettingsMessage still waiting on its delay stops
            // instead of touching released views.
            isDisposed = true;
            base.CleanUp();

            feedbackContainer.DisposeSafe();
            firstNameContainer.DisposeSafe();
            lastNameContainer.DisposeSafe();
            addressContainer.DisposeSafe();
            cityContainer.DisposeSafe();
            stateContainer.DisposeSafe();
            postalCodeContainer.DisposeSafe();
            phoneNumberContainer.DisposeSafe();
            emailContainer.DisposeSafe();
            serialContainer.DisposeSafe();
            modelContainer.DisposeSafe();
            purchaseLocationContainer.DisposeSafe();
            purchaseDateContainer.DisposeSafe();
            activityIndicator.DisposeSafe();
        }

        /// <summary>
        /// Copies the picked date into the purchase date entry, as a short date string, only when
        /// the closed dialog is a date picker whose Saved flag is set; any other dialog only
        /// reaches the base handler.
        /// </summary>
        protected override void DialogClosed(ShireDialogFragment dialogFragment)
        {
            if (dialogFragment is DatePickerDialogView datePicker && datePicker.Saved)
                purchaseDateContainer.SetText(datePicker.DatePickerBinder.ToShortDateString());

            base.DialogClosed(dialogFragment);
        }
        #endregion
    }
}
