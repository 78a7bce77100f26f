/*
 * Runs the phone workout HUD as a fragment: a circular progress wheel with a large metric, an
 * optional distance goal, a heart-rate readout, and left, right and middle metric flippers, all
 * bound one-way to InWorkoutStatsHudViewModel. OnViewCreated finds the views and picks a two- or
 * three-slot layout for each side column. It then builds one MvvmCross binding set, applies it,
 * and sets the goal's visibility and spacing. The bound heart-rate value drives the
 * HeartRateMetricValue setter, which swaps the heart-rate block and the target label. When the
 * root view is a CardView, a tap is tracked from touch-down to touch-up and advances the flipper
 * that contains it, using the flippers list built during binding.
 */
using System;
using System.Collections.Generic;

using Android.OS;
using Android.Runtime;
using Android.Support.Constraints;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;


using fenreVio.Collections;
using fenreVio.Extensions.Android;

using MathNet.Numerics;

using MvvmCross.Binding.BindingContext;
using MvvmCross.FieldBinding;
using MvvmCross.Platform.Converters;

using Shire.Core.ShireMvx;
using Shire.Core.Util.Units;

using Wolf.Android.Controls;
using Wolf.Core.Converters.PreWorkout;
using Wolf.Core.Resources;
using Wolf.Core.ViewModels.InWorkout.HUD;

namespace Wolf.Android.Views.InWorkout.HUD
{
    [Register("wolf.android.views.inworkout.hud.PhoneInWorkoutStatsHudView")]
    [Platform(PlatformAttribute.FormFactorType.Phone, typeof(InWorkoutStatsHudViewModel))]
    public class PhoneInWorkoutStatsHudView : BaseFragment<InWorkoutStatsHudViewModel>
    {
        protected override int LayoutId => Resource.Layout.PhoneInWorkoutStatsHudView;
        /// <summary>
        /// Filled by BindMetricGroups and read by EvaluateClick; the order of entries decides which
        /// flipper is tried first on a tap.
        /// </summary>
        private readonly List<PhoneHudFlipperContainer> flippers = new List<PhoneHudFlipperContainer>();
        /// <summary>
        /// Changes only when the setter gets past its view check, so the getter may hold an older
        /// value than the one last bound.
        /// </summary>
        private double _heartRateMetricValue;

        private ConstraintLayout circleFlipper;
        private ConstraintLayout heartRateContainer;
        private TextView targetLabel;

        public PhoneInWorkoutStatsHudView() : base()
        {
            
        }

        /// <summary>
        /// One-way binding target for the heart-rate numeric value; any value above zero counts as
        /// having heart rate. For example, 0 hides the heart-rate container, shows the target label
        /// and uses the without_hr guideline percents, while 72 does the reverse and uses the
        /// with_hr percents.
        /// </summary>
        public double HeartRateMetricValue
        {
            get => _heartRateMetricValue;
            set
            {
                // Until OnViewCreated has found all three views, the incoming value is dropped
                // entirely, including the backing field.
                if (heartRateContainer == null || targetLabel == null || circleFlipper == null)
                {
                    return;
                }

                _heartRateMetricValue = value;
                var hasHr = value > 0;

                if (hasHr)
                {
                    heartRateContainer.Visibility = ViewStates.Visible;
                    targetLabel.Visibility = ViewStates.Gone;
                }
                else
                {
                    heartRateContainer.Visibility = ViewStates.Gone;
                    targetLabel.Visibility = ViewStates.Visible;
                }

                // Cloning copies every current constraint of circleFlipper, so applying the set
                // changes only the two guideline percents set below.
                var constraintSet = new ConstraintSet();
                constraintSet.Clone(circleFlipper);

                var guidelineTopPercent = Resources.GetFloat(hasHr ? Resource.Dimension.guideline_percent_top_with_hr : Resource.Dimension.guideline_percent_top_without_hr);
                var guidelineBottomPercent = Resources.GetFloat(hasHr ? Resource.Dimension.guideline_percent_bottom_with_hr : Resource.Dimension.guideline_percent_bottom_without_hr);
                constraintSet.SetGuidelinePercent(Resource.Id.guideline_top, guidelineTopPercent);
                constraintSet.SetGuidelinePercent(Resource.Id.guideline_bottom, guidelineBottomPercent);
                constraintSet.ApplyTo(circleFlipper);
            }
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            // The handler is removed before it is added so that a second OnViewCreated on the same
            // CardView does not subscribe it twice.
            if (view is CardView cardView)
            {
                cardView.Touch -= HandleTouchEvent;
                cardView.Touch += HandleTouchEvent;
            }

            heartRateContainer = view.FindViewById<ConstraintLayout>(Resource.Id.phone_in_workout_stats_hud_heartratecontainer);
            circleFlipper = view.FindViewById<ConstraintLayout>(Resource.Id.phone_in_workout_stats_hud_circle_flipper);
            targetLabel = view.FindViewById<TextView>(Resource.Id.phone_in_workout_stats_hud_target_label);
            // The text is set once here; only the label's visibility later follows the heart-rate
            // value.
            targetLabel.Text = AppStrings.distance;
            view.FindViewById<TextView>(Resource.Id.phone_in_workout_stats_hud_goal_label).Text = AppStrings.goal;
            view.FindViewById<TextView>(Resource.Id.phone_in_workout_stats_hud_heartrate_label).Text = AppStrings.bpm;

            // Each side is decided on its own from the view model flag's value at creation time;
            // the flag is read once, not bound, so later changes do not switch the layout.
            var leftColumn = SetupColumn(view, ViewModel.ShowThreeMetricGroupsLeft, Resource.Id.phone_in_workout_stats_hud_left_three_flipper, Resource.Id.phone_in_workout_stats_hud_left_two_flipper);
            var rightColumn = SetupColumn(view, ViewModel.ShowThreeMetricGroupsRight, Resource.Id.phone_in_workout_stats_hud_right_three_flipper, Resource.Id.phone_in_workout_stats_hud_right_two_flipper);


            var bindingSet = this.CreateBindingSet<PhoneInWorkoutStatsHudView, InWorkoutStatsHudViewModel>();

            var circleProgress = view.FindViewById<PhoneCircleProgress>(Resource.Id.phone_in_workout_stats_hud_circle);
            bindingSet.Bind(circleProgress)
                .For(v => v.Progress)
                .To(vm => vm.Configuration.HudWheelTotalProgress.MetricValue).OneWay();

            // The IsMetric flag is passed as the converter parameter, so the unit system is fixed
            // when the binding is created.
            bindingSet.Bind(view.FindViewById<TextView>(Resource.Id.phone_in_workout_stats_hud_goal_value))
                .For(v => v.Text)
                .To(vm => vm.GoalDistanceMeters).WithConversion(new MetersToDistanceConverter(), ViewModel.IsMetric);

            bindingSet.Bind(view.FindViewById<TextView>(Resource.Id.phone_in_workout_stats_hud_goal_units))
                .For(v => v.Text)
                .To(vm => vm.IsMetric).WithConversion(new DistanceLabelConverter(true));

            bindingSet.Bind(circleProgress.FindViewById<TextView>(Resource.Id.phone_in_workout_stats_hud_circle_value))
                .For(v => v.Text)
                .To(vm => vm.Configuration.HudWheelLargeMetric1.Metric).OneWay();
            bindingSet.Bind(circleProgress.FindViewById<TextView>(Resource.Id.phone_in_workout_stats_hud_circle_units))
                .For(v => v.Text)
                .To(vm => vm.Configuration.HudWheelLargeMetric1.PhoneLabel).OneWay();

            bindingSet.Bind(view.FindViewById<TextView>(Resource.Id.phone_in_workout_stats_hud_heartrate_value))
                .For(v => v.Text)
                .To(vm => vm.Configuration.HeartRateMetric.Metric).OneWay();

            // Binding to the fragment itself routes the numeric heart-rate value through the
            // HeartRateMetricValue setter, which updates visibility and guidelines.
            bindingSet.Bind(this)
                .For(v => v.HeartRateMetricValue)
                .To(vm => vm.Configuration.HeartRateMetric.MetricValue).OneWay();

            BindMetricGroups(bindingSet, leftColumn, rightColumn);

            // Apply must come after every Bind call, including those made in BindMetricGroups. The
            // goal setup afterwards reads GoalDistanceMeters directly, once, rather than through a
            // binding.
            bindingSet.Apply();
            SetupGoalConstraintsAndVisibility(circleProgress);
        }

        /// <summary>
        /// Both columns use the same container ids, so each lookup is scoped to its column to tell
        /// left from right. The middle flipper is looked up from the fragment's root View instead.
        /// The middle slot of a column is bound only when that column's layout contains one.
        /// </summary>
        private void BindMetricGroups(MvxFluentBindingDescriptionSet<PhoneInWorkoutStatsHudView, InWorkoutStatsHudViewModel> bindingSet, ViewGroup leftColumn, ViewGroup rightColumn)
        {
            var leftTopWheel = leftColumn.FindViewById<PhoneHudFlipperContainer>(Resource.Id.phone_in_workout_stats_hud_group_container);
            var leftMiddleWheel = leftColumn.FindViewById<PhoneHudFlipperContainer>(Resource.Id.phone_in_workout_stats_hud_group_container2);
            var leftBottomWheel = leftColumn.FindViewById<PhoneHudFlipperContainer>(Resource.Id.phone_in_workout_stats_hud_group_container3);

            var rightTopWheel = rightColumn.FindViewById<PhoneHudFlipperContainer>(Resource.Id.phone_in_workout_stats_hud_group_container);
            var rightMiddleWheel = rightColumn.FindViewById<PhoneHudFlipperContainer>(Resource.Id.phone_in_workout_stats_hud_group_container2);
            var rightBottomWheel = rightColumn.FindViewById<PhoneHudFlipperContainer>(Resource.Id.phone_in_workout_stats_hud_group_container3);

            var middleWheel = View.FindViewById<PhoneHudFlipperContainer>(Resource.Id.phone_in_workout_stats_hud_flipper_middle);

            // Clearing first keeps flippers from an earlier view from staying in the list. Missing
            // containers are skipped, so a two-slot layout adds fewer entries.
            flippers.Clear();
            flippers.AddIfNotNull(leftTopWheel);
            flippers.AddIfNotNull(leftMiddleWheel);
            flippers.AddIfNotNull(leftBottomWheel);
            flippers.AddIfNotNull(rightTopWheel);
            flippers.AddIfNotNull(rightMiddleWheel);
            flippers.AddIfNotNull(rightBottomWheel);
            flippers.AddIfNotNull(middleWheel);

            bindingSet.Bind(leftTopWheel).For(v => v.MetricGroup).To(vm => vm.MetricGroupTopLeft).OneWay();
            if (leftMiddleWheel != null)
            {
                bindingSet.Bind(leftMiddleWheel).For(v => v.MetricGroup).To(vm => vm.MetricGroupCenterLeft).OneWay();
            }
            bindingSet.Bind(leftBottomWheel).For(v => v.MetricGroup).To(vm => vm.MetricGroupBottomLeft).OneWay();

            bindingSet.Bind(rightTopWheel).For(v => v.MetricGroup).To(vm => vm.MetricGroupTopRight).OneWay();
            if (rightMiddleWheel != null)
            {
                bindingSet.Bind(rightMiddleWheel).For(v => v.MetricGroup).To(vm => vm.MetricGroupCenterRight).OneWay();
            }
            bindingSet.Bind(rightBottomWheel).For(v => v.MetricGroup).To(vm => vm.MetricGroupBottomRight).OneWay();

            bindingSet.Bind(middleWheel).For(v => v.MetricGroup).To(vm => vm.MetricGroupBottomCenter).OneWay();
        }

        /// <summary>
        /// Shows the goal label, value and units only when there is a nonzero goal distance. It
        /// also moves the circle's value and units vertically: the lp_bias_middle_metric_top and
        /// bottom biases are used with a goal, and the _only variants without one. The constraint
        /// set is cloned first, so only those two biases change.
        /// </summary>
        private void SetupGoalConstraintsAndVisibility(PhoneCircleProgress circleProgress)
        {
            // AlmostEqual compares within a floating-point tolerance, so a goal that is zero apart
            // from rounding still hides the goal.
            var showGoal = !Precision.AlmostEqual(ViewModel.GoalDistanceMeters.Value, 0);

            circleProgress.FindViewById<TextView>(Resource.Id.phone_in_workout_stats_hud_goal_label).Visibility = showGoal ? ViewStates.Visible : ViewStates.Gone;
            circleProgress.FindViewById<TextView>(Resource.Id.phone_in_workout_stats_hud_goal_value).Visibility = showGoal ? ViewStates.Visible : ViewStates.Gone;
            circleProgress.FindViewById<TextView>(Resource.Id.phone_in_workout_stats_hud_goal_units).Visibility = showGoal ? ViewStates.Visible : ViewStates.Gone;
            var constraintSet = new ConstraintSet();
            constraintSet.Clone(circleProgress);

            var topUnitsBias = Resources.GetFloat(showGoal ? Resource.Dimension.lp_bias_middle_metric_top : Resource.Dimension.lp_bias_middle_metric_top_only);
            var bottomUnitsBias = Resources.GetFloat(showGoal ? Resource.Dimension.lp_bias_middle_metric_bottom : Resource.Dimension.lp_bias_middle_metric_bottom_only);
            constraintSet.SetVerticalBias(Resource.Id.phone_in_workout_stats_hud_circle_value, topUnitsBias);
            constraintSet.SetVerticalBias(Resource.Id.phone_in_workout_stats_hud_circle_units, bottomUnitsBias);
            constraintSet.ApplyTo(circleProgress);
        }

        /// <summary>
        /// Hides whichever flipper group is not wanted and returns the other one as the column to
        /// bind. For example, a true flag hides the two-slot group and returns the three-slot
        /// group. The returned group's visibility is left as the layout defines it.
        /// </summary>
        private ViewGroup SetupColumn(View parent, INC<bool> showThreeMetricGroups, int threeFlipperResId, int twoFlipperResId)
        {
            var showThree = parent.FindViewById<ViewGroup>(threeFlipperResId);
            var showTwo = parent.FindViewById<ViewGroup>(twoFlipperResId);

            if (showThreeMetricGroups.Value)
            {
                showTwo.Visibility = ViewStates.Gone;
                return showThree;
            }

            showThree.Visibility = ViewStates.Gone;
            return showTwo;
        }

        /// <summary>
        /// Holds a copy of the last touch-down event until the matching up or cancel arrives;
        /// EvaluateClick compares it with the up event.
        /// </summary>
        private MotionEvent touchDownEvent;
        private void HandleTouchEvent(object sender, View.TouchEventArgs e)
        {
            switch (e.Event.ActionMasked)
            {
                case MotionEventActions.Down:
                    touchDownEvent?.Recycle();
                    // Obtain makes a copy that stays valid after the handler returns. Any earlier
                    // copy is recycled before the field is replaced.
                    touchDownEvent = MotionEvent.Obtain(e.Event);
                    break;
                case MotionEventActions.Cancel:
                    touchDownEvent?.Recycle();
                    touchDownEvent = null;
                    break;
                case MotionEventActions.Up:
                    // EvaluateClick runs only when TouchesRepresentClick accepts the down/up pair,
                    // and the event is marked handled only if a flipper advanced. This must happen
                    // before the down copy is recycled, because EvaluateClick reads it.
                    e.Handled = View.TouchesRepresentClick(touchDownEvent, e.Event) && EvaluateClick(e.Event);
                    touchDownEvent?.Recycle();
                    touchDownEvent = null;
                    break;
            }
        }

        /// <summary>
        /// Tests the flippers in list order (left top to bottom, then right, then middle). The
        /// first flipper whose area contains both the down and the up touch advances one index, and
        /// the search stops there. It returns false when no flipper contains both touches, leaving
        /// the event unhandled.
        /// </summary>
        private bool EvaluateClick(MotionEvent touchUpEvent)
        {
            for (var i = 0; i < flippers.Count; ++i)
            {
                if (flippers[i].ContainsStartAndEndTouch(touchDownEvent, touchUpEvent))
                {
                    flippers[i].MoveToNextIndex();
                    return true;
                }
            }

            return false;
        }

        protected override void CleanUp()
        {

        }
    }
}
