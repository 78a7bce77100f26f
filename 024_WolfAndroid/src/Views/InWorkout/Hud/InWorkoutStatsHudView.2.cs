/*
 * Drives the stats page of the in-workout HUD: a two-ring progress circle with a percentage label,
 * wheel and side metrics, six stat boxes and a corner metric, all fed from the view model through
 * one MvvmCross binding set. OnViewCreated looks up the child views, creates two easing
 * interpolators, adds every binding, applies the set and only then starts the interpolators. Total
 * and lap progress values go into the interpolators as targets. Each eased step raises an event
 * whose handler moves the value to the UI thread and writes it to the circle view. CleanUp
 * disposes and nulls the views, interpolators and stat boxes, which is why the handlers and the
 * TotalProgress property check for null.
 */
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Java.Interop;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platform.Converters;
using Shire.Android.Converters;
using Shire.Android.Controls;
using Shire.Core.ShireMvx;
using Shire.Core.Converters;
using Shire.Core.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using Wolf.Android.Controls;
using Wolf.Android.Converters;
using Wolf.Core.Resources;
using Wolf.Core.Services.WorkoutContainer.Metrics;
using Wolf.Core.ViewModels.InWorkout.Header.Pages;
using Wolf.Core.ViewModels.InWorkout.HUD;
using fenreVio.Extensions.Android;
using fenreVio.Mathematics.Interpolation;
using Android.Animation;

namespace Wolf.Android.Views.InWorkout.HUD
{
	[Platform(PlatformAttribute.FormFactorType.Any, typeof(InWorkoutStatsHudViewModel))]
	public class InWorkoutStatsHudView : BaseHudView<InWorkoutStatsHudViewModel>
	{

		private FenrevioTextView percentageCompleteTextView;

		private InWorkoutProgressCircleView progressView;

		private TrapezoidalOverlayView overlayView;

		public override InWorkoutHeaderHudType PageType => InWorkoutHeaderHudType.Stats;

		protected override int LayoutId => Resource.Layout.view_hud_stats;

		public override void OnViewCreated(View view, Bundle savedInstanceState)
		{
			base.OnViewCreated(view, savedInstanceState);

			progressView = View.FindViewById<InWorkoutProgressCircleView>(Resource.Id.progress_view_hud);
			percentageCompleteTextView = View.FindViewById<FenrevioTextView>(Resource.Id.percentage_complete_textview);
			overlayView = View.FindViewById<TrapezoidalOverlayView>(Resource.Id.overlay_view);

			// Each ring has its own interpolator, so total progress and lap progress ease toward
			// their targets independently, with the same timespan and EaseOutCirc curve.
			InnerRingInterpolator = new EasingDoubleInterpolator(DistanceRingUpdateTimespan, 10, InterpolatorMode.EaseOutCirc);
			InnerRingInterpolator.InterpolatedValueChanged -= HandleInnerRingValueChanged;
			InnerRingInterpolator.InterpolatedValueChanged += HandleInnerRingValueChanged;

			OuterRingInterpolator = new EasingDoubleInterpolator(DistanceRingUpdateTimespan, 10, InterpolatorMode.EaseOutCirc);
			OuterRingInterpolator.InterpolatedValueChanged -= HandleOuterRingValueChanged;
			OuterRingInterpolator.InterpolatedValueChanged += HandleOuterRingValueChanged;



			// Both converters join the bound metric text with a converter parameter, separated by
			// a space. They differ only in concatenation mode, and each can be reused across
			// bindings.
			var metricValueSpareSpaceConverter = new StringConcatenationConverter
			{
				ConcatenationMode = StringConcatenationConverter.StringConcatenationMode.Prepend,
				SpaceSeparating = true,
				TransformationMode = StringConcatenationConverter.StringTransformationMode.Invalid
			};

			var metricLabelSpareSpaceConverter = new StringConcatenationConverter
			{
				ConcatenationMode = StringConcatenationConverter.StringConcatenationMode.Append,
				SpaceSeparating = true,
				TransformationMode = StringConcatenationConverter.StringTransformationMode.Invalid
			};

			// One instance serves every visibility binding below, turning the view model's flags
			// into view visibility.
			var visibilityGoneValueConverter = new VisibilityGoneValueConverter(false);

			var bindingSet = this.CreateBindingSet<InWorkoutStatsHudView, InWorkoutStatsHudViewModel>();

			// Must run before Apply so its binding joins the set. Each box is also recorded in
			// infoBoxes so that CleanUp can dispose it.
			void setupStatBox(int resourceId, System.Linq.Expressions.Expression<Func<InWorkoutStatsHudViewModel, object>> sourceProperty)
			{
				var infoBox = View.FindViewById<HudStatInfoBox>(resourceId);
				bindingSet.Bind(infoBox).For(x => x.MetricGroup).To(sourceProperty);
				infoBoxes.Add(infoBox);
			}

			// Shares its source with the inner interpolator. The setter of this property only
			// rewrites the percentage text; the ring itself moves through the interpolator.
			bindingSet.Bind(this).For(x => x.TotalProgress).To(vm => vm.Configuration.HudWheelTotalProgress.MetricValue).OneWay();

			// Binding to SetValue hands each new view-model value to the interpolator as its
			// target. The interpolator then steps toward it and raises InterpolatedValueChanged.
			bindingSet.Bind(InnerRingInterpolator).For(x => x.SetValue).To(vm => vm.Configuration.HudWheelTotalProgress.MetricValue).OneWay();
			bindingSet.Bind(OuterRingInterpolator).For(x => x.SetValue).To(vm => vm.Configuration.HudWheelLapProgress.MetricValue).OneWay();

			bindingSet.Bind(View.FindViewById<FenrevioTextView>(Resource.Id.wheel_small_value_1)).For(x => x.Text).To(vm => vm.Configuration.HudSideMetric1.Metric);
			bindingSet.Bind(View.FindViewById<FenrevioTextView>(Resource.Id.wheel_small_label_1)).For(x => x.Text).To(vm => vm.Configuration.HudSideMetric1.UnitLabel);
			bindingSet.Bind(View.FindViewById<FenrevioTextView>(Resource.Id.wheel_small_subtitle_1)).For(x => x.Text).To(vm => vm.Configuration.HudSideMetric1.ExtendedLabel);
			bindingSet.Bind(View.FindViewById<FenrevioTextView>(Resource.Id.wheel_small_value_2)).For(x => x.Text).To(vm => vm.Configuration.HudSideMetric2.Metric);
			bindingSet.Bind(View.FindViewById<FenrevioTextView>(Resource.Id.wheel_small_label_2)).For(x => x.Text).To(vm => vm.Configuration.HudSideMetric2.UnitLabel);
			bindingSet.Bind(View.FindViewById<FenrevioTextView>(Resource.Id.wheel_small_subtitle_2)).For(x => x.Text).To(vm => vm.Configuration.HudSideMetric2.ExtendedLabel);
			bindingSet.Bind(View.FindViewById<FenrevioTextView>(Resource.Id.wheel_large_value_1)).For(x => x.Text).To(vm => vm.Configuration.HudWheelLargeMetric1.Metric);
			bindingSet.Bind(View.FindViewById<FenrevioTextView>(Resource.Id.wheel_large_value_1)).For(x => x.Visibility).To(vm => vm.ProgressWheelDistanceMetricsVisible).OneWay().WithConversion(visibilityGoneValueConverter);
			bindingSet.Bind(View.FindViewById<FenrevioTextView>(Resource.Id.wheel_large_subtitle_1)).For(x => x.Text).To(vm => vm.Configuration.HudWheelLargeMetric1.ExtendedLabel);
			bindingSet.Bind(View.FindViewById<FenrevioTextView>(Resource.Id.wheel_large_subtitle_1)).For(x => x.Visibility).To(vm => vm.ProgressWheelDistanceMetricsVisible).OneWay().WithConversion(visibilityGoneValueConverter);
			bindingSet.Bind(View.FindViewById<FenrevioTextView>(Resource.Id.wheel_large_value_2)).For(x => x.Text).To(vm => vm.Configuration.HudWheelLargeMetric2.Metric);
			bindingSet.Bind(View.FindViewById<FenrevioTextView>(Resource.Id.wheel_large_value_2)).For(x => x.Visibility).To(vm => vm.ProgressWheelTimeMetricsVisible).OneWay().WithConversion(visibilityGoneValueConverter);
			bindingSet.Bind(View.FindViewById<FenrevioTextView>(Resource.Id.wheel_large_subtitle_2)).For(x => x.Text).To(vm => vm.Configuration.HudWheelLargeMetric2.ExtendedLabel);
			bindingSet.Bind(View.FindViewById<FenrevioTextView>(Resource.Id.wheel_large_subtitle_2)).For(x => x.Visibility).To(vm => vm.ProgressWheelTimeMetricsVisible).OneWay().WithConversion(visibilityGoneValueConverter);
			// The converter parameter is read once, here, from ViewModel.Configuration. Later
			// changes to ExtendedLabel are not picked up, and ViewModel and Configuration must be
			// non-null when this runs.
			bindingSet.Bind(View.FindViewById<FenrevioTextView>(Resource.Id.wheel_progress_value)).For(x => x.Text).To(vm => vm.Configuration.HudWheelSmallMetric1.Metric).WithConversion(metricValueSpareSpaceConverter, ViewModel.Configuration.HudWheelSmallMetric1.ExtendedLabel);
			// The value line follows ProgressWheelDistanceRemainingVisible, while the subtitle
			// below follows ProgressWheelTimeMetricsVisible, so each can be shown alone.
			bindingSet.Bind(View.FindViewById<FenrevioTextView>(Resource.Id.wheel_progress_value)).For(x => x.Visibility).To(vm => vm.ProgressWheelDistanceRemainingVisible).OneWay().WithConversion(visibilityGoneValueConverter);
			bindingSet.Bind(View.FindViewById<FenrevioTextView>(Resource.Id.wheel_progress_subtitle)).For(x => x.Text).To(vm => vm.Configuration.HudWheelSmallMetric2.Metric).WithConversion(metricValueSpareSpaceConverter, ViewModel.Configuration.HudWheelSmallMetric2.ExtendedLabel);
			bindingSet.Bind(View.FindViewById<FenrevioTextView>(Resource.Id.wheel_progress_subtitle)).For(x => x.Visibility).To(vm => vm.ProgressWheelTimeMetricsVisible).OneWay().WithConversion(visibilityGoneValueConverter);

			var flipIndicatorLayout = View.FindViewById<FlipperIndicator>(Resource.Id.progress_flipper_indicator);
			var wheelLayout = View.FindViewById<LinearLayout>(Resource.Id.progress_wheel_layout);
			// A tap anywhere on the wheel layout fires the ProgressWheelMetricTapped command. The
			// indicator below only mirrors the resulting count and selected index.
			bindingSet.Bind(wheelLayout).For(Shire.Android.Controls.MvxBindingHelpers.ClickEvent(wheelLayout)).To(vm => vm.ProgressWheelMetricTapped);
			bindingSet.Bind(flipIndicatorLayout).For(x => x.ItemCount).To(vm => vm.ProgressWheelMetricsCount).OneWay();
			bindingSet.Bind(flipIndicatorLayout).For(x => x.SelectedItem).To(vm => vm.ProgressWheelMetricsIndexVisible).OneWay();

			// Set directly rather than bound, because it is fixed for the page.
			flipIndicatorLayout.InactiveColor = Activity.GetColorCompat(Resource.Color.transparent_white_20);

			// Uses the Append converter, with the unit label read once as the parameter, as on the
			// wheel progress lines.
			bindingSet.Bind(View.FindViewById<FenrevioTextView>(Resource.Id.wheel_bottom_value)).For(x => x.Text).To(vm => vm.Configuration.HudWheelBottomMetric.Metric).WithConversion(metricLabelSpareSpaceConverter, ViewModel.Configuration.HudWheelBottomMetric.UnitLabel);

			setupStatBox(Resource.Id.statInfoBox1, vm => vm.Configuration.HudMetricGroup1);
			setupStatBox(Resource.Id.statInfoBox2, vm => vm.Configuration.HudMetricGroup2);
			setupStatBox(Resource.Id.statInfoBox3, vm => vm.Configuration.HudMetricGroup3);
			setupStatBox(Resource.Id.statInfoBox4, vm => vm.Configuration.HudMetricGroup4);
			setupStatBox(Resource.Id.statInfoBox5, vm => vm.Configuration.HudMetricGroup5);
			setupStatBox(Resource.Id.statInfoBox6, vm => vm.Configuration.HudMetricGroup6);

			bindingSet.Bind(View.FindViewById(Resource.Id.corner_metric_layout)).For(x => x.Visibility).To(vm => vm.CornerMetricVisible).OneWay().WithConversion(visibilityGoneValueConverter);
			bindingSet.Bind(View.FindViewById<BasicImageView>(Resource.Id.corner_icon_image_view)).For(x => x.ResourceId).To(vm => vm.Configuration.HudCornerMetric.Icon).WithConversion(new MetricIconValueConverter());
			bindingSet.Bind(View.FindViewById<FenrevioTextView>(Resource.Id.hudCornerMetricValueTextView)).For(v => v.Text).To(vm => vm.Configuration.HudCornerMetric.Metric).OneWay();
			bindingSet.Bind(View.FindViewById<FenrevioTextView>(Resource.Id.hudCornerMetricLabelTextView)).For(v => v.Text).To(vm => vm.Configuration.HudCornerMetric.UnitLabel).OneWay();

			// Activates every binding added above, including the stat boxes. Bindings added to the
			// set after this call would not be active.
			bindingSet.Apply();

			InnerRingInterpolator.Start();
			OuterRingInterpolator.Start();

		}

		/// <summary>
		/// Reports every header touch as not handled by this page.
		/// </summary>
		public override bool HandleTouchedInHeader(MotionEvent start, MotionEvent end)
		{
			return false;
		}

		/// <summary>
		/// Shared by both interpolators.
		/// </summary>
		private static readonly TimeSpan DistanceRingUpdateTimespan = TimeSpan.FromMilliseconds(100);

		public ValueInterpolator<double> InnerRingInterpolator { get; set; }

		public ValueInterpolator<double> OuterRingInterpolator { get; set; }


		/// <summary>
		/// The getter returns the inner interpolator's target, not the displayed text, and gives 0
		/// before OnViewCreated or after CleanUp. In the setter, 0.456 gives Math.Floor(45.6) = 45,
		/// so the text is "45" followed by the upper-cased percent-complete string. N0 formats
		/// without decimals, and values above 1 read above 100.
		/// </summary>
		public double TotalProgress
		{
			get => InnerRingInterpolator?.SetValue ?? 0;

			set
			{
				if (percentageCompleteTextView != null)
					percentageCompleteTextView.Text = string.Format("{0:N0}{1}", Math.Floor(value * 100), AppStrings.percent_complete.ToUpper());
			}
		}

		/// <summary>
		/// The interpolator is paused while the update is handed to the UI thread. RunOnUiThread
		/// runs the action at once on the UI thread but only queues it from other threads, so the
		/// pause may end before the ring is drawn. A null Activity (detached page) skips the
		/// update. The NullReferenceException catch covers fields being nulled by CleanUp while an
		/// event is in flight.
		/// </summary>
		void HandleInnerRingValueChanged(object sender, double newValue)
		{
			try
			{
				if (InnerRingInterpolator != null)
				{
					InnerRingInterpolator.Paused = true;

					Activity?.RunOnUiThread(() => 
					{
						if (progressView != null)
							progressView.TotalProgress = (float)newValue;
					});

					InnerRingInterpolator.Paused = false;
				}
			}
			catch(NullReferenceException)
			{}
		}

		void HandleOuterRingValueChanged(object sender, double newValue)
		{
			try
			{
				if (OuterRingInterpolator != null)
				{
					OuterRingInterpolator.Paused = true;

					Activity?.RunOnUiThread(() =>
					{
						if (progressView != null)
							progressView.StepProgress = (float)(newValue * 1.01);
					});

					OuterRingInterpolator.Paused = false;
				}
			}
			catch (NullReferenceException)
			{ }
		}

		/// <summary>
		/// Filled only by setupStatBox in OnViewCreated. It is set to null by CleanUp, and the ?.
		/// calls there let a second CleanUp pass through without throwing.
		/// </summary>
		List<HudStatInfoBox> infoBoxes = new List<HudStatInfoBox>();

		/// <summary>
		/// After this, TotalProgress reads 0 and both value handlers skip their work because the
		/// interpolator fields are null. The overlay view is looked up only to be disposed here.
		/// </summary>
		protected override void CleanUp()
		{
			overlayView?.Dispose();
			overlayView = null;

			progressView?.Dispose();
			progressView = null;

			InnerRingInterpolator?.Dispose();
			InnerRingInterpolator = null;

			OuterRingInterpolator?.Dispose();
			OuterRingInterpolator = null;

			infoBoxes?.ForEach(x => x?.Dispose());
			infoBoxes?.Clear();
			infoBoxes = null;

		}
	}

}
