/*
 * Phone layout of the in-workout stats HUD. Metric flipper containers from the chosen left and
 * right columns and the bottom centre are bound one way to the view model's metric groups and kept
 * in a list. The touch handler stores the Down event; on an Up that counts as a click, it advances
 * the first flipper that contains both touches. HeartRateMetricValue switches between the
 * heart-rate container and the target label and moves the circle's guidelines.
 * SetupGoalConstraintsAndVisibility does the same for the distance-remaining labels, and CleanUp
 * disposes the flippers, views and any stored Down event.
 */
using System.Collections.Generic;
using static Android.Views.MotionEvent;
using Android.Views;
using Android.Widget;
using AndroidX.ConstraintLayout.Widget;
using fenreVio.Collections;
using fenreVio.Extensions.Android;
using MathNet.Numerics;
using MvvmCross.Binding.BindingContext;
using MvvmCross.FieldBinding;
using Shire.Core.Extensions;
using Shire.Core.ShireMvx;
using Wolf.Android.Controls;
using Wolf.Core.ViewModels.InWorkout.Hud;

namespace Wolf.Android.Views.InWorkout.Hud
{
    [global::Android.Runtime.Register("wolf.android.views.inworkout.hud.PhoneInWorkoutStatsHudView")]
    [Platform(PlatformAttribute.FormFactorType.Phone, typeof(InWorkoutStatsHudViewModel))]
    public class PhoneInWorkoutStatsHudView : BaseFragment<InWorkoutStatsHudViewModel>
    {
        /// <summary>
        /// Filled in top-left, centre-left, bottom-left, then right column, then bottom centre;
        /// EvaluateClick scans in this order, so the earliest matching flipper wins.
        /// </summary>
        private readonly List<PhoneHudFlipperContainer> flippers = new List<PhoneHudFlipperContainer>();
        private double _heartRateMetricValue;
        private ConstraintLayout circleFlipper;
        private ConstraintLayout heartRateContainer;
        private TextView targetLabel;
        /// <summary>
        /// A pooled copy of the last Down event. It is recycled on the next Down, Up or Cancel
        /// because the original event is reused by the system after dispatch.
        /// </summary>
        private MotionEvent touchDownEvent;

        protected override int LayoutId => Resource.Layout.phone_in_workout_stats_hud_view;

        public double HeartRateMetricValue
        {
            get => _heartRateMetricValue;
            set
            {
                // Until all three views exist the value is dropped, not stored, so the getter
                // keeps returning the previous value (0 at first).
                if (heartRateContainer == null || targetLabel == null || circleFlipper == null) return;
                _heartRateMetricValue = value;

                // Any positive value counts as a heart-rate reading. For example, 72 shows the
                // heart-rate container and hides the target label, while 0 or a negative value
                // does the reverse.
                var hrm = value > 0f;

                if (hrm)
                {
                    heartRateContainer.Visibility = ViewStates.Visible;
                    targetLabel.Visibility = ViewStates.Gone;
                }
                else
                {
                    heartRateContainer.Visibility = ViewStates.Gone;
                    targetLabel.Visibility = ViewStates.Visible;
                }

                //-Update the constraints-//
                var constraints = new ConstraintSet();
                // Clone copies circleFlipper's current constraints, so ApplyTo writes back
                // everything unchanged except the two guideline percents.
                constraints.Clone(circleFlipper);

                // Each guideline percent comes from a float resource, one pair for the heart-rate
                // case and one for the no-heart-rate case.
                var hrm_top_bias = Resources.GetFloat(hrm ? Resource.Dimension.hrm_top_bias : Resource.Dimension.no_hrm_top_bias);
                var hrm_bottom_bias = Resources.GetFloat(hrm ? Resource.Dimension.hrm_bottom_bias : Resource.Dimension.no_hrm_bottom_bias);
                constraints.SetGuidelinePercent(Resource.Id.hrm_top_bias, hrm_top_bias);
                constraints.SetGuidelinePercent(Resource.Id.hrm_bottom_bias, hrm_bottom_bias);

                constraints.ApplyTo(circleFlipper);
            }
        }

        protected override void CleanUp()
        {
            // Each flipper is passed to DisposeSafe as the list is cleared, so a later
            // BindMetricGroups starts from an empty list.
            flippers?.ClearWithDisposal(f => f?.DisposeSafe());
            circleFlipper?.DisposeSafe();
            circleFlipper = null;
            heartRateContainer?.DisposeSafe();
            heartRateContainer = null;
            targetLabel?.DisposeSafe();
            targetLabel = null;
            touchDownEvent?.DisposeSafe();
            touchDownEvent = null;
        }

        /// <summary>
        /// Both columns use the same flipper ids, so each lookup is scoped to its column; the
        /// bottom centre flipper is looked up on the whole fragment view.
        /// </summary>
        private void BindMetricGroups(MvxFluentBindingDescriptionSet<PhoneInWorkoutStatsHudView, InWorkoutStatsHudViewModel> bindingSet, ViewGroup leftColumn, ViewGroup rightColumn)
        {
            var topLeft = leftColumn.FindViewById<PhoneHudFlipperContainer>(Resource.Id.flipper_top);
            var centerLeft = leftColumn.FindViewById<PhoneHudFlipperContainer>(Resource.Id.flipper_center);
            var bottomLeft = leftColumn.FindViewById<PhoneHudFlipperContainer>(Resource.Id.flipper_bottom);

            var topRight = rightColumn.FindViewById<PhoneHudFlipperContainer>(Resource.Id.flipper_top);
            var centerRight = rightColumn.FindViewById<PhoneHudFlipperContainer>(Resource.Id.flipper_center);
            var bottomRight = rightColumn.FindViewById<PhoneHudFlipperContainer>(Resource.Id.flipper_bottom);

            var bottomCenter = View.FindViewById<PhoneHudFlipperContainer>(Resource.Id.flipperContainerBottomCenter);

            // AddIfNotNull keeps views that were not found out of the list, so EvaluateClick only
            // touches flippers that exist.
            flippers.AddIfNotNull(topLeft);
            flippers.AddIfNotNull(centerLeft);
            flippers.AddIfNotNull(bottomLeft);

            flippers.AddIfNotNull(topRight);
            flippers.AddIfNotNull(centerRight);
            flippers.AddIfNotNull(bottomRight);

            flippers.AddIfNotNull(bottomCenter);

            // These are one-way bindings: the view model pushes metric groups to the flippers, and
            // nothing flows back.
            bindingSet.Bind(topLeft).For(v => v.MetricGroup).To(vm => vm.MetricGroupTopLeft).OneWay();
            // The centre flippers are bound only when they were found in their column.
            if (centerLeft != null)
                bindingSet.Bind(centerLeft).For(v => v.MetricGroup).To(vm => vm.MetricGroupCenterLeft).OneWay();
            bindingSet.Bind(bottomLeft).For(v => v.MetricGroup).To(vm => vm.MetricGroupBottomLeft).OneWay();

            bindingSet.Bind(topRight).For(v => v.MetricGroup).To(vm => vm.MetricGroupTopRight).OneWay();
            if (centerRight != null)
                bindingSet.Bind(centerRight).For(v => v.MetricGroup).To(vm => vm.MetricGroupCenterRight).OneWay();
            bindingSet.Bind(bottomRight).For(v => v.MetricGroup).To(vm => vm.MetricGroupBottomRight).OneWay();

            bindingSet.Bind(bottomCenter).For(v => v.MetricGroup).To(vm => vm.MetricGroupBottomCenter).OneWay();
        }

        private void SetupGoalConstraintsAndVisibility(PhoneCircleProgress circleProgress)
        {
            // AlmostEqual treats a goal within a tiny tolerance of zero as no goal. For example, 0
            // hides all three distance-remaining labels, while 5000 shows them.
            var hasGoalDistance = !ViewModel.GoalDistanceMeters.Value.AlmostEqual(0f);

            circleProgress.FindViewById<TextView>(Resource.Id.labelCircleDistanceRemainingNumber).Visibility = hasGoalDistance ? ViewStates.Visible : ViewStates.Gone;
            circleProgress.FindViewById<TextView>(Resource.Id.labelCircleDistanceRemainingUnits).Visibility = hasGoalDistance ? ViewStates.Visible : ViewStates.Gone;
            circleProgress.FindViewById<TextView>(Resource.Id.labelCircleDistanceRemaining).Visibility = hasGoalDistance ? ViewStates.Visible : ViewStates.Gone;

            //-Update the constraints-//
            var constraints = new ConstraintSet();
            constraints.Clone(circleProgress);

            // The two label groups get their vertical bias from float resources chosen by whether
            // a distance goal exists.
            var topBias = Resources.GetFloat(hasGoalDistance ? Resource.Dimension.distance_labels_top_bias : Resource.Dimension.distance_labels_top_no_goal);
            var bottomBias = Resources.GetFloat(hasGoalDistance ? Resource.Dimension.distance_labels_bottom_bias : Resource.Dimension.distance_labels_bottom_no_goal);
            // circleLabelGroup2 takes the top bias and circleLabelGroup the bottom bias.
            constraints.SetVerticalBias(Resource.Id.circleLabelGroup2, topBias);
            constraints.SetVerticalBias(Resource.Id.circleLabelGroup, bottomBias);

            constraints.ApplyTo(circleProgress);
        }

        /// <summary>
        /// Returns the column to use and hides the other. For example, if showThreeMetricGroups is
        /// true, the two-flipper column is set to Gone and the three-flipper column is returned.
        /// </summary>
        private ViewGroup SetupColumn(View parent, INC<bool> showThreeMetricGroups, int threeFlipperResId, int twoFlipperResId)
        {
            var column = parent.FindViewById<ViewGroup>(threeFlipperResId);
            var columnTwo = parent.FindViewById<ViewGroup>(twoFlipperResId);

            if (showThreeMetricGroups.Value)
            {
                columnTwo.Visibility = ViewStates.Gone;
                return column;
            }

            column.Visibility = ViewStates.Gone;
            return columnTwo;
        }

        private void HandleTouchEvent(object sender, View.TouchEventArgs e)
        {
            // ActionMasked removes the pointer-index bits, so Down, Up and Cancel match regardless
            // of which pointer triggered them.
            switch (e.Event.ActionMasked)
            {
                case MotionEventActions.Down:
                    // Any copy left from an earlier gesture is recycled before a new one is
                    // obtained.
                    touchDownEvent?.Recycle();
                    touchDownEvent = Obtain(e.Event);
                    break;
                case MotionEventActions.Up:
                    // The touch is consumed only when the Down and Up together count as a click
                    // and a flipper claims both points; otherwise Handled is false and the touch
                    // passes on.
                    if (View.TouchesRepresentClick(touchDownEvent, e.Event) &&
                        EvaluateClick(e.Event))
                        e.Handled = true;
                    else
                        e.Handled = false;
                    // The Down copy is recycled and cleared after every Up, so the next gesture
                    // starts without a stale event.
                    touchDownEvent?.Recycle();
                    touchDownEvent = null;
                    break;
                // A cancelled gesture discards its Down copy without evaluating a click.
                case MotionEventActions.Cancel:
                    touchDownEvent?.Recycle();
                    touchDownEvent = null;
                    break;
            }
        }

        private bool EvaluateClick(MotionEvent touchUpEvent)
        {
            // Only the first flipper containing both touches advances. It returns true so the Up
            // is consumed; if no flipper matches, it returns false.
            for (int i = 0; i < flippers.Count; i++)
            {
                if (flippers[i].ContainsStartAndEndTouch(touchDownEvent, touchUpEvent))
                {
                    flippers[i].MoveToNextIndex();
                    return true;
                }
            }

            return false;
        }
    }
}
