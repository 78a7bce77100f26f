/*
 * Shows the workout's closed captions in a fragment bound one-way to an InWorkoutViewModel, which
 * supplies the caption text and whether captions are visible. When the view is created, the
 * caption column's guidelines and font size are set from the device's tablet flag and screen
 * width, except on a strength mirror, where the layout's own values stay. Text arrives through
 * ClosedCaptions and is styled as padded white-on-highlight spans. Visibility changes fade the
 * text view, and ConfigureFullScreenState slides it vertically with a cancellable animation. Every
 * member relies on textView, which is assigned in OnViewCreated.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Android.Graphics;
using Android.Text;
using Android.Text.Style;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using AndroidX.ConstraintLayout.Widget;
using fenreVio.Extensions.Android;
using fenreVio.Logger;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platform;
using Shire.Android;
using Shire.Android.Controls;
using Shire.Core.ShireMvx;
using Wolf.Core.ViewModels.InWorkout;
using Wolf.Android.Util;
using Log = fenreVio.Logger.Log;

namespace Wolf.Android.Views.InWorkout
{
    public class ClosedCaptionsView : BaseFragment
    {
        const string LogTag = "ClosedCaptionsView";

        /// <summary>
        /// Used only when IDeviceInformation cannot be resolved, so neither the screen width nor
        /// the device class is known.
        /// </summary>
        const int defaultTextSize = 21;

        // These are the predefined sizes for mobile and tablet
        const int minPhoneFontSize = 16;
        const int maxPhoneFontSize = 26;

        const int minTabletFontSize = 22;
        const int maxTabletFontSize = 32;

        const int minTabletScreenWidth = 600;
        const int maxTabletScreenWidth = 1280;

        const int minPhoneScreenWidth = 360;
        const int maxPhoneScreenWidth = 480;

        /// <summary>
        /// Pixels of screen width per font step, by integer division: phone is 120 / 10 = 12,
        /// tablet is 680 / 10 = 68.
        /// </summary>
        const int phoneScalingFactor = (maxPhoneScreenWidth - minPhoneScreenWidth) / (maxPhoneFontSize - minPhoneFontSize);
        const int tabletScalingFactor = (maxTabletScreenWidth - minTabletScreenWidth) / (maxTabletFontSize - minTabletFontSize);

        FenrevioTextView textView;
        /// <summary>
        /// Set only after a fade finishes, so it holds the last completed visibility rather than
        /// the requested one.
        /// </summary>
        bool isCaptionDisplayed;
        /// <summary>
        /// Owns the vertical slide started by AnimateClosedCaptionsBottomPosition; each new slide
        /// cancels the one before.
        /// </summary>
        CancellationTokenSource textViewAnimationCts;
        protected override int LayoutId => Resource.Layout.ClosedCaptionsView;

        ConstraintLayout captionsLayout = null;

        public bool IsCaptionVisible
        {
            set
            {
                // A repeat of the same value arriving while a fade is still running passes this
                // check, because isCaptionDisplayed changes only at the end of the fade.
                if (isCaptionDisplayed == value)
                    return;
                // The returned task is not awaited, so the setter returns before the fade ends.
                AnimateCaptions(value);
            }
        }

        public string ClosedCaptions
        {
            get
            {
                return textView.Text;
            }
            set
            {
                if (value != null)
                {
                    // Pad the text with some spaces to prevent highlight from touching the edges of the view incase 
                    // the lines are broken in all kinds of places.
                    string text = $" {value} ";
                    SpannableString str = new SpannableString(text);

                    Color highlightColor_Hardcode = new Color(ContextCompat.GetColor(Context, Resource.Color.closedCaptionsHighlightBackground));

                    // Both spans cover the whole padded string, including the added spaces, so the
                    // highlight extends one space past the words on each side.
                    str.SetSpan(new ForegroundColorSpan(Color.White), 0, text.Length, SpanTypes.ExclusiveExclusive);
                    str.SetSpan(new BackgroundColorSpan(highlightColor_Hardcode), 0, text.Length, SpanTypes.ExclusiveExclusive);

                    textView.SpannableText = str;
                }
                else
                {
                    // Null clears the text rather than leaving the previous caption on screen.
                    textView.SpannableText = null;
                }
            }
        }

        public async void ConfigureFullScreenState(bool isFullScreen)
        {
            // Returns early when the fragment is not attached, since the dimension lookup and dp
            // conversion below need a context.
            if (Context == null)
                return;

            // Figure out the distance created by grip-up widget collapsed script
            float textBottomOffset = isFullScreen ? Resources.GetDimension(Resource.Dimension.inWorkoutButtonsHeight) - DisplayMetricsUtil.DpToPx(Context, 20) : 0; 

            try
            {
                // The task is null if textView is null, because each call in the chain is
                // null-conditional.
                var textViewTask = AnimateClosedCaptionsBottomPosition(textBottomOffset);
                if (textViewTask != null)
                    await textViewTask;
            }
            catch(global::Android.OS.OperationCanceledException)
            {
                // this happens a lot, and if so we should keep the old animation
            }
            catch(TaskCanceledException)
            {
                // xamarin bug: https://github.com/mono/mono/issues/8758
            }
            catch
            {
                // unknown error, let's make it happen no matter what
                textView?.Animate()?.TranslationY(textBottomOffset)?.SetDuration(0)?.Start();
            }
        }

        Task AnimateClosedCaptionsBottomPosition(float offset)
        {
            // Cancelling before replacing the source stops any slide still running, so only the
            // newest offset is animated.
            textViewAnimationCts?.Cancel();
            textViewAnimationCts = new CancellationTokenSource();
            // Animates over 200 ms with ease-in-out, and the new token lets a later call cut this
            // slide short.
            return textView?.Animate()?.TranslationY(offset)?.SetDuration(200)?.SetInterpolator(new global::Android.Views.Animations.AccelerateDecelerateInterpolator())?.StartWithDisposal(textViewAnimationCts.Token);
        }

        public override void OnViewCreated(View view, global::Android.OS.Bundle savedInstanceState)
        {
            captionsLayout = view.FindViewById<ConstraintLayout>(Resource.Id.captionsLayout);

            textView = view.FindViewById<FenrevioTextView>(Resource.Id.captionsTV);

            // Anything other than a true IsStrengthMirror, including a view model of another type,
            // counts as not a mirror.
            var isStrengthMirror = (ViewModel as InWorkoutViewModel)?.IsStrengthMirror == true;
            Log.Trace(LogTag, $"{nameof(isStrengthMirror)} - {isStrengthMirror}");
            if (!isStrengthMirror)
            {
                Mvx.TryResolve(out IDeviceInformation deviceInformation);

                var isTablet = deviceInformation?.IsTablet ?? false;
                Log.Trace(LogTag, $"{nameof(isTablet)} - {isTablet}");

                int leftGuidelinePercentResourceId = isTablet ? Resource.Fraction.tablet_inWorkout_closedCaptions_leftPercent : Resource.Fraction.phone_inWorkout_closedCaptions_leftPercent;
                int rightGuidelinePercentResourceId = isTablet ? Resource.Fraction.tablet_inWorkout_closedCaptions_rightPercent : Resource.Fraction.phone_inWorkout_closedCaptions_rightPercent;

                ConstraintSet constraintSetBasedOnConfiguration = new ConstraintSet();
                // The set is cloned from the current layout so only the two guideline percentages
                // change when it is applied.
                constraintSetBasedOnConfiguration.Clone(captionsLayout);
                constraintSetBasedOnConfiguration.SetGuidelinePercent(Resource.Id.captionsLeftAnchor, Resources.GetFloat(leftGuidelinePercentResourceId));
                constraintSetBasedOnConfiguration.SetGuidelinePercent(Resource.Id.captionsRightAnchor, Resources.GetFloat(rightGuidelinePercentResourceId));
                constraintSetBasedOnConfiguration.ApplyTo(captionsLayout);

                // When device information is missing, the size falls back to 21 sp whatever the
                // tablet flag says.
                var textSize = deviceInformation == null ? defaultTextSize : GetBestFittingTextSize(isTablet);
                Log.Trace(LogTag, $"{nameof(textSize)} - {textSize}");
                textView.SetTextSize(ComplexUnitType.Sp, textSize);
            }

            // bindings
            var set = this.CreateBindingSet<ClosedCaptionsView, InWorkoutViewModel>();
            set.Bind(this).For(v => v.ClosedCaptions).To(x => x.ClosedCaptions).OneWay();
            // Bound by name because IsCaptionVisible has no getter, so a property expression
            // cannot be used.
            set.Bind(this).For(nameof(IsCaptionVisible)).To(vm => vm.IsClosedCaptionsVisible).OneWay();
            set.Apply();
        }

        protected override void CleanUp()
        {
            textView = textView.DisposeSafe();
        }

        async Task AnimateCaptions(bool isCaptionsVisible)
        {
            try
            {
                float toAlpha = isCaptionsVisible ? 1.0f : 0.0f;

                // Starts from the opposite alpha so the fade always runs across the full range, 0
                // to 1 or 1 to 0.
                textView.Alpha = isCaptionsVisible ? 0 : 1;
                textView.Visibility = isCaptionsVisible ? ViewStates.Visible : ViewStates.Gone;

                await textView
                    .Animate()
                    .Alpha(toAlpha)
                    .SetDuration(100)
                    .WithLayer()
                    .StartWithDisposal();

                // Reached only if the animation completes; a failed or cancelled fade goes to the
                // catch and leaves this flag unchanged.
                isCaptionDisplayed = isCaptionsVisible;
            }
            catch
            {
                // On any failure the view jumps straight to its end visibility and alpha with no
                // fade.
                textView.Visibility = isCaptionsVisible ? ViewStates.Visible : ViewStates.Gone;
                textView.Alpha = isCaptionsVisible ? 1 : 0;
            }
        }

        /// <summary>
        /// Maps screen width linearly onto the device class's font range, then clamps the result to
        /// that range.
        /// </summary>
        private int GetBestFittingTextSize(bool isTablet)
        {
            // Resolves device information again, independently of the caller's own lookup.
            if (Mvx.TryResolve(out IDeviceInformation deviceInformation))
            {
                // The size is clamped to the min/max font size, so widths outside the range give the
                // minimum or the maximum. Example: a phone width of 420 gives 16 + (420
                // - 360) / 12 = 21; a tablet width of 900 gives 22 + 300 / 68 = 26.
                int bestFontSize = isTablet ? (minTabletFontSize + (deviceInformation.ScreenWidth - minTabletScreenWidth) / tabletScalingFactor)
                    : (minPhoneFontSize + (deviceInformation.ScreenWidth - minPhoneScreenWidth) / phoneScalingFactor);
                // Integer division truncates toward zero, so a phone width of 300 gives 16 + (-60
                // / 12) = 11, which the clamp raises to 16.
                bestFontSize = isTablet ? Math.Max(minTabletFontSize, Math.Min(maxTabletFontSize, bestFontSize))
                    : Math.Max(minPhoneFontSize, Math.Min(maxPhoneFontSize, bestFontSize));
                    
                Log.Trace(LogTag, $"{nameof(deviceInformation.ScreenWidth)} - {deviceInformation.ScreenWidth}");
                Log.Trace(LogTag, $"{nameof(bestFontSize)} - {bestFontSize}");

                return bestFontSize;
            }
            else if(!isTablet)
                return minPhoneFontSize;

           // Without device information the smallest size of the device class is used: 22 for a
           // tablet, or 16 from the branch above for a phone.
           return minTabletFontSize;
        }
    }
}
