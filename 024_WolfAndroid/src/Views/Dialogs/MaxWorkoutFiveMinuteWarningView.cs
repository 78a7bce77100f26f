/*
 * Shows the five-minute maximum-workout warning: a subtitle with a styled tail, a clock image, and
 * two actions, where the remind button runs Continue and the inherited button runs Cooldown.
 * OnViewCreated runs the base setup, styles the subtitle, and finds its own views. It then builds
 * one binding set through SetupBindings and applies it. CleanUp releases the spans and views this
 * class created.
 */
using Android.OS;
using Wolf.Core.ViewModels.InWorkout;
using Android.Views;
using Android.Widget;
using fenreVio.Extensions.Android;
using MvvmCross.Binding.BindingContext;
using Shire.Android.Controls;
using Shire.Android.Converters;
using Wolf.Core.Controls;
using Wolf.Android.Spans;
using Android.Text;
using Android.Text.Style;
using Splat;

namespace Wolf.Android.Views.Dialogs
{
    public class MaxWorkoutFiveMinuteWarningView : MaxWorkoutTimeWarningView<MaxWorkoutFiveMinuteWarningView, MaxWorkoutFiveMinuteWarningViewModel>
    {
        ImageView clockImage;
        Button remindButton;

        /// <summary>
        /// These are kept as fields so that CleanUp can dispose these Android-backed objects.
        /// </summary>
        SpannableStringBuilder stringBuilder;
        FenrevioCustomTypefaceSpan customTypefaceSpan;
        ForegroundColorSpan foregroundColorSpan;

        protected override int LayoutId => Resource.Layout.max_workout_five_minute_warning;

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            // Falls back to an empty string when ViewModel or its Subtitle is null.
            stringBuilder = new SpannableStringBuilder(ViewModel?.Subtitle ?? string.Empty);
            customTypefaceSpan = new FenrevioCustomTypefaceSpan(Shire.Android.FenrevioTypeface.Type.Bold);
            // Both spans run from index 9 to the end, so the subtitle needs at least 9 characters.
            // For a 20-character subtitle, characters 9 through 19 get the styling, and
            // InclusiveInclusive lets text inserted at either edge take the span as well.
            stringBuilder.SetSpan(customTypefaceSpan, 9 /*start at the number eg: 5:00 minutes*/, stringBuilder.Length(), SpanTypes.InclusiveInclusive);
            foregroundColorSpan = new ForegroundColorSpan(Colors.Named28E1A5.ToNative());
            stringBuilder.SetSpan(foregroundColorSpan, 9 /*start at the number eg: 5:00 minutes*/, stringBuilder.Length(), SpanTypes.InclusiveInclusive);
            // subtitle is an inherited field that receives the styled text.
            subtitle.TextFormatted = stringBuilder;

            // These two views are found before SetupBindings runs, because SetupBindings reads
            // clockImage.Context and binds both fields.
            clockImage = view.FindViewById<ImageView>(Resource.Id.clock_image);
            remindButton = view.FindViewById<Button>(Resource.Id.continue_button);

            InitializeTouchDelegate(remindButton);

            var set = this.CreateBindingSet<MaxWorkoutFiveMinuteWarningView, MaxWorkoutFiveMinuteWarningViewModel>();
            SetupBindings(set);
            set.Apply();
        }

        protected override void SetupBindings(MvvmCross.Binding.BindingContext.MvxFluentBindingDescriptionSet<MaxWorkoutFiveMinuteWarningView, MaxWorkoutFiveMinuteWarningViewModel> bindingSet)
        {
            // Base bindings are added first, then this view's own bindings go into the same set.
            base.SetupBindings(bindingSet);
            bindingSet.Bind(clockImage)
                .For("ImageViewFromResource")
                .To(vm => vm.ClockImageResource)
                .WithConversion(new StringToDrawableConverter(clockImage.Context));
            // OneTime reads the button labels once, at apply time.
            bindingSet.Bind(remindButton).For(x => x.Text).To(vm => vm.ContinueButtonText).OneTime();
            bindingSet.Bind(remindButton).For(MvxBindingHelpers.ClickEvent(remindButton)).To(vm => vm.Continue);
            // button is inherited and is wired to the cooldown text and command.
            bindingSet.Bind(button).For(x => x.Text).To(vm => vm.CooldownButtonText).OneTime();
            bindingSet.Bind(button).For(MvxBindingHelpers.ClickEvent(button)).To(vm => vm.Cooldown);
        }

        protected override void CleanUp()
        {
            // Base cleanup runs first, then this class releases its own objects.
            base.CleanUp();

            stringBuilder?.Dispose();
            stringBuilder = null;
            customTypefaceSpan?.Dispose();
            customTypefaceSpan = null;
            foregroundColorSpan?.Dispose();
            foregroundColorSpan = null;

            // The fields take DisposeSafe's return value, and a field that was already null stays
            // null.
            clockImage = clockImage?.DisposeSafe();
            remindButton = remindButton?.DisposeSafe();
        }
    }
}
