/*
 * Drives a looping screensaver for retail demo mode. Once the main view has been laid out, it
 * measures the view and ring sizes and builds a chain of Android property and value animators from
 * them. A long back-and-forth drift of the main view and both buttons runs on its own
 * indefinitely. Meanwhile a master sequence expands the main view, grows and fades in the logo,
 * pulses two rings, cycles the console-type content strings, collapses the blue circle and
 * cross-fades the buttons, then resets the views and restarts itself. Taps on the container go to
 * the view model's ScreenTapped command, and CleanUp cancels and disposes every animator and view.
 */
#region Built-in namespaces

using System.Collections.Generic;

#endregion

#region Android framework namespaces

using Android.Animation;
using Android.App;
using Android.Content.PM;
using Android.Views;
using Android.Widget;
using AndroidX.ConstraintLayout.Widget;
using Shire.Android.Controls;

#endregion

#region Core usings

using Wolf.Core.RetailDemo.ViewModels;
using Wolf.Core.Resources;

#endregion

#region 3rd party libraries

using fenreVio.Extensions.Android;
using MvvmCross.Binding.BindingContext;
using Shire.Core.ShireMvx;

#endregion

namespace Wolf.Android.RetailDemo.Views
{
    /// <summary>
    /// NoHistory keeps this activity out of the back stack. Listing orientation, screen size and
    /// keyboard changes means Android does not recreate the activity for those, so the running
    /// animation loop and the measured sizes survive them.
    /// </summary>
    [Activity(ScreenOrientation = ScreenOrientation.Behind, Theme = "@style/LightNoActionBarTheme.NoAnimation", NoHistory = true, ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden)]
    [Platform(default(PlatformAttribute.FormFactorType), typeof(RetailDemoModeScreensaverViewModel))]
    public class RetailDemoModeScreensaverView : DemoModeViewBase<RetailDemoModeScreensaverViewModel>, ViewTreeObserver.IOnGlobalLayoutListener
    {
        #region Variables

        /// <summary>
        /// Half of the gap between the display width and the main view width, computed in
        /// OnGlobalLayout; the drift animation moves between its negative and positive value.
        /// </summary>
        private float horizontalHalfMargin;

        /// <summary>
        /// Found in SetupView and released in CleanUp; the animator update and end handlers check
        /// isCleanedUp before touching them.
        /// </summary>
        private ConstraintLayout mainView;
        private ConstraintLayout screensaverContainer;
        private ImageView logo;
        private ImageView mainRing;
        private ImageView pulseRingOne;
        private ImageView pulseRingTwo;
        private ImageView blueCircle;
        private FenrevioTextView contentTextView;
        private Button touchHereTextButton;
        private Button touchHereButton;

        /// <summary>
        /// Content strings for the current console type, read once in SetupView. Index 0 is shown
        /// first and after every reset, so the list must hold at least one entry or the indexing
        /// throws.
        /// </summary>
        private List<string> contentList;

        /// <summary>
        /// Index of the string currently shown; advanced by the fade-out end handler and reset to 0
        /// when the full cycle ends.
        /// </summary>
        private int currentContentIndex;

        /// <summary>
        /// Set as the last step of CleanUp, so a second call only runs the base clean-up.
        /// </summary>
        private bool cleanedUp;

        /// <summary>
        /// Durations in milliseconds shared by the animators below.
        /// </summary>
        private const long veryShortDuration = 250L;
        private const long shortDuration = 500L;
        private const long mediumDuration = 750L;
        private const long longDuration = 1000L;
        private const long veryLongDuration = 2000L;
        /// <summary>
        /// One leg of the drift; with reverse repeating, a full there-and-back swing takes 26000
        /// ms.
        /// </summary>
        private const long mainViewTranslationDuration = 13000L;
        /// <summary>
        /// Spacer in the master sequence during which the content strings keep cycling through
        /// their own end handlers.
        /// </summary>
        private const long delayAllContentTextAnimations = 15000L;

        private const float transparentAlpha = 0f;
        private const float opaqueAlpha = 1f;
        private const float scaleFullSize = 1f;
        private const float scaleInvisible = 0f;
        private const float noTranslation = 0f;
        private const float noLength = 0f;

        /// <summary>
        /// Both sizes stay zero until OnGlobalLayout reads them from the measured views, so any
        /// animator built from them must be created after that point.
        /// </summary>
        private float widthOfMainView;
        private float staticRingDiameter;

        /// <summary>
        /// Pixel sizes and offsets used as raw animator values; the ring pulses grow from
        /// staticRingDiameter up to this size.
        /// </summary>
        private const float maxRingDiameter = 450f;
        private const float contentTextTranslateY = 100f;
        private const float buttonTranslateY = 246f;
        private const float logoWidth = 190f;

        /// <summary>
        /// Kept as fields so their end handlers can restart or cancel them and CleanUp can cancel
        /// and dispose them.
        /// </summary>
        private AnimatorSet BackAndForthCombined;
        private AnimatorSet FullAnimationCycle;
        private AnimatorSet RingPulse;
        private AnimatorSet ContentSlideFadeInAnimation;
        private ObjectAnimator ContentFadeOutAnimation;
		#endregion

		protected override int LayoutResId => Resource.Layout.RetailDemoModeScreensaverView;

        protected override void SetupView()
        {
            base.SetupView();

            // The first string goes into the text view a few lines below, before any animation
            // runs.
            contentList = ViewModel.getContentForCurrentConsoleType();

            mainView = FindViewById<ConstraintLayout>(Resource.Id.mainView);

            // Register a global layout listener on the view that tells us when the view has been measured.
            mainView.ViewTreeObserver.AddOnGlobalLayoutListener(this);

            screensaverContainer = FindViewById<ConstraintLayout>(Resource.Id.screensaverContainer);
            logo = FindViewById<ImageView>(Resource.Id.logo);
            mainRing = FindViewById<ImageView>(Resource.Id.mainRing);
            pulseRingOne = FindViewById<ImageView>(Resource.Id.pulseRingOne);
            pulseRingTwo = FindViewById<ImageView>(Resource.Id.pulseRingTwo);
            blueCircle = FindViewById<ImageView>(Resource.Id.blueCircle);
            contentTextView = FindViewById<FenrevioTextView>(Resource.Id.contentTextView);
            contentTextView.Text = contentList[0];
            touchHereTextButton = FindViewById<Button>(Resource.Id.touchHereTextButton);
            // Both buttons show the same label; the cycle later cross-fades from one to the other.
            touchHereTextButton.Text = AppStrings.retail_demo_mode_screensaver_press_here;
            touchHereButton = FindViewById<Button>(Resource.Id.touchHereButton);
            touchHereButton.Text = AppStrings.retail_demo_mode_screensaver_press_here;

            //  Bindings
            this.CreateBindingSet<RetailDemoModeScreensaverView, RetailDemoModeScreensaverViewModel>()
                .Bind(screensaverContainer).For(screensaverContainer.ClickEvent()).To(vm => vm.ScreenTapped)
                .Apply();

		}

		/// <summary>
		/// Builds one pulse from two rings over 750 ms each. Ring one, and ring two 250 ms later,
		/// grow from the static ring diameter to 450 pixels while fading from opaque to
		/// transparent. Ring one finishes at 750 ms and ring two at 1000 ms, and a 1000 ms spacer
		/// follows, so one pass lasts 2000 ms.
		/// </summary>
		private AnimatorSet RingPulseWithDelay()
        {
            ValueAnimator animatorOne = ValueAnimator.OfFloat(staticRingDiameter, maxRingDiameter);
            animatorOne.SetDuration(mediumDuration);
            animatorOne.Update += (object sender, ValueAnimator.AnimatorUpdateEventArgs args) =>
            {
                // Skips the layout change once the view has been cleaned up, since the ring views
                // may already be disposed.
                if (isCleanedUp) return;
                // set the width and height of pulseRingOne to the animated value
                pulseRingOne.LayoutParameters.Height = (int)args.Animation.AnimatedValue;
                pulseRingOne.LayoutParameters.Width = (int)args.Animation.AnimatedValue;
                // Changing LayoutParameters alone does not re-measure the view, so RequestLayout
                // is needed for the new size to show; setting both sides keeps the ring square.
                pulseRingOne.RequestLayout();
			};

            ValueAnimator animatorTwo = ValueAnimator.OfFloat(staticRingDiameter, maxRingDiameter);
            animatorTwo.SetDuration(mediumDuration);
            animatorTwo.Update += (object sender, ValueAnimator.AnimatorUpdateEventArgs args) =>
            {
                if (isCleanedUp) return;
                // set the width and height of pulseRingTwo to the animated value
                pulseRingTwo.LayoutParameters.Height = (int)args.Animation.AnimatedValue;
                pulseRingTwo.LayoutParameters.Width = (int)args.Animation.AnimatedValue;
                pulseRingTwo.RequestLayout();
            };

            ObjectAnimator alphaFadeOutAnimatorOne = ObjectAnimator.OfFloat(pulseRingOne, "alpha", opaqueAlpha, transparentAlpha);
            alphaFadeOutAnimatorOne.SetDuration(mediumDuration);
            ObjectAnimator alphaFadeOutAnimatorTwo = ObjectAnimator.OfFloat(pulseRingTwo, "alpha", opaqueAlpha, transparentAlpha);
            alphaFadeOutAnimatorTwo.SetDuration(mediumDuration);

            AnimatorSet firstAnimatorSet = new AnimatorSet();
            firstAnimatorSet.PlayTogether(animatorOne, alphaFadeOutAnimatorOne);
            
            AnimatorSet secondAnimatorSet = new AnimatorSet();
            secondAnimatorSet.PlayTogether(animatorTwo, alphaFadeOutAnimatorTwo);
            // Offsets the second ring so the two pulses ripple one after the other.
            secondAnimatorSet.StartDelay = veryShortDuration;

            AnimatorSet bothAnimatorSet = new AnimatorSet();
            bothAnimatorSet.PlayTogether(firstAnimatorSet, secondAnimatorSet);

            // Put a delay between each pulse cycle
            AnimatorSet totalAnimatorSet = new AnimatorSet();
            // The spacer adds a 1000 ms pause after both rings have finished.
            totalAnimatorSet.PlaySequentially(bothAnimatorSet, SpacerAnimation(longDuration));

            return totalAnimatorSet;
		}

        /// <summary>
        /// Returns an animator that changes nothing visible and has no listeners. In a sequential
        /// set it only holds the next step back for the given number of milliseconds.
        /// </summary>
        private ValueAnimator SpacerAnimation(long delay)
        {
            ValueAnimator animator = ValueAnimator.OfFloat(scaleFullSize);
            animator.SetDuration(delay);
            return animator;
        }

        /// <summary>
        /// Drifts the main view and both buttons together between minus and plus the half margin,
        /// along Y in portrait and along X otherwise. Because all three use the same range and
        /// duration, they stay aligned, and the horizontal margin is used on either axis.
        /// </summary>
        private AnimatorSet BackAndForthAnimation()
        {
            // Move the main view 13 seconds over the logo, and back 13 seconds
            var propertyName = ViewModel.IsPortrait ? "translationY" : "translationX";
            ObjectAnimator mainViewTranslationAnimator = ObjectAnimator.OfFloat(mainView, propertyName, -horizontalHalfMargin, horizontalHalfMargin);
            mainViewTranslationAnimator.RepeatMode = ValueAnimatorRepeatMode.Reverse;
            // -1 is the framework's infinite repeat count, so this set never ends by itself and is
            // only stopped by CleanUp.
            mainViewTranslationAnimator.RepeatCount = -1;
            mainViewTranslationAnimator.SetDuration(mainViewTranslationDuration);

            // Move the button cover layer the same amount and at the same speed to simulate a never ending loop
            ObjectAnimator buttonTextCoverTranslationAnimator = ObjectAnimator.OfFloat(touchHereTextButton, propertyName, -horizontalHalfMargin, horizontalHalfMargin);
            buttonTextCoverTranslationAnimator.RepeatMode = ValueAnimatorRepeatMode.Reverse;
            buttonTextCoverTranslationAnimator.RepeatCount = -1;
            buttonTextCoverTranslationAnimator.SetDuration(mainViewTranslationDuration);

            // Move the button cover layer the same amount and at the same speed to simulate a never ending loop
            ObjectAnimator buttonCoverTranslationAnimator = ObjectAnimator.OfFloat(touchHereButton, propertyName, -horizontalHalfMargin, horizontalHalfMargin);
            buttonCoverTranslationAnimator.RepeatMode = ValueAnimatorRepeatMode.Reverse;
            buttonCoverTranslationAnimator.RepeatCount = -1;
            buttonCoverTranslationAnimator.SetDuration(mainViewTranslationDuration);

            AnimatorSet animatorSet = new AnimatorSet();
            animatorSet.PlayTogether(mainViewTranslationAnimator, buttonTextCoverTranslationAnimator, buttonCoverTranslationAnimator);
            return animatorSet;
        }

        /// <summary>
        /// Scales the main view from nothing to full size over 500 ms while both buttons slide down
        /// from 246 pixels above their rest position back to it.
        /// </summary>
        private AnimatorSet MainViewExpandWithButtonShiftAnimation()
        {
            // Main View Animation to emulate the blue circle expanding
            ObjectAnimator animatorX = ObjectAnimator.OfFloat(mainView, "scaleX", scaleInvisible, scaleFullSize);
            animatorX.SetDuration(shortDuration);
            ObjectAnimator animatorY = ObjectAnimator.OfFloat(mainView, "scaleY", scaleInvisible, scaleFullSize);
            animatorY.SetDuration(shortDuration);

            // Animate the button texts to shift down to make room for the expanded blue circle
            ObjectAnimator buttonTextAnimator = ObjectAnimator.OfFloat(touchHereTextButton, "translationY", -buttonTranslateY, noTranslation);
            buttonTextAnimator.SetDuration(shortDuration);

            // Animate the button to shift down with the text as well to keep it in time with the map
            ObjectAnimator buttonAnimator = ObjectAnimator.OfFloat(touchHereButton, "translationY", -buttonTranslateY, noTranslation);
            buttonAnimator.SetDuration(shortDuration);

            // Play all animations Together
            AnimatorSet animatorSet = new AnimatorSet();
            animatorSet.PlayTogether(animatorX, animatorY, buttonTextAnimator, buttonAnimator);
            
            return animatorSet;
        }

        /// <summary>
        /// Reverse of the expand step: the main view scales to nothing and both buttons slide up
        /// 246 pixels, ending where the next pass's expand step starts them.
        /// </summary>
        private AnimatorSet MainViewShrinkWithButtonShiftAnimation()
        {
            // Main View Animation to emulate the blue circle retracting
            ObjectAnimator animatorX = ObjectAnimator.OfFloat(mainView, "scaleX", scaleFullSize, scaleInvisible);
            animatorX.SetDuration(shortDuration);
            ObjectAnimator animatorY = ObjectAnimator.OfFloat(mainView, "scaleY", scaleFullSize, scaleInvisible);
            animatorY.SetDuration(shortDuration);
            
            // Animate the button texts to shift up because the blue circle is shrinking
            ObjectAnimator buttonTextAnimator = ObjectAnimator.OfFloat(touchHereTextButton, "translationY", noTranslation, -buttonTranslateY);
            buttonTextAnimator.SetDuration(shortDuration);

            // Animate the button to shift up with the text as well to keep it in time with the map
            ObjectAnimator buttonAnimator = ObjectAnimator.OfFloat(touchHereButton, "translationY", noTranslation, -buttonTranslateY);
            buttonAnimator.SetDuration(shortDuration);

            AnimatorSet animatorSet = new AnimatorSet();
            animatorSet.PlayTogether(animatorX, animatorY, buttonTextAnimator, buttonAnimator);

            return animatorSet;
        }

        /// <summary>
        /// Grows the blue circle from zero to the static ring diameter over 500 ms by setting its
        /// layout width and height on each frame.
        /// </summary>
        private ValueAnimator BlueCircleExpandAnimation()
        {
            ValueAnimator mainRingDiameterAnimator = ValueAnimator.OfFloat(noLength, staticRingDiameter);
            mainRingDiameterAnimator.SetDuration(shortDuration);
            mainRingDiameterAnimator.Update += (object sender, ValueAnimator.AnimatorUpdateEventArgs args) =>
            {
                // set the width and height of blueRing to the animated value
                if (isCleanedUp) return;
                // A value of zero is replaced with 1, so the circle never gets a zero size; this
                // is the same 1 by 1 size the cycle reset puts back.
                blueCircle.LayoutParameters.Width = ((int)args.Animation.AnimatedValue == (int)noLength ? 1 : (int)args.Animation.AnimatedValue);
                blueCircle.LayoutParameters.Height = ((int)args.Animation.AnimatedValue == (int)noLength ? 1 : (int)args.Animation.AnimatedValue);
                blueCircle.RequestLayout();
            };
            return mainRingDiameterAnimator;
        }

        /// <summary>
        /// Widens the logo from 0 to 190 pixels over 500 ms; only the width changes.
        /// </summary>
        private ValueAnimator MoveChevronAnimation()
        {
            ValueAnimator logoAnimator = ValueAnimator.OfFloat(noLength, logoWidth);
            logoAnimator.SetDuration(shortDuration);
            logoAnimator.Update += (object sender, ValueAnimator.AnimatorUpdateEventArgs args) =>
            {
                // set the width of the logo to slowly expand to width
                if (isCleanedUp) return;
                logo.LayoutParameters.Width = (int)args.Animation.AnimatedValue;
                logo.RequestLayout();
            };
            return logoAnimator;
        }

        private ObjectAnimator LogoFadeInAnimation()
        {
            ObjectAnimator chevronAlpha = ObjectAnimator.OfFloat(logo, "alpha", transparentAlpha, opaqueAlpha);
            chevronAlpha.SetDuration(shortDuration);
            return chevronAlpha;
        }

        /// <summary>
        /// Fades the text button out while the other button fades in, both over 500 ms, so the
        /// label stays on screen during the swap.
        /// </summary>
        private AnimatorSet ButtonCrossFadeAnimation()
        {
            Animator firstButtonAnimation = ObjectAnimator.OfFloat(touchHereTextButton, "alpha", opaqueAlpha, transparentAlpha).SetDuration(shortDuration);
            Animator secondButtonAnimation = ObjectAnimator.OfFloat(touchHereButton, "alpha", transparentAlpha, opaqueAlpha).SetDuration(shortDuration);

            AnimatorSet buttonAnimatorSet = new AnimatorSet();
            buttonAnimatorSet.PlayTogether(firstButtonAnimation, secondButtonAnimation);
            return buttonAnimatorSet;
        }

        /// <summary>
        /// Fades out the button that ButtonCrossFadeAnimation faded in.
        /// </summary>
        private ObjectAnimator ButtonFadeOutAnimation()
        {
            ObjectAnimator buttonAlpha = ObjectAnimator.OfFloat(touchHereButton, "alpha", opaqueAlpha, transparentAlpha);
            buttonAlpha.SetDuration(shortDuration);
            return buttonAlpha;
        }

        private ObjectAnimator TextButtonFadeInAnimation()
        {
            ObjectAnimator buttonTextAlpha = ObjectAnimator.OfFloat(touchHereTextButton, "alpha", transparentAlpha, opaqueAlpha);
            buttonTextAlpha.SetDuration(shortDuration);
            return buttonTextAlpha;
        }

        private ObjectAnimator TextFadeInAnimation()
        {
            ObjectAnimator textAlpha = ObjectAnimator.OfFloat(contentTextView, "alpha", transparentAlpha, opaqueAlpha);
            textAlpha.SetDuration(veryShortDuration);
            return textAlpha;
        }

        /// <summary>
        /// Slides the content text down 100 pixels to its resting place while fading it in, both
        /// over 250 ms. The fade-out end handler sets TranslationY back to -100 before each
        /// restart, so every slide begins from the same spot.
        /// </summary>
        private AnimatorSet TextSlideFadeInCombinedAnimation()
        {
            ObjectAnimator contentPositionAnimator = ObjectAnimator.OfFloat(contentTextView, "translationY", -contentTextTranslateY, noTranslation);
            contentPositionAnimator.SetDuration(veryShortDuration);

            AnimatorSet combinedContentAnimations = new AnimatorSet();
            combinedContentAnimations.PlayTogether(TextFadeInAnimation(), contentPositionAnimator);
            return combinedContentAnimations;
        }

        /// <summary>
        /// Keeps the text visible through a 2000 ms start delay, then fades it out over 250 ms.
        /// </summary>
        private ObjectAnimator TextFadeOutAnimation()
        {
            ObjectAnimator contentTransparency = ObjectAnimator.OfFloat(contentTextView, "alpha", opaqueAlpha, transparentAlpha);
            contentTransparency.SetDuration(veryShortDuration);
            contentTransparency.StartDelay = veryLongDuration;
            return contentTransparency;
        }

        /// <summary>
        /// Creates and starts every animation. It is called once, from OnGlobalLayout, because the
        /// ring, translation and margin values depend on measured sizes.
        /// </summary>
        private void StartAnimations()
        {
            BackAndForthCombined = BackAndForthAnimation();
            // The drift runs apart from the master sequence and is not restarted when that
            // sequence loops.
            BackAndForthCombined.Start();

            ContentSlideFadeInAnimation = TextSlideFadeInCombinedAnimation();
            // The end of the fade-in starts the fade-out, and the end of the fade-out advances to
            // the next string and starts the fade-in again, so the strings chain without a timer.
            // Each later string takes 250 + 2000 + 250 = 2500 ms.
            ContentSlideFadeInAnimation.AnimationEnd += (object sender, System.EventArgs args) =>
            {
                if (isCleanedUp) return;
                ContentFadeOutAnimation?.Start();
            };

            ContentFadeOutAnimation = TextFadeOutAnimation();
            ContentFadeOutAnimation.AnimationEnd += (object sender, System.EventArgs args) =>
            {
                if (isCleanedUp) return;
                // Once the index passes the last string, the chain stops here and leaves the text
                // faded out until the cycle reset.
                currentContentIndex++;
                if (currentContentIndex < contentList.Count && contentTextView != null)
                {
                    contentTextView.Text = contentList[currentContentIndex];
                    contentTextView.TranslationY = -contentTextTranslateY;
                    ContentSlideFadeInAnimation?.Start();
                }
            };

            RingPulse = RingPulseWithDelay();
            // Restarts itself each time it ends, so the rings keep pulsing every 2000 ms after the
            // master sequence has moved past this step, until the cycle end handler cancels it.
            RingPulse.AnimationEnd += (object sender, System.EventArgs args) =>
            {
                if (isCleanedUp) return;
                RingPulse?.Start();
            };

            // Sequence in ms: expand 500, logo widen 500, logo fade 500, text button fade 500,
            // first string fade-in 250, one ring pulse 2000, first string fade-out 2250 (2000
            // delay plus 250), spacer 15000 while later strings cycle, blue circle 500, shrink
            // 500, cross-fade 500, spacer 2000, button fade-out 500, spacer 1000. That is about
            // 26500 ms per pass.
            FullAnimationCycle = new AnimatorSet();
            // Play the Animations in order
            FullAnimationCycle.PlaySequentially(MainViewExpandWithButtonShiftAnimation(), MoveChevronAnimation(), LogoFadeInAnimation(), TextButtonFadeInAnimation(), TextFadeInAnimation(), RingPulse, ContentFadeOutAnimation , SpacerAnimation(delayAllContentTextAnimations), BlueCircleExpandAnimation(), MainViewShrinkWithButtonShiftAnimation(), ButtonCrossFadeAnimation(), SpacerAnimation(veryLongDuration), ButtonFadeOutAnimation(), SpacerAnimation(longDuration));

            // At the end of each pass, the self-restarting animators are cancelled and the index,
            // text, logo and blue circle are put back to their starting values, so the next pass
            // begins from the same state as the first.
            FullAnimationCycle.AnimationEnd += (object sender, System.EventArgs args) =>
            {
                if (isCleanedUp) return;
                // Cancel any remaining animations
                RingPulse?.Cancel();
                ContentFadeOutAnimation?.Cancel();
                ContentSlideFadeInAnimation?.Cancel();

                // Set everything back to the original state after the animation looping
                currentContentIndex = 0;
                if (contentTextView != null)
                {
                    contentTextView.Text = contentList[0];
                    contentTextView.Alpha = transparentAlpha;
                }
                if (logo != null)
                {
                    // Width 0 matches the start value of MoveChevronAnimation.
                    logo.LayoutParameters.Width = 0;
                    logo.Alpha = transparentAlpha;
                    logo.RequestLayout();
                }
                if (blueCircle != null)
                {
                    // Matches the 1-pixel minimum used by BlueCircleExpandAnimation.
                    blueCircle.LayoutParameters.Width = 1;
                    blueCircle.LayoutParameters.Height = 1;
                    blueCircle.RequestLayout();
                }
                
                // Run the animation on repeat
                FullAnimationCycle?.Start();
            };
            // Starts the first pass; every later pass is started from the end handler above.
            FullAnimationCycle.Start();
        }

        /// <summary>
        /// Cancels each animator before disposing it, so no further callbacks reach the views, then
        /// disposes the views and stores whatever DisposeSafe returns. The base clean-up runs on
        /// every call; the rest runs only the first time.
        /// </summary>
        protected override void CleanUp()
        {
            base.CleanUp();
			if (cleanedUp)
			{
				return;
			}
			BackAndForthCombined?.Cancel();
            BackAndForthCombined = BackAndForthCombined?.DisposeSafe();

			FullAnimationCycle?.Cancel();
            FullAnimationCycle = FullAnimationCycle?.DisposeSafe();

            RingPulse?.Cancel();
            RingPulse = RingPulse?.DisposeSafe();

            ContentSlideFadeInAnimation?.Cancel();
            ContentSlideFadeInAnimation = ContentSlideFadeInAnimation?.DisposeSafe();

			ContentFadeOutAnimation?.Cancel();
            ContentFadeOutAnimation = ContentFadeOutAnimation?.DisposeSafe();

			// Views are released only after all the animators that target them have been
			// cancelled.
			mainView = mainView?.DisposeSafe();
			screensaverContainer = screensaverContainer?.DisposeSafe();
			logo = logo?.DisposeSafe();
			mainRing = mainRing?.DisposeSafe();
			pulseRingOne = pulseRingOne?.DisposeSafe();
			pulseRingTwo = pulseRingTwo?.DisposeSafe();
			blueCircle = blueCircle?.DisposeSafe();
			contentTextView = contentTextView?.DisposeSafe();
			touchHereTextButton = touchHereTextButton?.DisposeSafe();
			touchHereButton = touchHereButton?.DisposeSafe();
			cleanedUp = true;
		}

        #region Callbacks

        /// <summary>
        /// Runs after layout. The listener is removed first, so this body, and StartAnimations with
        /// it, runs a single time even though layout passes repeat.
        /// </summary>
        public void OnGlobalLayout()
        {
            // Layout has happened so the ring and main view widths can be grabbed
            mainView.ViewTreeObserver.RemoveOnGlobalLayoutListener(this);
            widthOfMainView = mainView.Width;

            // assumes mainRing is a perfect circle and is square, meaning the width and height are the same
            staticRingDiameter = mainRing.Width;

            // Get the half margin Using the display width and the main view width
            float displayWidth = (float)Resources.DisplayMetrics.WidthPixels;
            // Example: a 1080-pixel display and a 600-pixel main view give (1080 - 600) / 2 = 240,
            // so the drift spans -240 to +240 pixels.
            horizontalHalfMargin = (displayWidth - widthOfMainView) / 2;

            StartAnimations();
        }


        #endregion
    }
}
