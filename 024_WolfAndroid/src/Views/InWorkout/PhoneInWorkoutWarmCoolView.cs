/*
 * Phone page for warm-up and cool-down. Once the view exists it finds its text views, action
 * button and buffer bar, then binds them to InWorkoutWarmCoolViewModel so the header, remaining
 * time, skip action and buffering state follow the view model. IsWarmup is itself a bound target
 * that relabels the action button. A click handler on the root view is attached only while the
 * page is resumed.
 */
using System;

using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

using MvvmCross.Binding.BindingContext;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform.Converters;
using Wolf.Core.Converters;
using Wolf.Core.ViewModels.InWorkout.Pages;
using Wolf.Android.Converters;
using Wolf.Android.Views.InWorkout.Pages;
using Shire.Core.ShireMvx;
using Shire.Android.Converters;
using Shire.Core.Converters;
using Shire.Android.Controls;
using Wolf.Core.Resources;

namespace Wolf.Android.Views.InWorkout
{
    [Register("wolf.android.views.inworkout.PhoneInWorkoutWarmCoolView")]
    [Platform(PlatformAttribute.FormFactorType.Phone, typeof(InWorkoutWarmCoolViewModel))]
    public class PhoneInWorkoutWarmCoolView : BaseInWorkoutPageView<InWorkoutWarmCoolViewModel>
    {
        #region Fields

        private bool _isWarmup;

        private FenrevioTextView headerLabel;
        private FenrevioTextView remainingTime;
        private FenrevioTextView skipButton;

        #endregion

        #region Properties

        protected override int LayoutId => Resource.Layout.inworkout_warm_cool_layout_phone;

        /// <summary>
        /// Set by the binding below; the setter writes to skipButton, so it works only because the
        /// binding is created after OnViewCreated has looked the button up.
        /// </summary>
        public bool IsWarmup
        {
            get => _isWarmup;
            set
            {
                _isWarmup = value;

                if (_isWarmup)
                {
                    skipButton.Text = AppStrings.skip_warm_up;
                }
                else
                {
                    skipButton.Text = AppStrings.end_cool_down;
                }
            }
        }

        #endregion

        #region Base Overrides

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            headerLabel = View.FindViewById<FenrevioTextView>(Resource.Id.header_label);

            remainingTime = View.FindViewById<FenrevioTextView>(Resource.Id.title_text);
            // This label is only the starting text; the TimeRemainingToDisplay binding replaces it
            // once applied.
            remainingTime.Text = AppStrings.warm_up_time_remaining;

            skipButton = View.FindViewById<FenrevioTextView>(Resource.Id.action_button);

            // Kept as locals because they are needed only to set up bindings here.
            var badConnectionText = View.FindViewById<FenrevioTextView>(Resource.Id.bad_connection_text);
            var bufferBar = View.FindViewById<ProgressBar>(Resource.Id.buffer_progress);

            badConnectionText.Text = AppStrings.buffering_video_bad_connection;

            // One converter ties the buffer bar's visibility to CanSkip in inverted form; the
            // other drives the warning text from WasBadConnectionDetected.
            var progressBarHideIfSkippable = new InvertedVisibilityGoneValueConverter();
            var textViewHideIfNotBad = new VisibilityGoneValueConverter(false);

            var bindingSet = this.CreateBindingSet<PhoneInWorkoutWarmCoolView, InWorkoutWarmCoolViewModel>();
            bindingSet.Bind(this)
                .For(v => v.IsWarmup)
                .To(vm => vm.IsWarmup);

            bindingSet.Bind(skipButton)
                .For(MvxBindingHelpers.ClickEvent(skipButton))
                .To(vm => vm.Skip);

            bindingSet.Bind(skipButton)
                .For("Enabled")
                .To(vm => vm.CanSkip);

            // Besides disabling the button, CanSkip dims it: the converter maps it to an alpha of
            // 1 or 0.3.
            bindingSet.Bind(skipButton)
                .For(v => v.Alpha)
                .To(vm => vm.CanSkip)
                .WithConversion(new BoolToFloatValueConverter(1f, 0.3f));

            bindingSet.Bind(badConnectionText)
                .For(v => v.Visibility)
                .To(vm => vm.WasBadConnectionDetected)
                .WithConversion(textViewHideIfNotBad);

            bindingSet.Bind(remainingTime)
                .For(v => v.Text)
                .To(vm => vm.TimeRemainingToDisplay);

            bindingSet.Bind(headerLabel)
                .For(v => v.Text)
                .To(vm => vm.HeaderText);

            bindingSet.Bind(bufferBar)
                .For(v => v.Visibility)
                .To(vm => vm.CanSkip)
                .WithConversion(progressBarHideIfSkippable);

            // Buffer fill arrives as a fraction and is converted to an integer percentage for the
            // bar's Progress.
            bindingSet.Bind(bufferBar)
                .For(v => v.Progress)
                .To(vm => vm.BufferFullFraction)
                .WithConversion(new FloatToIntPercentageConverter());

            // No binding takes effect until Apply, which also pushes the current view model
            // values, IsWarmup included.
            bindingSet.Apply();
        }

        public override void OnPause()
        {
            base.OnPause();

            // Paired with the subscription in OnResume, so the handler is attached once per resume
            // and never stacked.
            View.Click -= OnClick;
        }

        public override void OnResume()
        {
            base.OnResume();

            View.Click += OnClick;
        }

        /// <summary>
        /// Empty override; the root-view click handler is already removed in OnPause.
        /// </summary>
        protected override void CleanUp()
        {
        }

        #endregion
    }
}
