/*
 * Shows the workout progress HUD: it looks up the layout's text views, progress circle and six
 * stat boxes and binds each to the view model's Configuration metrics with a single MvvmCross
 * binding set. Total and lap progress each go through an easing interpolator whose change events
 * push the eased value to the progress circle on the UI thread. Tapping either "remaining" text
 * scrolls it across and back when it is wider than its scroll view, with both scrolls sharing one
 * cancellation source. CleanUp cancels the scrolls, disposes views and interpolators and nulls the
 * fields, and MadeActive and MadeInactive bind and unbind the stat boxes.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using Android.Animation;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Media;
using Android.Text;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using fenreVio.Extensions.Android;
using fenreVio.Mathematics.Interpolation;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platform.Converters;
using MvvmCross.Platform.Core;
using Shire.Android.Controls;
using Shire.Android.Converters;
using Shire.Core.Converters;
using Shire.Core.Extensions;
using Shire.Core.ShireMvx;
using Wolf.Android.Controls;
using Wolf.Android.Util;
using Wolf.Core.ViewModels.InWorkout.Hud;
using Wolf.Core.ViewModels.InWorkout.Header.Pages;
using Wolf.Core.Resources;

namespace Wolf.Android.Views.InWorkout.Hud
{
  /// <summary>
  /// The attribute pairs this view with InWorkoutStatsHudViewModel for the All form factor type.
  /// </summary>
  [Platform(PlatformAttribute.FormFactorType.All, typeof(InWorkoutStatsHudViewModel))]
  public class InWorkoutStatsHudView : BaseHudView<InWorkoutStatsHudViewModel>
  {
    #region --- Members ---

    /// <summary>
    /// Filled by setupStatBox, one box per call in the order of the six calls. CleanUp sets it to
    /// null, so every later use goes through a null-conditional.
    /// </summary>
    private List<HudStatInfoBox> infoBoxes = new List<HudStatInfoBox>();

    /// <summary>
    /// One flag per remaining text. RegisterAnimationStart sets it and RegisterAnimationStop clears
    /// it, so repeated touch events do nothing while that text is already scrolling.
    /// </summary>
    private bool isRemainingText1Animating;
    private bool isRemainingText2Animating;
    /// <summary>
    /// Set by CleanUp right after the scrolls are cancelled, so later touch events cannot start a
    /// new scroll on disposed views.
    /// </summary>
    private bool isDisposed;

    /// <summary>
    /// Scroll speed used for the duration of each pass. For text 150 px wider than its scroll view:
    /// 150 / 50 * 1000 = 3000 ms forward and 3000 ms back.
    /// </summary>
    private const float PixelsPerSecond = 50f;
    /// <summary>
    /// Milliseconds between the end of the forward scroll and the start of the scroll back, used as
    /// the backward animator's StartDelay.
    /// </summary>
    private const int DelayBeforeScrollBack = 1250;
    /// <summary>
    /// Passed to both ring interpolators when SetupViewAndBind creates them.
    /// </summary>
    private static readonly TimeSpan DistanceRingUpdateTimespan = TimeSpan.FromMilliseconds(100);

    /// <summary>
    /// Shared by both remaining texts. A touch handler creates it lazily, and CancelAnimation
    /// cancels it and sets it back to null, which stops both scrolls at once.
    /// </summary>
    private CancellationTokenSource animationCts;
    private FenrevioTextView percentageCompleteTextView;
    private InWorkoutProgressCircleView progressView;

    private FenrevioTextView sideTopMetricText;
    private FenrevioTextView sideTopMetricMetric;
    private FenrevioTextView sideTopMetricLabel;
    private FenrevioTextView sideBottomMetric1Text;
    private FenrevioTextView sideBottomMetric1Metric;
    private FenrevioTextView sideBottomMetric1Label;

    private FenrevioTextView completedText1;
    private FenrevioTextView completedText2;
    private FenrevioTextView completedLabel1;
    private FenrevioTextView completedLabel2;

    private FenrevioTextView remainingText1;
    private FenrevioTextView remainingText2;

    private FenrevioTextView lapText;
    private FlipperIndicator innerFlipper;
    private LinearLayout innerMetricsContainer;

    private HorizontalScrollView remainingText1ScrollView;
    private HorizontalScrollView remainingText2ScrollView;
    
    private View sideBottomMetric2Container;
    private BasicImageView iconImageView;
    private FenrevioTextView sideBottomMetric2Text;
    private FenrevioTextView sideBottomMetric2Metric;
    private FenrevioTextView sideBottomMetric2Label;

    #endregion

    #region --- Properties ---

    public override InWorkoutHeaderHudType PageType => InWorkoutHeaderHudType.ProgressWheel;
    /// <summary>
    /// Picks the headless layout when UseHeadlessBikeTheme is set. Both layouts are searched with
    /// the same resource ids in SetupViewAndBind.
    /// </summary>
    protected override int LayoutId => UseHeadlessBikeTheme ? Resource.Layout.view_hud_stats_headless : Resource.Layout.view_hud_stats;
    protected override int? viewStubId => Resource.Id.stubHudStats;

    /// <summary>
    /// Bound to total progress and drives progressView.TotalProgress. OuterRingInterpolator is
    /// bound to lap progress and drives StepProgress.
    /// </summary>
    public ValueInterpolator<double> InnerRingInterpolator { get; set; }
    public ValueInterpolator<double> OuterRingInterpolator { get; set; }
    /// <summary>
    /// The getter reports the inner interpolator's SetValue, or 0 once that interpolator is null.
    /// The setter stores nothing and only formats the percentage label. For example, 0.456 gives
    /// Math.Floor(45.6) = 45, shown as "45" followed by the upper-cased percent_complete string
    /// with no space between them.
    /// </summary>
    public double TotalProgress
    {
      get => InnerRingInterpolator?.SetValue ?? 0;
      set
      {
        if (percentageCompleteTextView is not null)
          percentageCompleteTextView.Text = $"{Math.Floor(value * 100):N0}{AppStrings.percent_complete.ToUpper()}";
      }
    }

    #endregion

    #region --- Overrides ---

    /// <summary>
    /// All views must be found and both interpolators created before their bindings are declared.
    /// The interpolators are started only after bindingSet.Apply, so they begin from the bound
    /// values.
    /// </summary>
    protected override void SetupViewAndBind()
    {
      remainingText1ScrollView = View.FindViewById<HorizontalScrollView>(Resource.Id.txtRemaining1ScrollView);
      if (remainingText1ScrollView is not null)
      {
        // Removing the handler before adding it keeps the handler attached only once if setup runs
        // again on the same scroll view.
        remainingText1ScrollView.Touch -= HandleRemainingText1Tapped;
        remainingText1ScrollView.Touch += HandleRemainingText1Tapped;
      }

      remainingText2ScrollView = View.FindViewById<HorizontalScrollView>(Resource.Id.txtRemaining2ScrollView);
      if (remainingText2ScrollView is not null)
      {
        remainingText2ScrollView.Touch -= HandleRemainingText2Tapped;
        remainingText2ScrollView.Touch += HandleRemainingText2Tapped;
      }

      progressView = View.FindViewById<InWorkoutProgressCircleView>(Resource.Id.progressView);
      percentageCompleteTextView = View.FindViewById<FenrevioTextView>(Resource.Id.percentageCompleteTextView);

      // Each setup makes a new interpolator. Detaching the handler first is harmless on a fresh
      // instance.
      InnerRingInterpolator = new EasingDoubleInterpolator(DistanceRingUpdateTimespan, 10, InterpolatorMode.EaseInEaseOut);
      InnerRingInterpolator.InterpolatedValueChanged -= HandleInnerRingValueChanged;
      InnerRingInterpolator.InterpolatedValueChanged += HandleInnerRingValueChanged;

      OuterRingInterpolator = new EasingDoubleInterpolator(DistanceRingUpdateTimespan, 10, InterpolatorMode.EaseInEaseOut);
      OuterRingInterpolator.InterpolatedValueChanged -= HandleOuterRingValueChanged;
      OuterRingInterpolator.InterpolatedValueChanged += HandleOuterRingValueChanged;

      // Remaining texts get the label appended after the metric and lap text gets the label
      // prepended before it, both upper-cased and space-separated. The label is passed as the
      // converter parameter in each binding below.
      var remainingUnitConverter = new StringConcatenationConverter()
      {
        ConcatenationMode = StringConcatenationConverter.StringConcatenationMode.Append,
        SpaceSeparating = true,
        TransformationMode = StringConcatenationConverter.StringTransformationMode.UpperCase
      };
      var lapUnitConverter = new StringConcatenationConverter()
      {
        ConcatenationMode = StringConcatenationConverter.StringConcatenationMode.Prepend,
        SpaceSeparating = true,
        TransformationMode = StringConcatenationConverter.StringTransformationMode.UpperCase
      };
      var hideableConverter = new VisibilityGoneValueConverter(false);

      var bindingSet = this.CreateBindingSet<InWorkoutStatsHudView, InWorkoutStatsHudViewModel>();

      // Captures bindingSet, so it must run before Apply for its binding to take effect. It also
      // records each box so MadeActive and MadeInactive can rebind or unbind it.
      void setupStatBox(int resourceId, Expression<Func<InWorkoutStatsHudViewModel, object>> sourceProperty)
      {
        var box = View.FindViewById<HudStatInfoBox>(resourceId);
        bindingSet.Bind(box).For(x => x.MetricGroup).To(sourceProperty);
        infoBoxes.Add(box);
      }
      
      // Map total progress to progress view
      bindingSet.Bind(this).For(x => x.TotalProgress).To(vm => vm.Configuration.HudWheelTotalProgress.MetricValue).OneWay();
      // The same total progress value feeds both the percentage text, through TotalProgress, and
      // the inner ring interpolator, so the text updates at once while the ring eases toward the
      // value.
      bindingSet.Bind(InnerRingInterpolator).For(x => x.SetValue).To(vm => vm.Configuration.HudWheelTotalProgress.MetricValue).OneWay();
      bindingSet.Bind(OuterRingInterpolator).For(x => x.SetValue).To(vm => vm.Configuration.HudWheelLapProgress.MetricValue).OneWay();
      // Assigns the side metric fields and adds their bindings to this same set before it is
      // applied.
      SetupAndBindRightSideMetrics(bindingSet, hideableConverter);
      completedText1 = View.FindViewById<FenrevioTextView>(Resource.Id.txtLargeCompletedMetric1);
      bindingSet.Bind(completedText1).For(x => x.Text).To(vm => vm.Configuration.HudWheelLargeMetric1.Metric);
      bindingSet.Bind(completedText1).For(x => x.Visibility).To(vm => vm.ProgressWheelDistanceMetricsVisible).OneWay().WithConversion(hideableConverter, null);
      completedText2 = View.FindViewById<FenrevioTextView>(Resource.Id.txtLargeCompletedMetric2);
      bindingSet.Bind(completedText2).For(x => x.Text).To(vm => vm.Configuration.HudWheelLargeMetric2.Metric);
      bindingSet.Bind(completedText2).For(x => x.Visibility).To(vm => vm.ProgressWheelTimeMetricsVisible).OneWay().WithConversion(hideableConverter, null);
      completedLabel1 = View.FindViewById<FenrevioTextView>(Resource.Id.txtCompletedDescription1);
      bindingSet.Bind(completedLabel1).For(x => x.Text).To(vm => vm.Configuration.HudWheelLargeMetric1.ExtendedLabel);
      bindingSet.Bind(completedLabel1).For(x => x.Visibility).To(vm => vm.ProgressWheelDistanceMetricsVisible).OneWay().WithConversion(hideableConverter, null);
      completedLabel2 = View.FindViewById<FenrevioTextView>(Resource.Id.txtCompletedDescription2);
      bindingSet.Bind(completedLabel2).For(x => x.Text).To(vm => vm.Configuration.HudWheelLargeMetric2.ExtendedLabel);
      bindingSet.Bind(completedLabel2).For(x => x.Visibility).To(vm => vm.ProgressWheelTimeMetricsVisible).OneWay().WithConversion(hideableConverter, null);
      remainingText1 = View.FindViewById<FenrevioTextView>(Resource.Id.txtSmallRemainingMetric1);
      // The converter parameter is the label value read from the view model now, at setup. The
      // binding observes only Metric.
      bindingSet.Bind(remainingText1).For(x => x.Text).To(vm => vm.Configuration.HudWheelSmallMetric1.Metric).WithConversion(remainingUnitConverter, ViewModel.Configuration.HudWheelSmallMetric1.ExtendedLabel);
      bindingSet.Bind(remainingText1).For(x => x.Visibility).To(vm => vm.ProgressWheelDistanceRemainingVisible).OneWay().WithConversion(hideableConverter, null);
      remainingText2 = View.FindViewById<FenrevioTextView>(Resource.Id.txtSmallRemainingMetric2);
      bindingSet.Bind(remainingText2).For(x => x.Text).To(vm => vm.Configuration.HudWheelSmallMetric2.Metric).WithConversion(remainingUnitConverter, ViewModel.Configuration.HudWheelSmallMetric2.ExtendedLabel);
      bindingSet.Bind(remainingText2).For(x => x.Visibility).To(vm => vm.ProgressWheelTimeMetricsVisible).OneWay().WithConversion(hideableConverter, null);
      innerFlipper = View.FindViewById<FlipperIndicator>(Resource.Id.innerMetricGroupFlipper);
      innerMetricsContainer = View.FindViewById<LinearLayout>(Resource.Id.innerMetricsContainer);
      // A click on the inner metrics container goes to the view model's ProgressWheelMetricTapped.
      // The flipper dots then follow the count and visible index that the view model reports.
      bindingSet.Bind(innerMetricsContainer).For(innerMetricsContainer.ClickEvent()).To(vm => vm.ProgressWheelMetricTapped);
      bindingSet.Bind(innerFlipper).For(x => x.ItemCount).To(vm => vm.ProgressWheelMetricsCount).OneWay();
      bindingSet.Bind(innerFlipper).For(x => x.SelectedItem).To(vm => vm.ProgressWheelMetricsIndexVisible).OneWay();
      // Set once here rather than bound.
      innerFlipper.InactiveColor = Activity.GetColorCompat(Resource.Color.status_bar_grey);
      lapText = View.FindViewById<FenrevioTextView>(Resource.Id.lapText);
      bindingSet.Bind(lapText).For(x => x.Text).To(vm => vm.Configuration.HudWheelBottomMetric.Metric).WithConversion(lapUnitConverter, ViewModel.Configuration.HudWheelBottomMetric.UnitLabel);
      setupStatBox(Resource.Id.statInfoBox1, vm => vm.Configuration.HudMetricGroup1);
      setupStatBox(Resource.Id.statInfoBox2, vm => vm.Configuration.HudMetricGroup2);
      setupStatBox(Resource.Id.statInfoBox3, vm => vm.Configuration.HudMetricGroup3);
      setupStatBox(Resource.Id.statInfoBox4, vm => vm.Configuration.HudMetricGroup4);
      setupStatBox(Resource.Id.statInfoBox5, vm => vm.Configuration.HudMetricGroup5);
      setupStatBox(Resource.Id.statInfoBox6, vm => vm.Configuration.HudMetricGroup6);

      // Every binding above, including those added by setupStatBox and
      // SetupAndBindRightSideMetrics, takes effect only from this call.
      bindingSet.Apply();
      InnerRingInterpolator.Start();
      OuterRingInterpolator.Start();

      // If the background is not translucent, drop the alpha from the background color
      if (ViewModel.BackgroundIsTranslucent == false && View.Background is ColorDrawable color)
      {
        // Only a ColorDrawable background is rebuilt. The three-channel Color constructor gives an
        // alpha of 255, so the new background is fully opaque with the same RGB. Any other kind of
        // background is left as it is.
        var bgColor = color.Color;
        var drawable = new ColorDrawable(new Color(bgColor.R, bgColor.G, bgColor.B));
        View.Background = drawable;
      }
    }

    /// <summary>
    /// Without a corner metric, the top slot shows side metric 1 and the first bottom slot shows
    /// side metric 2. The second bottom slot then has only its visibility bound. With a corner
    /// metric, the top slot shows the corner metric and its Label, and side metrics 1 and 2 move
    /// down into the two bottom slots.
    /// </summary>
    private void SetupAndBindRightSideMetrics(MvxFluentBindingDescriptionSet<InWorkoutStatsHudView, InWorkoutStatsHudViewModel> bindingSet, IMvxValueConverter goneConverter)
    {
      sideTopMetricText = View.FindViewById<FenrevioTextView>(Resource.Id.txtTopMetricText);
      sideTopMetricMetric = View.FindViewById<FenrevioTextView>(Resource.Id.txtTopMetricMetric);
      sideTopMetricLabel = View.FindViewById<FenrevioTextView>(Resource.Id.txtTopMetricDescription);
      sideBottomMetric1Text = View.FindViewById<FenrevioTextView>(Resource.Id.txtSideMetric1Value);
      sideBottomMetric1Metric = View.FindViewById<FenrevioTextView>(Resource.Id.txtSideMetric1Units);
      sideBottomMetric1Label = View.FindViewById<FenrevioTextView>(Resource.Id.txtSideMetric1Name);

      // Looked up as a plain View because only its Visibility is bound.
      sideBottomMetric2Container = View.FindViewById(Resource.Id.sideMetricTwo);
      sideBottomMetric2Text = View.FindViewById<FenrevioTextView>(Resource.Id.txtSideMetric2Value);
      sideBottomMetric2Metric = View.FindViewById<FenrevioTextView>(Resource.Id.txtSideMetric2Units);
      sideBottomMetric2Label = View.FindViewById<FenrevioTextView>(Resource.Id.txtSideMetric2Name);

      if (ViewModel.Configuration.HudCornerMetric == null)
      {
        bindingSet.Bind(sideTopMetricText).For(x => x.Text).To(vm => vm.Configuration.HudSideMetric1.Metric);
        bindingSet.Bind(sideTopMetricMetric).For(x => x.Text).To(vm => vm.Configuration.HudSideMetric1.UnitLabel);
        bindingSet.Bind(sideTopMetricLabel).For(x => x.Text).To(vm => vm.Configuration.HudSideMetric1.ExtendedLabel);
        bindingSet.Bind(sideBottomMetric1Text).For(x => x.Text).To(vm => vm.Configuration.HudSideMetric2.Metric);
        bindingSet.Bind(sideBottomMetric1Metric).For(x => x.Text).To(vm => vm.Configuration.HudSideMetric2.UnitLabel);
        bindingSet.Bind(sideBottomMetric1Label).For(x => x.Text).To(vm => vm.Configuration.HudSideMetric2.ExtendedLabel);
        bindingSet.Bind(sideBottomMetric2Container).For(vm => vm.Visibility).To(vm => vm.CornerMetricVisible).OneWay().WithConversion(goneConverter, null);
      }
      else
      {
        bindingSet.Bind(sideTopMetricText).For(x => x.Text).To(vm => vm.Configuration.HudCornerMetric.Metric);
        bindingSet.Bind(sideTopMetricMetric).For(x => x.Text).To(vm => vm.Configuration.HudCornerMetric.UnitLabel);
        bindingSet.Bind(sideTopMetricLabel).For(x => x.Text).To(vm => vm.Configuration.HudCornerMetric.Label);

        bindingSet.Bind(sideBottomMetric1Text).For(x => x.Text).To(vm => vm.Configuration.HudSideMetric1.Metric);
        bindingSet.Bind(sideBottomMetric1Metric).For(x => x.Text).To(vm => vm.Configuration.HudSideMetric1.UnitLabel);
        bindingSet.Bind(sideBottomMetric1Label).For(x => x.Text).To(vm => vm.Configuration.HudSideMetric1.ExtendedLabel);
        bindingSet.Bind(sideBottomMetric2Container).For(vm => vm.Visibility).To(vm => vm.CornerMetricVisible).OneWay().WithConversion(goneConverter, null);
        bindingSet.Bind(sideBottomMetric2Text).For(v => v.Text).To(vm => vm.Configuration.HudSideMetric2.Metric).OneWay();
        bindingSet.Bind(sideBottomMetric2Metric).For(x => x.Text).To(vm => vm.Configuration.HudSideMetric2.UnitLabel);
        bindingSet.Bind(sideBottomMetric2Label).For(v => v.Text).To(vm => vm.Configuration.HudSideMetric2.ExtendedLabel).OneWay();
      }
    }

    /// <summary>
    /// Always reports a header touch as not handled by this HUD.
    /// </summary>
    public override bool HandleTouchedInHeader(MotionEvent start, MotionEvent end) => false;

    #endregion

    #region --- Event Handlers ---

    /// <summary>
    /// Runs on each interpolated value of total progress and does nothing while the HUD is
    /// inactive. The interpolator is paused only around the call that hands the update to the UI
    /// thread, so the lambda may run after Paused is already false again.
    /// </summary>
    private void HandleInnerRingValueChanged(object sender, double newValue)
    {
      if (!IsActive)
        return;

      try
      {
        if (InnerRingInterpolator != null)
        {
          InnerRingInterpolator.Paused = true;

          Activity?.RunOnUiThread(() =>
          {
            // Checked inside the lambda because CleanUp may null progressView between posting and
            // running.
            if (progressView is not null)
              progressView.TotalProgress = (float)newValue;
          });

          InnerRingInterpolator.Paused = false;
        }
      }
      catch(NullReferenceException)
      {
        //this happens occasionally when the interpolators try to run while the view is being destroyed
      }
    }

    private void HandleOuterRingValueChanged(object sender, double newValue)
    {
      if (!IsActive)
        return;

      try
      {
        if (OuterRingInterpolator != null)
        {
          OuterRingInterpolator.Paused = true;

          Activity?.RunOnUiThread(() =>
          {
            if (progressView is not null)
              progressView.StepProgress = (float)(newValue * 1.01);   // The native implementation had the step animation trailing just slightly for the sake of looking better at 100% so let's keep that here
          });

          OuterRingInterpolator.Paused = false;
        }
      }
      catch (NullReferenceException)
      {
        //this happens occasionally when the interpolators try to run while the view is being destroyed
      }
    }

    /// <summary>
    /// Touch fires for every motion event of a gesture, such as down, move and up. Only the first
    /// event while the text is idle starts a scroll, because the flag is set synchronously at the
    /// start of MarqueeText.
    /// </summary>
    private void HandleRemainingText1Tapped(object sender, View.TouchEventArgs e)
    {
      if (isRemainingText1Animating || isDisposed)
        return;

      // Reuses the shared source, or makes a new one after CancelAnimation has nulled it.
      animationCts ??= new CancellationTokenSource();
      // The returned task is not awaited, so the handler returns while the scroll runs.
      MarqueeText(remainingText1ScrollView, remainingText1, animationCts.Token, isFirstRemainingText: true);
    }
    
    private void HandleRemainingText2Tapped(object sender, View.TouchEventArgs e)
    {
      if (isRemainingText2Animating || isDisposed)
        return;
      
      animationCts ??= new CancellationTokenSource();
      MarqueeText(remainingText2ScrollView, remainingText2, animationCts.Token, isFirstRemainingText: false);
    }

    /// <summary>
    /// Sets the flag and rewinds the scroll view, then measures the rendered text width with the
    /// view's Paint. If the text fits, it clears the flag and returns false with no animation.
    /// Otherwise it plays a linear scroll to the end, waits, and scrolls linearly back. It returns
    /// true once the await ends. For example, text 380 px wide in a 300 px view gives a distance of
    /// 80 px, so 1600 ms forward, a 1250 ms pause, then 1600 ms back.
    /// </summary>
    private async Task<bool> MarqueeText(HorizontalScrollView scrollView, TextView textView, CancellationToken ctx, bool isFirstRemainingText)
    {
      RegisterAnimationStart(isFirstRemainingText);

      // Starts from the left edge so the measured distance matches the scroll the animation will
      // perform.
      scrollView.ScrollTo(0, 0);

      var paint = textView.Paint;
      var bounds = new Rect();
      var text = textView.Text;
      paint.GetTextBounds(text, start: 0, text.Length, bounds);

      // Measured from the text bounds rather than the TextView width, so the overflow reflects the
      // full string inside the scroll view.
      var distance = bounds.Width() - scrollView.Width;
      if (distance <= 0)
      {
        RegisterAnimationStop(isFirstRemainingText);
        return false;
      }

      long duration = (long)Math.Round(distance / PixelsPerSecond * 1000);

      // ObjectAnimator drives the scroll view's scrollX property through its setter, ending at the
      // overflow distance.
      var animForward = ObjectAnimator.OfInt(scrollView, "scrollX", distance)
                                           .SetDuration(duration);
      animForward.SetInterpolator(new LinearInterpolator());

      var animBackward = ObjectAnimator.OfInt(scrollView, "scrollX", 0).SetDuration(duration);
      animBackward.SetInterpolator(new LinearInterpolator());
      animBackward.StartDelay = DelayBeforeScrollBack;

      var seq = new AnimatorSet();
      seq.PlaySequentially(animForward, animBackward);

      // The flag below is cleared only after this await returns.
      await seq.StartWithDisposal(ctx);

      RegisterAnimationStop(isFirstRemainingText);

      return true;
    }

    /// <summary>
    /// Marks the first or second remaining text as scrolling.
    /// </summary>
    private void RegisterAnimationStart(bool isFirstRemainingText)
    {
      if (isFirstRemainingText)
        isRemainingText1Animating = true;
      else
        isRemainingText2Animating = true;
    }

    /// <summary>
    /// Marks the first or second remaining text as idle again, allowing another tap to start a
    /// scroll.
    /// </summary>
    private void RegisterAnimationStop(bool isFirstRemainingText)
    {
      if (isFirstRemainingText)
        isRemainingText1Animating = false;
      else
        isRemainingText2Animating = false;
    }

    /// <summary>
    /// Cancels every scroll sharing the current token, then drops the source so it is not
    /// cancelled twice.
    /// </summary>
    private void CancelAnimation()
    {
      animationCts?.Cancel();
      animationCts?.Dispose();
      // Nulling the field lets the next touch handler create a fresh source through ??=.
      animationCts = null;
    }

    #endregion

    /// <summary>
    /// Cancels the scrolls and sets isDisposed first, so no new scroll starts while views are being
    /// torn down. Each field is then assigned the result of DisposeSafe. The touch handlers are
    /// removed before their scroll views are disposed.
    /// </summary>
    protected override void CleanUp()
    {
      CancelAnimation();
      isDisposed = true;
      percentageCompleteTextView = percentageCompleteTextView?.DisposeSafe();
      progressView = progressView?.DisposeSafe();

      sideTopMetricText = sideTopMetricText?.DisposeSafe();
      sideTopMetricMetric = sideTopMetricMetric?.DisposeSafe();
      sideTopMetricLabel = sideTopMetricLabel?.DisposeSafe();
      sideBottomMetric1Text = sideBottomMetric1Text?.DisposeSafe();
      sideBottomMetric1Metric = sideBottomMetric1Metric?.DisposeSafe();
      sideBottomMetric1Label = sideBottomMetric1Label?.DisposeSafe();

      completedText1 = completedText1?.DisposeSafe();
      completedText2 = completedText2?.DisposeSafe();
      completedLabel1 = completedLabel1?.DisposeSafe();
      completedLabel2 = completedLabel2?.DisposeSafe();

      remainingText1 = remainingText1?.DisposeSafe();
      remainingText2 = remainingText2?.DisposeSafe();

      lapText = lapText?.DisposeSafe();
      innerFlipper = innerFlipper?.DisposeSafe();
      innerMetricsContainer = innerMetricsContainer?.DisposeSafe();

      sideBottomMetric2Container = sideBottomMetric2Container?.DisposeSafe();
      iconImageView = iconImageView?.DisposeSafe();
      sideBottomMetric2Text = sideBottomMetric2Text?.DisposeSafe();
      sideBottomMetric2Label = sideBottomMetric2Label?.DisposeSafe();
      sideBottomMetric2Metric = sideBottomMetric2Metric?.DisposeSafe();

      // The value-changed handlers test this property for null, so nulling it makes any later
      // callback skip the update.
      if (InnerRingInterpolator != null)
      {
        InnerRingInterpolator.Dispose();
        InnerRingInterpolator = null;
      }

      if (remainingText1ScrollView is not null)
      {
        remainingText1ScrollView.Touch -= HandleRemainingText1Tapped;
        remainingText1ScrollView = remainingText1ScrollView.DisposeSafe();
      }

      if (remainingText2ScrollView is not null)
      {
        remainingText2ScrollView.Touch -= HandleRemainingText2Tapped;
        remainingText2ScrollView = remainingText2ScrollView.DisposeSafe();
      }

      if (OuterRingInterpolator != null)
      {
        OuterRingInterpolator.Dispose();
        OuterRingInterpolator = null;
      }

      // Disposes every recorded box and clears the list, then drops it. MadeActive and
      // MadeInactive use null-conditionals, so after this they do nothing.
      if (infoBoxes is not null)
      {
        infoBoxes.ClearWithDisposal(obj => obj?.DisposeSafe());
        infoBoxes = null;
      }
    }

    /// <summary>
    /// Calls the base first, then rebinds every stat box's properties. MadeInactive mirrors this by
    /// unbinding them after its base call.
    /// </summary>
    protected override void MadeActive()
    {
      base.MadeActive();
      infoBoxes?.ForEach(v => v?.BindProperties());
    }

    protected override void MadeInactive()
    {
      base.MadeInactive();
      infoBoxes?.ForEach(v => v?.UnbindProperties());
    }
  }
}
