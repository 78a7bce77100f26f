/*
 * Connects the in-workout pause overlay to its view model. SetupAndBindPauseResumeItems creates
 * the shared bindingSet and passes it to helpers that add the pulse, training-mode and caption
 * bindings, then applies every binding in one call at the end. Many layout choices are made once
 * from flags read directly rather than bound, such as the headless bike theme, built-in club unit,
 * club BLE mode and small tablet layout, so later changes to those flags don't re-run the
 * branches. On small tablets the layout constraints are also rearranged in code.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.Core.Content;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using Google.Android.Material.AppBar;
using Google.Android.Material.Button;
using MvvmCross;
using MvvmCross.Binding.BindingContext;
using Plugin.InAppBilling;
using Shire.Android;
using Shire.Android.Controls;
using Shire.Android.Converters;
using Shire.Core.ShireMvx;
using Splat;
using Wolf.Android.Controls;
using Wolf.Android.Controls.InWorkout;
using Wolf.Android.Converters;
using Wolf.Core;
using Wolf.Core.Controls;
using Wolf.Core.Converters;
using Wolf.Core.Resources;
using Wolf.Core.ViewModels;
using Wolf.Core.ViewModels.InWorkout;
using Wolf.Core.ViewModels.InWorkout.Widgets;
using Wolf.Android.Music.FeedFm;

namespace Wolf.Android.Views.InWorkout
{
    public partial class InWorkoutView : BaseActivity<InWorkoutViewModel>, ViewTreeObserver.IOnGlobalLayoutListener
    {
        /// <summary>
        /// The overlay view fields are used without null checks, and ViewModel is dereferenced
        /// directly at its first use, so all of them must be assigned before this runs.
        /// </summary>
        private void SetupAndBindPauseResumeItems()
        {
            // Replaces the bindingSet field with a fresh set; the helper calls below add to this
            // same set, so every binding goes live together at Apply.
            bindingSet = this.CreateBindingSet<InWorkoutView, InWorkoutViewModel>();

            // This one converter instance is reused by several visibility bindings below.
            Shire.Android.Converters.VisibilityGoneValueConverter visibilityConverter = new Shire.Android.Converters.VisibilityGoneValueConverter(false);
            var invertedVisibilityConverter = new InvertedVisibilityGoneValueConverter();
            var floatToIntPercentageConverter = new FloatToIntPercentageConverter();

            // The pulse and training-mode bindings join this set before Apply, so they start at
            // the same time as the rest.
            SetupAndBindPausePulse(bindingSet);
            // Detaching before attaching keeps exactly one handler if this setup runs more than
            // once; the same pattern is used for the resume screen click.
            audioSettingsButton.Click -= PauseVolumeSettings_Click;
            audioSettingsButton.Click += PauseVolumeSettings_Click;
            bindingSet.Bind(audioSettingsButton).For(x => x.Visibility).To(vm => vm.VolumeScreenAvailable).WithConversion(visibilityConverter).OneWay();
            // Chosen once and not bound: the full label when FeedFm is in use or trainer select
            // station is on, otherwise the no-FeedFm label; the small tablet path may replace it.
            audioSettingsButton.Text = ViewModel.IsUsingFeedFmService || ViewModel.TrainerSelectStationEnabled.Value ? AppStrings.audio_settings_button.ToUpper() : AppStrings.audio_settings_button_no_feedfm.ToUpper();

            // Add resume section
            pauseResumeScreen.Click -= this.PauseResumeScreenDismiss;
            pauseResumeScreen.Click += this.PauseResumeScreenDismiss;

            // Add nav buttons
            bindingSet.Bind(pauseFeedFmWidget).For(x => x.CurrentState).To(vm => vm.FeedFmMusicState).OneWay();
            SetUpLeftPauseOverlayNavButton(visibilityConverter);
            pauseOverlayRightNavItem.NavigationLabelText = AppStrings.fullscreen.ToUpperInvariant();

            // In the headless bike theme the dedicated full-screen item drives ToggleFullScreen
            // and the right item is hidden; otherwise the right item does it and the dedicated
            // item is hidden, so only one visible item shows IsFullScreen through Selected.
            if (UseHeadlessBikeTheme)
            {
                pauseOverlayRightNavItem.Visibility = ViewStates.Gone;
                pauseOverlayFullScreenNavItem.NavigationLabelText = AppStrings.fullscreen.ToUpperInvariant();
                pauseOverlayFullScreenNavItem.SetPrimaryTextColor(Wolf.Core.Controls.Colors.Shark80Alpha.ToNative());

                bindingSet.Bind(pauseOverlayFullScreenNavItem.NavigationButton).For(MvxBindingHelpers.ClickEvent(pauseOverlayFullScreenNavItem.NavigationButton)).To(x => x.widgetManager.ToggleFullScreen);
                bindingSet.Bind(pauseOverlayFullScreenNavItem.NavigationButton).For(x => x.Selected).To(x => x.widgetManager.IsFullScreen);
            }
            else
            {
                pauseOverlayFullScreenNavItem.Visibility = ViewStates.Gone;

                bindingSet.Bind(pauseOverlayRightNavItem.NavigationButton).For(MvxBindingHelpers.ClickEvent(pauseOverlayRightNavItem.NavigationButton)).To(x => x.widgetManager.ToggleFullScreen);
                bindingSet.Bind(pauseOverlayRightNavItem.NavigationButton).For(x => x.Selected).To(x => x.widgetManager.IsFullScreen);
            }
            // Add music controls here
            bindingSet.Bind(pauseFeedFmWidget).For(v => v.IsTrainerSelectStation).To(vm => vm.TrainerSelectStationEnabled).OneWay();
            bindingSet.Bind(pauseTimeoutRemainingLabel).For(v => v.Text).To(vm => vm.PauseTimeoutRemainingText).OneWay();

            // The resume button and the resume-movement prompt follow the same flag through
            // opposite converters, so a resumable pause shows the button and a non-resumable one
            // shows the prompt instead.
            bindingSet.Bind(resumeButton).For(MvxBindingHelpers.ClickEvent(resumeButton)).To(vm => vm.ResumeButtonTapped);

            bindingSet.Bind(resumeButton)
                .For(v => v.Visibility)
                .To(vm => vm.UseResumablePauseScreen)
                .WithConversion(visibilityConverter);

            bindingSet.Bind(resumeMovementTextView)
                .For(v => v.Visibility)
                .To(vm => vm.UseResumablePauseScreen)
                .WithConversion(invertedVisibilityConverter);

            bindingSet.Bind(finishButton).For(MvxBindingHelpers.ClickEvent(finishButton)).To(vm => vm.StopButtonTapped);

            // These bindings name the converter by the string "Visibility", resolved when bindings
            // are applied, instead of the converter instances created above.
            bindingSet.Bind(goToCooldownButton).For(x => x.Visibility).To(vm => vm.GoToCooldownButtonVisible).WithConversion("Visibility").OneWay();
            bindingSet.Bind(goToCooldownButton).For(x => x.Text).To(vm => vm.GoToCooldownText).OneWay();
            bindingSet.Bind(goToCooldownButton).For(MvxBindingHelpers.ClickEvent(goToCooldownButton)).To(vm => vm.GoToCooldown).OneWay();

            // The arrow shares the cooldown button's flag so both appear and hide together.
            bindingSet.Bind(cooldownArrow).For(x => x.Visibility).To(vm => vm.GoToCooldownButtonVisible).WithConversion("Visibility").OneWay();

            bindingSet.Bind(goToLockScreenButton).For(x => x.Visibility).To(vm => vm.LockScreenVisible).WithConversion("Visibility").OneWay();
            bindingSet.Bind(goToLockScreenButton).For(MvxBindingHelpers.ClickEvent(goToLockScreenButton)).To(vm => vm.GoToLockScreen).OneWay();
            goToLockScreenButton.Text = AppStrings.in_workout_lock_screen_button_text;
            
            // Binds a property of this view itself, so the view model's volume type reaches the
            // overlay's slider logic.
            bindingSet.Bind(this).For(x => x.PauseOverlayVolumeSliderType).To(vm => vm.WorkoutPauseVolumeType).OneWay();
            bindingSet.Bind(volumeSeekBar).For(x => x.Visibility).To(vm => vm.VolumeScreenAvailable).WithConversion(visibilityConverter).OneWay();

            // Checked once at setup: the seek bar follows SystemVolume only if the type is
            // UserThenSystem now, and the converter turns the float volume into an integer
            // percentage for Progress.
            if (ViewModel.WorkoutPauseVolumeType == VolumeType.UserThenSystem)
            {
                bindingSet.Bind(volumeSeekBar.SeekBar).For(x => x.Progress).To(vm => vm.SystemVolume).WithConversion(floatToIntPercentageConverter).OneWay();
            }

            // bluetoothAccessoryButton holds one of two different views; later code casts it to
            // Button or BluetoothAccessoriesButton using this same IsBuiltInClubUnit test.
            if (ViewModel.IsBuiltInClubUnit)
            {
                // There is no connect feature for a BLE Club
                bluetoothAccessoryButton = pauseResumeScreen.FindViewById<Button>(Resource.Id.head_phone_btn_club_no_connect);
            }
            else
            {
                bluetoothAccessoryButton = pauseResumeScreen.FindViewById<BluetoothAccessoriesButton>(Resource.Id.head_phone_btn);
            }

            // On a small tablet the accessory button is hidden and gets no bindings at all, so its
            // visibility flag never overrides the Gone set here.
            if (ShouldUseSmallerTabletLayout())
            {
                bluetoothAccessoryButton.Visibility = ViewStates.Gone;
                ReformatPauseScreenForSmallTablet();
            }
            else
            {
                
                if (ViewModel.IsBuiltInClubUnit)
                {
                    // The club button only shows title text, while the custom accessories button
                    // below receives the whole BluetoothButtonViewModel as its DataContext.
                    bindingSet.Bind(bluetoothAccessoryButton as Button).For(v => v.Text).To(vm => vm.BluetoothButtonViewModel.TitleText);
                }
                else
                {
                    (bluetoothAccessoryButton as BluetoothAccessoriesButton).DataContext = ViewModel.BluetoothButtonViewModel;
                }
                bindingSet.Bind(bluetoothAccessoryButton).For(MvxBindingHelpers.ClickEvent(bluetoothAccessoryButton)).To(vm => vm.HeadphonesButtonTapped);
                // Activated reflects whether an accessory is connected, letting the button style
                // itself for the connected state.
                bindingSet.Bind(bluetoothAccessoryButton).For(v => v.Activated).To(vm => vm.BluetoothButtonViewModel.IsBluetoothAccessoryConnected);

                bindingSet.Bind(bluetoothAccessoryButton).For(v => v.Visibility).To(vm => vm.IsShowingHeadphonesButton).WithConversion(visibilityConverter);
            }


            // Setup the Captions
            SetupAndBindPauseCaptions(bindingSet);

            // The null-conditional sends a missing ViewModel to the else branch.
            if (ViewModel?.IsClubBle ?? false)
            {
                // Club Ble doesn't need a pause button, It uses the club button as the end of workout button.
                pauseButton.Visibility = ViewStates.Invisible;
                // In club BLE mode the end button issues StopButtonTapped, the same command as
                // finishButton, and is shown only with a resumable pause screen.
                bindingSet.Bind(clubEndButton).For(MvxBindingHelpers.ClickEvent(clubEndButton)).To(vm => vm.StopButtonTapped);
                bindingSet.Bind(clubEndButton).For(v => v.Visibility).To(vm => vm.UseResumablePauseScreen).WithConversion(visibilityConverter);
            }
            else
            {
                clubEndButton.Visibility = ViewStates.Gone;

                // Normal Club Behavior
                bindingSet.Bind(pauseButton).For(MvxBindingHelpers.ClickEvent(pauseButton)).To(vm => vm.PauseButtonTapped);
            }

            resumeMovementTextView.Text = AppStrings.resume_movement_to_continue.ToUpper();
            resumeQuitWorkoutEndsInLabel.Text = AppStrings.workout_ends_in.Trim().ToUpper();

            // Only an explicit false recolors the finish button; a null flag leaves its default
            // colors.
            if (ViewModel?.UseResumablePauseScreen?.Value == false)
            {
                finishButton.ButtonColor = Wolf.Core.Controls.Colors.Named0069D2.ToNative();
                finishButton.IconTint = Wolf.Core.Controls.Colors.NamedFFFFFF.ToNative();
            }
            // Activates every binding added above and by the helpers; bindings added to the set
            // after this call are not activated by it.
            bindingSet.Apply();
        }

        /// <summary>
        /// Rewrites the pause layout for small tablets: resume_quit_layout loses its top constraint
        /// and its bottom is aligned to the bottom of headphones_accessories_btn with a 24 dp
        /// margin, converted to pixels by DpToPx. Unlike the default label, the short audio label
        /// here checks only IsUsingFeedFmService.
        /// </summary>
        private void ReformatPauseScreenForSmallTablet()
        {

            var constraint = new AndroidX.ConstraintLayout.Widget.ConstraintSet();
            // Cloning copies the container's current constraints, so ApplyTo keeps every
            // constraint not edited here.
            constraint.Clone(pauseContainer);
            audioSettingsButton.Text = ViewModel.IsUsingFeedFmService ? AppStrings.audio_settings_button_small.ToUpper() : AppStrings.audio_settings_button_small_no_feedfm.ToUpper();
            constraint.Clear(Resource.Id.resume_quit_layout, AndroidX.ConstraintLayout.Widget.ConstraintSet.Top);
            constraint.Connect(Resource.Id.resume_quit_layout, AndroidX.ConstraintLayout.Widget.ConstraintSet.Bottom, Resource.Id.headphones_accessories_btn, AndroidX.ConstraintLayout.Widget.ConstraintSet.Bottom);
            constraint.SetMargin(Resource.Id.resume_quit_layout, AndroidX.ConstraintLayout.Widget.ConstraintSet.Bottom, DpToPx(24));
            constraint.ApplyTo(pauseContainer);
        }

        /// <summary>
        /// Only adds bindings to the given set and never applies them, so it relies on the caller
        /// calling Apply afterwards.
        /// </summary>
        private void SetupAndBindPausePulse(MvxFluentBindingDescriptionSet<InWorkoutView, InWorkoutViewModel> pauseBindingSet)
        {
            var visibilityConverter = new Shire.Android.Converters.VisibilityGoneValueConverter(false);

            // Looked up from the whole activity rather than from pauseResumeScreen.
            activePulseToggle = FindViewById<AndroidX.AppCompat.Widget.SwitchCompat>(Resource.Id.ap_toggle);
            activePulseToggle.Text = AppStrings.activepulse.ToUpperInvariant();
            pauseBindingSet.Bind(activePulseToggle).For(v => v.Visibility).To(vm => vm.ShowActivePulseToggle).WithConversion(visibilityConverter);
            pauseBindingSet.Bind(activePulseToggle).For(v => v.Checked).To(vm => vm.ActivePulseEnabled);
            var pulseTextView = FindViewById<FenrevioTextView>(Resource.Id.ap_text);
            // Read once from the view model value and not bound, so later changes to the text
            // don't reach the view; the same holds for the training-mode text.
            pulseTextView.Text = ViewModel.ActivePulseToggleText.Value;
            pauseBindingSet.Bind(pulseTextView).For(v => v.Visibility).To(vm => vm.ShowActivePulseToggle).WithConversion(visibilityConverter);

            smartAdjustToggle = FindViewById<AndroidX.AppCompat.Widget.SwitchCompat>(Resource.Id.smartAdjustButton);

            smartAdjustToggle.Text = AppStrings.training_mode.ToUpperInvariant();
            var smartAdjustText = FindViewById<FenrevioTextView>(Resource.Id.smartAdjustButtonText);
            smartAdjustText.Text = ViewModel.SmartAdjustToggleText.Value;
            // Mirrors the full-screen choice: the headless bike theme uses the overlay nav item
            // with Selected and a click command, other themes use the switch and its label bound
            // to the same flags.
            if (UseHeadlessBikeTheme)
            {
                smartAdjustToggle.Visibility = ViewStates.Gone;
                smartAdjustText.Visibility = ViewStates.Gone;
                pauseOverlaySmartAdjustItem.NavigationLabelText = AppStrings.inworkout_settings_smartadjust.ToUpperInvariant();
                pauseOverlaySmartAdjustItem.SetPrimaryTextColor(Wolf.Core.Controls.Colors.Shark80Alpha.ToNative());
                pauseBindingSet.Bind(pauseOverlaySmartAdjustItem).For(x => x.Visibility).To(vm => vm.ShowSmartAdjustToggle).WithConversion(visibilityConverter);
                // Selected mirrors TrainingModeEnabled and a click calls ToggleTrainingMode, so
                // the item acts as a toggle without a switch widget.
                pauseBindingSet.Bind(pauseOverlaySmartAdjustItem.NavigationButton).For(x => x.Selected).To(vm => vm.TrainingModeEnabled);
                pauseBindingSet.Bind(pauseOverlaySmartAdjustItem.NavigationButton).For(MvxBindingHelpers.ClickEvent(pauseOverlaySmartAdjustItem.NavigationButton)).To(vm => vm.ToggleTrainingMode);
            }
            else
            {
                pauseOverlaySmartAdjustItem.Visibility = ViewStates.Gone;
                pauseBindingSet.Bind(smartAdjustToggle).For(x => x.Visibility).To(vm => vm.ShowSmartAdjustToggle).WithConversion(visibilityConverter);
                pauseBindingSet.Bind(smartAdjustToggle).For(x => x.Checked).To(vm => vm.TrainingModeEnabled);
                pauseBindingSet.Bind(smartAdjustText).For(x => x.Visibility).To(vm => vm.ShowSmartAdjustToggle).WithConversion(visibilityConverter);
            }
        }
    }
}
