/*
 * Runs the demo-mode screensaver screen. A pulsing circle animation plays around a "touch here"
 * button, and every ten seconds the button fades out, moves to the next of five screen positions
 * and fades back in. The pulse is a loop driven by AnimationEnd events on the inner circle, which
 * alternates between scaling up and scaling down while the outer and mask circles ripple outward.
 * The move cycle starts from a System.Timers timer whose ticks are passed to the UI thread before
 * they touch views. A shared cleanedUp flag, set in CleanUp, stops both loops from using disposed
 * views.
 */
using System;
using System.Timers;
using Android.Animation;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using fenreVio.Extensions.Android;
using MvvmCross.Binding.BindingContext;
using Shire.Android.Controls;
using Shire.Android.Converters;
using Shire.Core.ShireMvx;
using Wolf.Core.RetailDemo.ViewModels.StrengthMirror;
using AnimationUtils = Android.Views.Animations.AnimationUtils;

namespace Wolf.Android.RetailDemo.Views.StrengthMirror
{
    [Activity(Theme = "@style/LightNoActionBarTheme.NoAnimation", ScreenOrientation = ScreenOrientation.Portrait, ConfigurationChanges = ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize, NoHistory = true)]
    [Platform(PlatformAttribute.FormFactorType.Mobile, typeof(StrengthMirrorDemoModeScreensaverViewModel))]
    public class StrengthMirrorDemoModeScreensaverView : DemoModeViewBase<StrengthMirrorDemoModeScreensaverViewModel>
    {
        /// <summary>
        /// Time between button moves in milliseconds: ten seconds.
        /// </summary>
        private const int ButtonMoveTimerMs = 10000;

        private RelativeLayout buttonContainer;
        private RelativeLayout screensaverContainer;
        private ImageView innerCircle;
        private ImageView outerCircle;
        private ImageView maskCircle;
        private ImageView logo;
        private FenrevioTextView experienceTrainingTextView;
        private FenrevioTextView touchHereTextView;
        private Timer timer;
        /// <summary>
        /// Index of the button's current position. It cycles 0 to 4, and 0 falls to the default
        /// (centered) case of GetLayoutParamsForLocation.
        /// </summary>
        private int locationCounter;
        /// <summary>
        /// Set once in CleanUp and checked by every animation and timer callback, so none of them
        /// touch views after disposal.
        /// </summary>
        private bool cleanedUp;
        /// <summary>
        /// True while the inner circle is scaling down with the ripple. It tells
        /// HandleScaleDownAnimationRepeat which half of the pulse to start next.
        /// </summary>
        private bool animationReversed;
        private Animation scaleDown;
        private Animation scaleUpMain;
        private Animation scaleUp;
        private Animation maskScaleUp;
        private Animator fadeIn;
        private Animator fadeOut;

        /// <summary>
        /// Values 1 to 4 select corners. Any other int, including the 0 that locationCounter
        /// produces, takes the default branch, which centers the button.
        /// </summary>
        private enum Location
        {
            TopLeft = 1,
            TopRight = 2,
            BottomLeft = 3,
            BottomRight = 4,
            Center = 5
        }

        protected override int LayoutResId => Resource.Layout.StrengthMirrorDemoScreensaverView;

        protected override void SetupView()
        {
            base.SetupView();

            buttonContainer = FindViewById<RelativeLayout>(Resource.Id.button_container);
            screensaverContainer = FindViewById<RelativeLayout>(Resource.Id.screensaverContainer);
            innerCircle = FindViewById<ImageView>(Resource.Id.innerCircle);
            innerCircle.SetImageResource(Resource.Drawable.strengthmirror_s4sdemomode_oval_white);
            outerCircle = FindViewById<ImageView>(Resource.Id.outerCircle);
            maskCircle = FindViewById<ImageView>(Resource.Id.maskCircle);
            logo = FindViewById<ImageView>(Resource.Id.contintuous_logo);
            logo.SetImageResource(Resource.Drawable.strengthmirror_s4sdemomode_continuous_logo);
            experienceTrainingTextView = FindViewById<FenrevioTextView>(Resource.Id.ExperienceTrainingLabel);
            touchHereTextView = FindViewById<FenrevioTextView>(Resource.Id.TouchHereLabel);
            
            // Must run after the view lookups, because it starts animating innerCircle
            // immediately.
            StartTouchButtonAnimations();
            EnableTimer();

            var bindingSet = this.CreateBindingSet<StrengthMirrorDemoModeScreensaverView, StrengthMirrorDemoModeScreensaverViewModel>();
            // A tap anywhere on the screensaver container fires the view model's ScreenTapped
            // command.
            bindingSet.Bind(screensaverContainer).For(MvxBindingHelpers.ClickEvent(screensaverContainer)).To(vm => vm.ScreenTapped);
            bindingSet.Bind(experienceTrainingTextView).For(x => x.Text).To(vm => vm.ExperienceTraining);
            bindingSet.Bind(touchHereTextView).For(x => x.Text).To(vm => vm.TouchHere);
            bindingSet.Apply();
        }

        /// <summary>
        /// Unsubscribes before disposing, so this timer no longer calls MoveButtonLocation. Does
        /// nothing when no timer exists.
        /// </summary>
        private void DisableTimer()
        {
            if (timer != null)
            {
                timer.Elapsed -= MoveButtonLocation;
                timer.Dispose();
                timer = null;
            }
        }

        private void EnableTimer()
        {
            // Clearing any earlier timer first keeps a single timer driving the moves if this is
            // called again.
            DisableTimer();
            // AutoReset defaults to true on System.Timers.Timer, so this fires every ten seconds
            // until disposed.
            timer = new Timer(ButtonMoveTimerMs);
            timer.Elapsed += MoveButtonLocation;
            timer.Start();
        }

        /// <summary>
        /// Builds the four circle animations, first detaching and disposing earlier instances so
        /// handlers don't stack. scaleDown and scaleUpMain both end in
        /// HandleScaleDownAnimationRepeat, which forms the loop. scaleUp and maskScaleUp hide their
        /// circle when they finish.
        /// </summary>
        private void StartTouchButtonAnimations()
        {
            if (scaleDown != null)
            {
                scaleDown.AnimationEnd -= HandleScaleDownAnimationRepeat;
                scaleDown.Dispose();
            }
            if (scaleUpMain != null)
            {
                scaleUpMain.AnimationEnd -= HandleScaleDownAnimationRepeat;
                scaleUpMain.Dispose();
            }

            scaleDown = AnimationUtils.LoadAnimation(this, Resource.Animation.strengthmirror_s4sdemomode_animations_scaledown);
            scaleDown.AnimationEnd += HandleScaleDownAnimationRepeat;

            scaleUpMain = AnimationUtils.LoadAnimation(this, Resource.Animation.strengthmirror_s4sdemomode_animations_scaleup_main);
            scaleUpMain.AnimationEnd += HandleScaleDownAnimationRepeat;
            // Starts the loop with the scale-up half; when it ends, HandleScaleDownAnimationRepeat
            // takes over.
            innerCircle.StartAnimation(scaleUpMain);

            scaleUp?.Dispose();
            scaleUp = AnimationUtils.LoadAnimation(this, Resource.Animation.strengthmirror_s4sdemomode_animations_scaleup);
            scaleUp.AnimationEnd += (sender, args) =>
            {
                outerCircle.Visibility = ViewStates.Invisible;
            };

            maskScaleUp?.Dispose();
            maskScaleUp = AnimationUtils.LoadAnimation(this, Resource.Animation.strengthmirror_s4sdemomode_animations_scaleup);
            maskScaleUp.AnimationEnd += (sender, args) =>
            {
                maskCircle.Visibility = ViewStates.Invisible;
            };
            // The mask ripple reuses the scale-up resource but runs for 400 ms after a 200 ms
            // delay, so it trails the outer circle.
            maskScaleUp.Duration = 400;
            maskScaleUp.StartOffset = 200;
        }

        /// <summary>
        /// Swaps the inner circle's animation each time one ends. For example, when scaleUpMain
        /// ends with the flag false, the flag becomes true, the inner circle scales down and the
        /// outer and mask circles appear and scale up. When scaleDown ends, the flag becomes false
        /// and scaleUpMain runs again.
        /// </summary>
        private void HandleScaleDownAnimationRepeat(object sender, EventArgs args)
        {
            if (cleanedUp)
            {
                return;
            }

            if (!animationReversed)
            {
                animationReversed = true;
                innerCircle.StartAnimation(scaleDown);
                outerCircle.StartAnimation(scaleUp);
                maskCircle.StartAnimation(maskScaleUp);
                // The circles are made visible on every cycle because the scaleUp and maskScaleUp
                // end handlers hide them again.
                outerCircle.Visibility = ViewStates.Visible;
                maskCircle.Visibility = ViewStates.Visible;
            }
            else
            {
                animationReversed = false;
                innerCircle.StartAnimation(scaleUpMain);
            }
        }

        /// <summary>
        /// Called on a timer pool thread, so all view work is posted to the UI thread.
        /// </summary>
        private void MoveButtonLocation(object sender, ElapsedEventArgs e)
        {
            RunOnUiThread(() =>
            {
                if (cleanedUp)
                {
                    return;
                }

                // Fresh animator sets are built each tick. The old fadeOut handler is detached
                // first so a stale set can't move the button a second time.
                if (fadeOut != null)
                {
                    fadeOut.AnimationEnd -= HandleFadeOutAnimationEnd;
                    fadeOut.Dispose();
                }

                // The cast requires the animator resource's root element to be a set.
                fadeOut = (AnimatorSet)AnimatorInflater.LoadAnimator(this, Resource.Animator.strengthmirror_s4sdemomode_animations_fadeout);
                fadeOut.SetTarget(buttonContainer);

                fadeIn?.Dispose();
                fadeIn = (AnimatorSet)AnimatorInflater.LoadAnimator(this, Resource.Animator.strengthmirror_s4sdemomode_animation_fadein);
                fadeIn.SetTarget(buttonContainer);

                // fadeIn is not started here. It starts from HandleFadeOutAnimationEnd once the
                // button is invisible and repositioned.
                fadeOut.AnimationEnd += HandleFadeOutAnimationEnd;
                fadeOut.Start();
            });
        }

        private void HandleFadeOutAnimationEnd(object sender, EventArgs args)
        {
            if (cleanedUp)
            {
                return;
            }
            // Advances the position 0→1→2→3→4→0. For example, 4 becomes 0, which is centered.
            locationCounter = (locationCounter + 1) % 5;

            // Assigning the mutated params back to LayoutParameters makes the view lay out again
            // at the new position.
            buttonContainer.LayoutParameters = GetLayoutParamsForLocation(locationCounter);
            fadeIn?.Start();
        }

        /// <summary>
        /// Edits the container's existing params in place. Each case removes only the rules set by
        /// the position before it in the order center, TopLeft, TopRight, BottomLeft, BottomRight,
        /// then adds its own. Margins are given in pixels. Returns null when the params aren't
        /// RelativeLayout params.
        /// </summary>
        private RelativeLayout.LayoutParams GetLayoutParamsForLocation(int l)
        {
            var location = (Location)l;
            var layoutParams = buttonContainer.LayoutParameters as RelativeLayout.LayoutParams;

            switch (location)
            {
                case Location.TopLeft:
                    layoutParams?.RemoveRule(LayoutRules.CenterInParent);
                    layoutParams?.AddRule(LayoutRules.AlignParentLeft);
                    layoutParams?.AddRule(LayoutRules.AlignParentTop);
                    layoutParams?.SetMargins(16, 16, 0, 0);
                    break;
                case Location.TopRight:
                    layoutParams?.RemoveRule(LayoutRules.AlignParentLeft);
                    layoutParams?.AddRule(LayoutRules.AlignParentRight);
                    layoutParams?.AddRule(LayoutRules.AlignParentTop);
                    layoutParams?.SetMargins(0, 16, 16, 0);
                    break;
                case Location.BottomLeft:
                    layoutParams?.RemoveRule(LayoutRules.AlignParentRight);
                    layoutParams?.RemoveRule(LayoutRules.AlignParentTop);
                    layoutParams?.AddRule(LayoutRules.AlignParentBottom);
                    layoutParams?.AddRule(LayoutRules.AlignParentLeft);
                    layoutParams?.SetMargins(16, 0, 0, 16);
                    break;
                case Location.BottomRight:
                    layoutParams?.RemoveRule(LayoutRules.AlignParentLeft);
                    layoutParams?.AddRule(LayoutRules.AlignParentBottom);
                    layoutParams?.AddRule(LayoutRules.AlignParentRight);
                    layoutParams?.SetMargins(0, 0, 16, 16);
                    break;
                default:
                    layoutParams?.RemoveRule(LayoutRules.AlignParentBottom);
                    layoutParams?.RemoveRule(LayoutRules.AlignParentRight);
                    layoutParams?.AddRule(LayoutRules.CenterInParent);
                    layoutParams?.SetMargins(0, 0, 0, 0);
                    break;
            }
            return layoutParams;
        }

        /// <summary>
        /// Sets cleanedUp before disposing, so pending timer or animation callbacks return early.
        /// Each DisposeSafe result is stored back, which clears the field.
        /// </summary>
        protected override void CleanUp()
        {
            base.CleanUp();
            cleanedUp = true;
            DisableTimer();
            buttonContainer = buttonContainer.DisposeSafe();
            innerCircle = innerCircle.DisposeSafe();
            logo = logo.DisposeSafe();
            touchHereTextView = touchHereTextView.DisposeSafe();
            experienceTrainingTextView = experienceTrainingTextView.DisposeSafe(); 
            fadeIn = fadeIn.DisposeSafe();
            fadeOut = fadeOut.DisposeSafe();
            scaleDown = scaleDown.DisposeSafe();
            // Detaches the loop handler before disposal so a finishing animation can't call back
            // into it.
            if (scaleUpMain != null)
            {
                scaleUpMain.AnimationEnd -= HandleScaleDownAnimationRepeat;
            }
            scaleUpMain = scaleUpMain.DisposeSafe();
            scaleUp = scaleUp.DisposeSafe();
            maskCircle = maskCircle.DisposeSafe();
            maskScaleUp = maskScaleUp.DisposeSafe();
        }
    }
}
