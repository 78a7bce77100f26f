/*
 * Shows the track page during a workout: a drawn track whose fill follows the view model's
 * DrawnPercent, plus distance, lap time and lap count metrics bound to view-model text.
 * OnViewCreated looks up the views, sets the fixed labels and declares every binding, and the
 * bindings take effect only when the set is applied at its end. OnResume and OnPause turn the
 * track's live updating and the view's click handler on and off in matching pairs.
 * ToggleFullscreenMode rearranges the layout for fullscreen or normal mode, with separate paths
 * for tablet and phone layouts.
 */
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.ConstraintLayout.Widget;
using AndroidX.Transitions;
using MvvmCross.Binding.BindingContext;
using Shire.Android.Converters;
using Shire.Android.Controls;
using Wolf.Android.Util;
using Wolf.Core.Resources;
using Wolf.Core.ViewModels.InWorkout.Pages;
using Wolf.Android.Controls;
using Shire.Core.Converters;

namespace Wolf.Android.Views.InWorkout.Pages
{
    public class InWorkoutTrackView : BaseInWorkoutPageView<InWorkoutTrackViewModel>
    {
        /// <summary>
        /// Duration in milliseconds of the tablet layout transition run by ToggleFullscreenMode.
        /// </summary>
        const long BaseAnimationTime = 125;

        protected override int LayoutId => IsTablet ? Resource.Layout.view_inworkout_track_tablet : Resource.Layout.view_inworkout_track;

        ConstraintLayout _trackLayout;
        FenrevioTrack _track;
        TrackMetricContainer _timeMetric;

        TrackMetricContainer _lapsMetric;

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            _track = View.FindViewById<FenrevioTrack>(Resource.Id.fenrevio_tracker);
            if (IsTablet)
            {
                // The track container is looked up only on tablets. On phones it stays null, and
                // the tablet branch of ToggleFullscreenMode checks for that before using it.
                _trackLayout = View.FindViewById<ConstraintLayout>(Resource.Id.layout_track_container);
            }
            var set = this.CreateBindingSet<InWorkoutTrackView, InWorkoutTrackViewModel>();
            set.Bind(_track).For(x => x.Percentage).To(x => x.DrawnPercent);

			var distance = View.FindViewById<TrackMetricContainer>(Resource.Id.tmc_distance);
            // The LapDistanceLabelText binding declared below can replace this label text once the
            // set is applied.
            distance.Label.Text = AppStrings.meters_label_full.ToUpper();
            distance.Label.Gravity = GravityFlags.CenterHorizontal;
            distance.Value.Gravity = GravityFlags.CenterHorizontal;
            // Stretching the value to the full width lets its centred gravity actually centre the
            // text. The params are assigned back so that the view picks up the change.
            var layoutParams = distance.Value.LayoutParameters;
            layoutParams.Width = LinearLayout.LayoutParams.MatchParent;
            distance.Value.LayoutParameters = layoutParams;
            set.Bind(distance.Value).For(x => x.Text).To(vm => vm.LapDistanceValueText);
            set.Bind(distance.Label).For(x => x.Text).To(vm => vm.LapDistanceLabelText);

            _timeMetric = View.FindViewById<TrackMetricContainer>(Resource.Id.tmc_time);
            _lapsMetric = View.FindViewById<TrackMetricContainer>(Resource.Id.tmc_laps);
            set.Bind(_timeMetric.Value).For(x => x.Text).To(vm => vm.LapTimeText);
            set.Bind(_lapsMetric.Value).For(x => x.Text).To(vm => vm.LapCountText);

            // One converter serves all four visibility bindings, so the time and lap metrics show
            // or hide together as PageIsVisible changes.
            var converter = new VisibilityGoneValueConverter(false);
            set.Bind(_lapsMetric.Label).For(x => x.Visibility).To(vm => vm.PageIsVisible).WithConversion(converter);
            set.Bind(_lapsMetric.Value).For(x => x.Visibility).To(vm => vm.PageIsVisible).WithConversion(converter);
            set.Bind(_timeMetric.Label).For(x => x.Visibility).To(vm => vm.PageIsVisible).WithConversion(converter);
            set.Bind(_timeMetric.Value).For(x => x.Visibility).To(vm => vm.PageIsVisible).WithConversion(converter);

            _timeMetric.Label.Text = AppStrings.flipper_lap_time.ToUpper();
            _lapsMetric.Label.Text = AppStrings.lap.ToUpper();

			set.Apply();
        }

        public override void OnPause()
        {
            base.OnPause();
            // Stops the track from updating while the page is paused; OnResume turns updating back
            // on.
            _track.ShouldBeUpdating = false;
            // Unsubscribing here matches the subscription in OnResume, so pause/resume cycles do
            // not stack click handlers.
            View.Click -= OnClick;
        }

        public override void OnResume()
        {
            base.OnResume();
            _track.ShouldBeUpdating = true;
            View.Click += OnClick;
        }

        public override Task ToggleFullscreenMode(bool goFullScreen)
        {
            // Returns at once when there is no view, because every path below looks up child
            // views.
            if (View is null)
            {
                return Task.CompletedTask;
            }

            var containerLayout = View.FindViewById<TrackMetricContainer>(Resource.Id.tmc_distance);

            // On tablets the method rewrites the track layout's constraints through a cloned
            // ConstraintSet and animates the change. On phones it edits the guideline layout
            // params directly.
            if (ViewModel.IsTablet)
            {
                if (_trackLayout is null)
                {
                    return Task.CompletedTask;                    
                }

                // Cloning copies the track layout's current constraints, so when the set is
                // applied, only the guidelines and anchors changed below differ.
                var cs = new ConstraintSet();

                // NOTE: Guideline percentage has to be SET or it fails

                cs.Clone(_trackLayout);
                var upperSafeValueHolder = new TypedValue();
                if (goFullScreen)
                {
                    // Fullscreen reads the guideline percents from dimension resources into one
                    // reused TypedValue. It then anchors the time and lap metrics to the bottom of
                    // the track layout itself instead of the footer guideline.
                    Resources.GetValue(Resource.Dimension.guideline_fullscreen_top, upperSafeValueHolder, true);
                    cs.SetGuidelinePercent(Resource.Id.guidelineTopOfSafe, upperSafeValueHolder.Float);
                    Resources.GetValue(Resource.Dimension.tablet_fullscreen_bottom, upperSafeValueHolder, true);
                    cs.SetGuidelinePercent(Resource.Id.guidelineFooterTop, upperSafeValueHolder.Float);

                    // Each metric's old top constraint is cleared before the new one is connected,
                    // so only one top anchor remains.
                    cs.Clear(Resource.Id.tmc_time, ConstraintSet.Top);
                    cs.Clear(Resource.Id.tmc_laps, ConstraintSet.Top);
                    cs.Connect(Resource.Id.tmc_time, ConstraintSet.Top, _trackLayout.Id, ConstraintSet.Bottom);
                    cs.Connect(Resource.Id.tmc_laps, ConstraintSet.Top, _trackLayout.Id, ConstraintSet.Bottom);

                    // GetDimension returns pixels already scaled for the screen, so the size is
                    // passed with the Px unit to avoid scaling it a second time.
                    containerLayout.Label.SetTextSize(global::Android.Util.ComplexUnitType.Px, Resources.GetDimension(Resource.Dimension.cancel_font_size));                    
                    containerLayout.Value.SetTextSize(global::Android.Util.ComplexUnitType.Px, Resources.GetDimension(Resource.Dimension.tracker_metrics_value_font_fullscreen));
                }
                else
                {
                    // Normal mode restores the placeholder guideline percents, puts the metrics
                    // back under the footer guideline and uses the placeholder font sizes.
                    Resources.GetValue(Resource.Dimension.guideline_top_of_safe_placeholder, upperSafeValueHolder, true);
                    cs.SetGuidelinePercent(Resource.Id.guidelineTopOfSafe, upperSafeValueHolder.Float);
                    Resources.GetValue(Resource.Dimension.tablet_footer_top_placeholder, upperSafeValueHolder, true);
                    cs.SetGuidelinePercent(Resource.Id.guidelineFooterTop, upperSafeValueHolder.Float);

                    cs.Clear(Resource.Id.tmc_time, ConstraintSet.Top);
                    cs.Clear(Resource.Id.tmc_laps, ConstraintSet.Top);
                    cs.Connect(Resource.Id.tmc_time, ConstraintSet.Top, Resource.Id.guidelineFooterTop, ConstraintSet.Bottom);
                    cs.Connect(Resource.Id.tmc_laps, ConstraintSet.Top, Resource.Id.guidelineFooterTop, ConstraintSet.Bottom);

                    containerLayout.Label.SetTextSize(global::Android.Util.ComplexUnitType.Px, Resources.GetDimension(Resource.Dimension.tracker_metrics_header_font_placeholder));
                    containerLayout.Value.SetTextSize(global::Android.Util.ComplexUnitType.Px, Resources.GetDimension(Resource.Dimension.tracker_metrics_value_font_placeholder));
                }

                var topMarginGuideLine = View.FindViewById<Guideline>(Resource.Id.guidelineTopOfSafe);
                var topMarginGuideLayoutParams = topMarginGuideLine.LayoutParameters as ConstraintLayout.LayoutParams;
                // The top guideline has no margin in fullscreen and one gutter width otherwise.
                // The params are assigned back so that the view picks up the change.
                topMarginGuideLayoutParams.TopMargin = goFullScreen ? 0 : (int)Resources.GetDimension(Resource.Dimension.base_margin_gutter);
                topMarginGuideLine.LayoutParameters = topMarginGuideLayoutParams;

                var transition = new AutoTransition();
                transition.SetDuration(BaseAnimationTime);
                // The delayed transition is begun before ApplyTo, so it records the current layout
                // and animates to the new constraints over BaseAnimationTime.
                TransitionManager.BeginDelayedTransition(_trackLayout, transition);

                cs.ApplyTo(_trackLayout);
            }
            else
            {
                // The phone layout has two distinct guidelines, guidelineFooterTop and
                // guideline_footer_top. The first is placed by a pixel distance from the end, the
                // second by a percent.
                var textRect = View.FindViewById<Guideline>(Resource.Id.guidelineFooterTop);
                var guidelineParams = (ConstraintLayout.LayoutParams)textRect.LayoutParameters;

                var topGuideLine = View.FindViewById<Guideline>(Resource.Id.guideline_footer_top);
                var guidelineButtonParam = (ConstraintLayout.LayoutParams)topGuideLine.LayoutParameters;

                var valueHolder = new TypedValue();
                if (goFullScreen)
                {
                    // Fullscreen places the first guideline the warm-up header height in pixels
                    // from the end; normal mode uses the control panel height instead.
                    guidelineParams.GuideEnd = Resources.GetDimensionPixelSize(Resource.Dimension.warmup_header_height); // Base header Size
                    Resources.GetValue(Resource.Dimension.warmup_header_height_percent, valueHolder, true);
                }
                else
                {
                    guidelineParams.GuideEnd = Resources.GetDimensionPixelSize(Resource.Dimension.control_panel_height);
                    Resources.GetValue(Resource.Dimension.warmup_header_height_percent_placeholder, valueHolder, true);
                }
                // The percent read by whichever branch ran is applied to the second guideline, and
                // both sets of params are then assigned back.
                guidelineButtonParam.GuidePercent = valueHolder.Float;

                textRect.LayoutParameters = guidelineParams;
                topGuideLine.LayoutParameters = guidelineButtonParam;
            }
            // The work here is synchronous, so the returned task is already complete even while
            // the tablet animation is still running.
            return Task.CompletedTask;
        }

        protected override void CleanUp()
        {
        }
    }
}
