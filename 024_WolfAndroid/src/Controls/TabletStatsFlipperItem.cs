/*
 * A flipper item that binds a metric's value, target, label and icon through MvvmCross to a
 * MetricBase view model. It scrolls the label sideways when the label is wider than its scroll
 * view. Every non-empty label text change marks the item as initialized and restarts a marquee.
 * The marquee waits one second, scrolls the label's HorizontalScrollView to reveal the hidden
 * part, pauses, then scrolls back. A single CancellationTokenSource field is shared between the
 * restart, the delayed task and disposal, so a new start or Dispose stops any marquee still
 * pending.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Android.Animation;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using fenreVio.Extensions.Android;
using MvvmCross.Binding.BindingContext;
using Shire.Android.Controls;
using Wolf.Android.Util;
using Wolf.Android.Converters;
using Wolf.Core.Services.WorkoutContainer.Metrics;

namespace Wolf.Android.Controls
{
    [Register("wolf.android.controls.TabletStatsFlipperItem")]
    public class TabletStatsFlipperItem : BaseFlipperItem
    {
        /// <summary>
        /// Assigned in CreateBindings. Both DrawPillLegend and the marquee read its width.
        /// </summary>
        public HorizontalScrollView FlipperLabelScrollView;

        public BasicImageView Icon { get; private set; }

        public BasicImageView PillLegend { get; private set; }

        protected override int LayoutResId
        {
            get
            {
                return Resource.Layout.tv_flipper_item_stats_big;
            }
        }

        // Used to only animate the text after it is first set
        // If we animate each time it is set, the user will see a glitch every 5 seconds
        bool hasInitialized = false;

        // Used to prevent the scrollview from auto scrolling if it's already animating
        bool scrollViewAnimating = false;

        /// <summary>
        /// Scroll speed. For example, 200 px of hidden text takes 4000 ms each way.
        /// </summary>
        const float PixelsPerSecond = 50f;
        /// <summary>
        /// Pause in milliseconds at the scrolled end before scrolling back.
        /// </summary>
        const int DelayBeforeScrollBack = 1250;
        /// <summary>
        /// Delay before each marquee begins, so the label is briefly readable from its start.
        /// </summary>
        const int SecondsBetweenAutoScroll = 1;

        /// <summary>
        /// Source for the marquee currently pending or running. It is replaced on each
        /// StartMarquee, and cancelled, disposed and nulled by CancelAnimation.
        /// </summary>
        CancellationTokenSource? animationCts;

        public TabletStatsFlipperItem(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public TabletStatsFlipperItem(Context context) : base(context)
        {
        }

        public TabletStatsFlipperItem(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected override void CreateBindings()
        {
            var bindingSet = this.CreateBindingSet<TabletStatsFlipperItem, MetricBase>();

            bindingSet.Bind(Value).For(v => v.Text).To(vm => vm.Metric);
            bindingSet.Bind(Target).For(v => v.Text).To(vm => vm.Target);

            // The compact flag wins over the medium flag. With neither flag set, the full label
            // with units is shown.
            if (Resources.GetBoolean(Resource.Boolean.Compact_Stat_Labels))
            {
                bindingSet.Bind(Label).For(x => x.Text).To(x => x.CompactLabel);
            }
            else if (Resources.GetBoolean(Resource.Boolean.Medium_Stat_Labels))
            {
                bindingSet.Bind(Label).For(x => x.Text).To(x => x.MediumLabel);
            }
            else
            {
                bindingSet.Bind(Label).For(x => x.Text).To(x => x.LabelWithUnits);
            }

            FlipperLabelScrollView = FindViewById<HorizontalScrollView>(Resource.Id.flipperLabelScrollView);

            // The handler is removed before it is added, so repeated calls never attach it twice.
            Label.TextChanged -= TextLoaded;
            Label.TextChanged += TextLoaded;

            // The converter turns the metric's icon into the image resource id that BasicImageView
            // shows.
            bindingSet.Bind(Icon).For(x => x.ResourceId).To(x => x.Icon).WithConversion(new MetricIconValueConverter(), null);

            bindingSet.Apply();
        }

        protected override void AdditionalInit(Context context, IAttributeSet attrs)
        {
            Icon = FindViewById<BasicImageView>(Resource.Id.flipperIcon);
            PillLegend = FindViewById<BasicImageView>(Resource.Id.pillLegend);

            // A text size missing from the attributes falls back to the default of 0.
            var styleAttrs = context.ObtainStyledAttributes(attrs, Resource.Styleable.InWorkoutHeader);

            try
            {
                // Value Text
                var valueDefaultSize = 0;
                
                Value.SetTextSize(ComplexUnitType.Px, styleAttrs.GetDimensionPixelSize(Resource.Styleable.InWorkoutHeader_valueTextSize, valueDefaultSize));

                var targetDefaultSize = 0;

                Target.SetTextSize(ComplexUnitType.Px, styleAttrs.GetDimensionPixelSize(Resource.Styleable.InWorkoutHeader_targetTextSize, targetDefaultSize));
            }
            finally
            {
                // Recycled in finally, so the TypedArray is returned even if setting a text size
                // throws.
                styleAttrs.Recycle();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Cancels first, so a pending delayed marquee stops before the views are released.
                CancelAnimation();

                Icon?.DisposeSafe();
                Icon = null;

                PillLegend?.DisposeSafe();
                PillLegend = null;

                // Undoes the subscription made in CreateBindings.
                Label!.TextChanged -= TextLoaded;
            }
            
            base.Dispose(disposing);
        }

        /// <summary>
        /// Shows the pill and sets the scroll view width to its current width minus the overflow
        /// plus the pill spacing. For example, a 250 px view, 230 px text and 16 px spacing give an
        /// overflow of -20 and a width of 286.
        /// </summary>
        public void DrawPillLegend()
        {
            PillLegend.Visibility = ViewStates.Visible;

            var textPaint = Label.Paint;
            var textRect = new Rect();
            var labelText = Label.Text;

            textPaint.GetTextBounds(labelText, 0, labelText.Length, textRect);

            var overflow = textRect.Width() - FlipperLabelScrollView.Width;
            var pillSpace = (int)Resources.GetDimension(Resource.Dimension.tv_flipper_pill_legend_spacing);

            FlipperLabelScrollView.LayoutParameters.Width = FlipperLabelScrollView.Width - overflow + pillSpace;
        }

        public override void StartMarquee()
        {
            // If the text has never initialized, don't do this run.
            if (!hasInitialized) return;

            // Cancel animation for pre-existing request
            animationCts?.Cancel();

            // Create new cancellation token
            animationCts = new CancellationTokenSource();

            // Animate
            AnimateMarqueeAfterTime(animationCts.Token);
        }

        /// <summary>
        /// Runs on every label text change. Empty text neither marks initialization nor starts a
        /// marquee.
        /// </summary>
        void TextLoaded(object? sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(Label.Text))
            {
                hasInitialized = true;
                StartMarquee();
            }
        }

        /// <summary>
        /// The task is not awaited by StartMarquee. Cancellation during the delay or the animation
        /// surfaces here and is swallowed.
        /// </summary>
        async Task AnimateMarqueeAfterTime(CancellationToken ctx)
        {
            try
            {
                await Task.Delay(TimeSpan.FromSeconds(SecondsBetweenAutoScroll), ctx);

                // CancelAnimation nulls the source, so a dispose during the delay stops here.
                if (animationCts == null) return;

                var marqueeResult = await MarqueeText(FlipperLabelScrollView, Label, animationCts.Token);
            }
            catch (OperationCanceledException)
            {
                // Task was cancelled already, no op
            }
        }

        /// <summary>
        /// Returns false without animating when the text fits. It returns true after the forward
        /// and back scroll complete.
        /// </summary>
        async Task<bool> MarqueeText(HorizontalScrollView scrollView, TextView textView, CancellationToken ctx)
        {
            RegisterAnimationStart();

            // Resets to the start so the forward animation always runs from 0 to the overflow.
            scrollView.ScrollTo(0, 0);

            var textPaint = textView.Paint;
            var textRect = new Rect();

            textPaint.GetTextBounds(textView.Text, 0, textView.Text.Length, textRect);

            // Ensure we have enough tet to animate in the first place
            var difference = textRect.Width() - (scrollView.Width - scrollView.HorizontalFadingEdgeLength);

            // Text no wider than the visible width, less the fading edge, needs no scrolling. For
            // example, 400 px text in a 300 px view with a 20 px edge gives 120, so it scrolls.
            if (difference <= 0)
            {
                RegisterAnimationStop();
                return false;
            }

            // Continuing that example, 120 / 50 × 1000 gives 2400 ms for each direction.
            var duration = (long)Math.Round((difference / PixelsPerSecond) * 1000);

            // ObjectAnimator drives the view's scrollX property from its current value to the
            // overflow.
            var animation = ObjectAnimator.OfInt(scrollView, "scrollX", difference)!
                .SetDuration(duration)!;

            animation.SetInterpolator(new LinearInterpolator());

            var invertedAnimation = ObjectAnimator.OfInt(scrollView, "scrollX", 0)!
                .SetDuration(duration)!;

            invertedAnimation.SetInterpolator(new LinearInterpolator());
            // The back scroll starts only after the 1250 ms pause.
            invertedAnimation.StartDelay = DelayBeforeScrollBack;

            var animatorSet = new AnimatorSet();

            // Sequential play runs the forward scroll fully before the delayed return.
            animatorSet.PlaySequentially(animation, invertedAnimation);

            await animatorSet.StartWithDisposal(ctx);

            RegisterAnimationStop();

            return true;
        }

        /// <summary>
        /// Disposes the source after cancelling. Nulling the field lets the delayed task see that
        /// it was stopped.
        /// </summary>
        void CancelAnimation()
        {
            RegisterAnimationStop();

            animationCts?.Cancel();
            animationCts?.Dispose();
            animationCts = null;
        }

        void RegisterAnimationStart()
        {
            scrollViewAnimating = true;
        }

        void RegisterAnimationStop()
        {
            scrollViewAnimating = false;
        }
    }
}
