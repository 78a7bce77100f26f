/*
 * Builds the PIN-entry lock screen dialog on a swapping-background base view. OnViewCreated looks
 * up the labels, PIN indicators and keypad buttons from the lock_screen_dialog layout, fills the
 * static texts, and then calls the base class. BindViewModel wires those views to
 * LockScreenDialogViewModel in one binding set. The visibility of the pause countdown, the
 * subtitle and the four PIN indicator groups follows view-model flags, and each keypad button
 * fires a command. BindViewModel reads the fields OnViewCreated assigns, so they must be set
 * before it runs.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using Wolf.Android.Controls;
using MvvmCross.Binding.BindingContext;
using Wolf.Core.ViewModels.LockScreen;
using Shire.Android.Controls;
using Shire.Android.Converters;
using fenreVio.Extensions.Android;
using Wolf.Core.Resources;

namespace Wolf.Android.Views.Dialogs
{
    public class LockScreenDialogView : BaseSwappingBackgroundView<LockScreenDialogViewModel>
    {
        private TextView pauseTimeoutRemainingTitleLabel;
        private FenrevioTextView pauseTimeoutRemainingLabel;
        private FenrevioTextView titleLabel;
        private FenrevioTextView subtitleLabel;
        /// <summary>
        /// Each of the four PIN slots uses three TextViews: the plain and Red ones follow the
        /// mismatch flag, and the Ellipse one follows that slot's entered flag.
        /// </summary>
        private TextView pinNumber1;
        private TextView pinNumber1Red;
        private TextView pinNumber1Ellipse;
        private TextView pinNumber2;
        private TextView pinNumber2Red;
        private TextView pinNumber2Ellipse;
        private TextView pinNumber3;
        private TextView pinNumber3Red;
        private TextView pinNumber3Ellipse;
        private TextView pinNumber4;
        private TextView pinNumber4Red;
        private TextView pinNumber4Ellipse;
        /// <summary>
        /// Ten digit buttons plus delete, each mapped to a view-model command in BindViewModel.
        /// </summary>
        private Button btnNumber1;
        private Button btnNumber2;
        private Button btnNumber3;
        private Button btnNumber4;
        private Button btnNumber5;
        private Button btnNumber6;
        private Button btnNumber7;
        private Button btnNumber8;
        private Button btnNumber9;
        private Button btnNumber0;
        private Button btnDelete;
        private FenrevioTextView forgotPinButton;

        protected override int LayoutId => Resource.Layout.lock_screen_dialog;

        /// <summary>
        /// Yields null when backgroundImageUtil is null, because of the null-conditional call.
        /// </summary>
        protected override int[] imageResources => backgroundImageUtil?.GetLockScreenImages();

        /// <summary>
        /// These are plain auto-properties that nothing in this class sets, so their values come
        /// from whatever code writes them elsewhere.
        /// </summary>
        protected override float dpWidth { get; set; }
        protected override float dpHeight { get; set; }

        protected override float boxWidth { get; set; }
        protected override float boxHeight { get; set; }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            // contentView and backgroundImage are not declared here, so they are inherited members
            // that this method fills before the base call.
            contentView = view.FindViewById<LinearLayout>(Resource.Id.content);
            backgroundImage = view.FindViewById<SwappingImageView>(Resource.Id.lock_screen_background);

            pauseTimeoutRemainingTitleLabel = view.FindViewById<TextView>(Resource.Id.lock_screen_auto_exit_title);
            pauseTimeoutRemainingLabel = view.FindViewById<FenrevioTextView>(Resource.Id.pause_timeout_remaining);

            titleLabel = view.FindViewById<FenrevioTextView>(Resource.Id.tvTitle);
            // Title and subtitle texts are assigned once from AppStrings rather than bound.
            titleLabel.Text = AppStrings.lock_screen_dialog_title;
            subtitleLabel = view.FindViewById<FenrevioTextView>(Resource.Id.tvSubTitle);
            subtitleLabel.Text = AppStrings.lock_screen_dialog_subtitle;

            pinNumber1 = view.FindViewById<TextView>(Resource.Id.pinNumber1);
            pinNumber1Red = view.FindViewById<TextView>(Resource.Id.pinNumber1Red);
            pinNumber1Ellipse = view.FindViewById<TextView>(Resource.Id.pinNumber1Ellipse);
            pinNumber2 = view.FindViewById<TextView>(Resource.Id.pinNumber2);
            pinNumber2Red = view.FindViewById<TextView>(Resource.Id.pinNumber2Red);
            pinNumber2Ellipse = view.FindViewById<TextView>(Resource.Id.pinNumber2Ellipse);
            pinNumber3 = view.FindViewById<TextView>(Resource.Id.pinNumber3);
            pinNumber3Red = view.FindViewById<TextView>(Resource.Id.pinNumber3Red);
            pinNumber3Ellipse = view.FindViewById<TextView>(Resource.Id.pinNumber3Ellipse);
            pinNumber4 = view.FindViewById<TextView>(Resource.Id.pinNumber4);
            pinNumber4Red = view.FindViewById<TextView>(Resource.Id.pinNumber4Red);
            pinNumber4Ellipse = view.FindViewById<TextView>(Resource.Id.pinNumber4Ellipse);

            btnNumber1 = view.FindViewById<Button>(Resource.Id.btnNumber1);
            btnNumber2 = view.FindViewById<Button>(Resource.Id.btnNumber2);
            btnNumber3 = view.FindViewById<Button>(Resource.Id.btnNumber3);
            btnNumber4 = view.FindViewById<Button>(Resource.Id.btnNumber4);
            btnNumber5 = view.FindViewById<Button>(Resource.Id.btnNumber5);
            btnNumber6 = view.FindViewById<Button>(Resource.Id.btnNumber6);
            btnNumber7 = view.FindViewById<Button>(Resource.Id.btnNumber7);
            btnNumber8 = view.FindViewById<Button>(Resource.Id.btnNumber8);
            btnNumber9 = view.FindViewById<Button>(Resource.Id.btnNumber9);
            btnNumber0 = view.FindViewById<Button>(Resource.Id.btnNumber0);
            btnDelete = view.FindViewById<Button>(Resource.Id.btnDelete);

            forgotPinButton = view.FindViewById<FenrevioTextView>(Resource.Id.forgot_pin);
            forgotPinButton.Text = AppStrings.lock_screen_dialog_forgot_lock_pin;

            // The base call comes last, after every field above has been assigned.
            base.OnViewCreated(view, savedInstanceState);
        }

        protected override void BindViewModel()
        {
            var set = this.CreateBindingSet<LockScreenDialogView, LockScreenDialogViewModel>();

            // These OneWay bindings push the view model's indexes onto this view's own inherited
            // properties.
            set.Bind(this).For(x => x.CurrentImageIndex).To(vm => vm.CurrentImageIndex).OneWay();
            set.Bind(this).For(x => x.CurrentPositionIndex).To(vm => vm.CurrentPositionIndex).OneWay();

            // This text is set directly, not bound; it is trimmed and upper-cased with the current
            // culture.
            pauseTimeoutRemainingTitleLabel.Text = AppStrings.lock_screen_dialog_workout_ends_in.Trim().ToUpper();
            // The countdown title and the countdown value share PauseTimeoutVisible, so they
            // appear and disappear together.
            set.Bind(pauseTimeoutRemainingTitleLabel)
                .For(x => x.Visibility)
                .To(vm => vm.PauseTimeoutVisible)
                .WithConversion(new VisibilityGoneValueConverter());
            set.Bind(pauseTimeoutRemainingLabel)
                .For(v => v.Text)
                .To(vm => vm.PauseTimeoutRemainingText)
                .OneWay();
            set.Bind(pauseTimeoutRemainingLabel)
                .For(x => x.Visibility)
                .To(vm => vm.PauseTimeoutVisible)
                .WithConversion(new VisibilityGoneValueConverter());

            /* Error labels */
            set.Bind(subtitleLabel)
                .For(x => x.Visibility)
                .To(vm => vm.LockPinDoesntMatch)
                .WithConversion(new VisibilityInvisibleValueConverter());

            /* PIN indicators */

            // show when no error
            set.Bind(pinNumber1)
                .For(x => x.Visibility)
                .To(vm => vm.LockPinDoesntMatch)
                .WithConversion(new VisibilityInvisibleValueConverter(true));
            // The Red variant is bound to the same flag but with false as the converter argument,
            // the counterpart of the true used for the plain indicator.
            set.Bind(pinNumber1Red)
                .For(x => x.Visibility)
                .To(vm => vm.LockPinDoesntMatch)
                .WithConversion(new VisibilityInvisibleValueConverter(false));
            // The filled marker tracks only whether this slot has a digit, independently of the
            // mismatch flag.
            set.Bind(pinNumber1Ellipse)
                .For(x => x.Visibility)
                .To(vm => vm.PinNumber1Entered)
                .WithConversion(new VisibilityInvisibleValueConverter(false));

            // Slots 2 to 4 repeat slot 1's pattern, each with its own Entered flag.
            set.Bind(pinNumber2)
                .For(x => x.Visibility)
                .To(vm => vm.LockPinDoesntMatch)
                .WithConversion(new VisibilityInvisibleValueConverter(true));
            set.Bind(pinNumber2Red)
                .For(x => x.Visibility)
                .To(vm => vm.LockPinDoesntMatch)
                .WithConversion(new VisibilityInvisibleValueConverter(false));
            set.Bind(pinNumber2Ellipse)
                .For(x => x.Visibility)
                .To(vm => vm.PinNumber2Entered)
                .WithConversion(new VisibilityInvisibleValueConverter(false));

            set.Bind(pinNumber3)
                .For(x => x.Visibility)
                .To(vm => vm.LockPinDoesntMatch)
                .WithConversion(new VisibilityInvisibleValueConverter(true));
            set.Bind(pinNumber3Red)
                .For(x => x.Visibility)
                .To(vm => vm.LockPinDoesntMatch)
                .WithConversion(new VisibilityInvisibleValueConverter(false));
            set.Bind(pinNumber3Ellipse)
                .For(x => x.Visibility)
                .To(vm => vm.PinNumber3Entered)
                .WithConversion(new VisibilityInvisibleValueConverter(false));

            set.Bind(pinNumber4)
                .For(x => x.Visibility)
                .To(vm => vm.LockPinDoesntMatch)
                .WithConversion(new VisibilityInvisibleValueConverter(true));
            set.Bind(pinNumber4Red)
                .For(x => x.Visibility)
                .To(vm => vm.LockPinDoesntMatch)
                .WithConversion(new VisibilityInvisibleValueConverter(false));
            set.Bind(pinNumber4Ellipse)
                .For(x => x.Visibility)
                .To(vm => vm.PinNumber4Entered)
                .WithConversion(new VisibilityInvisibleValueConverter(false));

            // All ten digit buttons invoke the same ClickNumber command and differ only in the
            // string parameter; for example, tapping btnNumber7 passes "7".
            set.Bind(btnNumber1).For(MvxBindingHelpers.ClickEvent(btnNumber1)).To(vm => vm.ClickNumber).CommandParameter("1");
            set.Bind(btnNumber2).For(MvxBindingHelpers.ClickEvent(btnNumber2)).To(vm => vm.ClickNumber).CommandParameter("2");
            set.Bind(btnNumber3).For(MvxBindingHelpers.ClickEvent(btnNumber3)).To(vm => vm.ClickNumber).CommandParameter("3");
            set.Bind(btnNumber4).For(MvxBindingHelpers.ClickEvent(btnNumber4)).To(vm => vm.ClickNumber).CommandParameter("4");
            set.Bind(btnNumber5).For(MvxBindingHelpers.ClickEvent(btnNumber5)).To(vm => vm.ClickNumber).CommandParameter("5");
            set.Bind(btnNumber6).For(MvxBindingHelpers.ClickEvent(btnNumber6)).To(vm => vm.ClickNumber).CommandParameter("6");
            set.Bind(btnNumber7).For(MvxBindingHelpers.ClickEvent(btnNumber7)).To(vm => vm.ClickNumber).CommandParameter("7");
            set.Bind(btnNumber8).For(MvxBindingHelpers.ClickEvent(btnNumber8)).To(vm => vm.ClickNumber).CommandParameter("8");
            set.Bind(btnNumber9).For(MvxBindingHelpers.ClickEvent(btnNumber9)).To(vm => vm.ClickNumber).CommandParameter("9");
            set.Bind(btnNumber0).For(MvxBindingHelpers.ClickEvent(btnNumber0)).To(vm => vm.ClickNumber).CommandParameter("0");
            // Delete runs ClickDelete with no parameter.
            set.Bind(btnDelete).For(MvxBindingHelpers.ClickEvent(btnDelete)).To(vm => vm.ClickDelete);

            set.Bind(forgotPinButton).For(MvxBindingHelpers.ClickEvent(forgotPinButton)).To(vm => vm.ForgotLockPin);

            // None of the bindings in the set take effect until Apply runs.
            set.Apply();
        }
    }
}
