/*
 * Shows a metric group on the phone HUD as a flipper container, using the
 * phone_hud_flipper_container layout and always showing heart rate. Setting MetricGroup rebuilds
 * the Metrics collection from the group's metrics with every BlankMetric removed. AdditionalInit
 * copies the indicator's vertical bias onto the guideline in both flipper items, so the items line
 * up with the indicator.
 */
using System.Linq;
using System.Collections.ObjectModel;
using Android.Content;
using Android.Util;
using Wolf.Core.Services.WorkoutContainer.MetricGroups;
using Wolf.Core.Services.WorkoutContainer.Metrics;
using AndroidX.ConstraintLayout.Widget;

namespace Wolf.Android.Controls
{
    [global::Android.Runtime.Register("wolf.android.controls.PhoneHudFlipperContainer")]
    public class PhoneHudFlipperContainer : BaseFlipperContainer
    {
        private IMetricGroup _metricGroup;
        public IMetricGroup MetricGroup
        {
            get { return _metricGroup; }
            set
            {
                // Interface operands compare by reference, so assigning the same group instance
                // again keeps the existing Metrics collection.
                if (_metricGroup == value)
                    return;

                _metricGroup = value;
                // For a group holding HeartRate, Blank and Pace, Metrics becomes HeartRate and
                // Pace, in that order.
                Metrics = new ObservableCollection<IMetric>(value.MetricGroupMetrics.Where(x => !(x is BlankMetric)));
            }
        }

        protected override int LayoutResId => Resource.Layout.phone_hud_flipper_container;
        protected override bool ForceShowHeartRate => true;

        public PhoneHudFlipperContainer(System.IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public PhoneHudFlipperContainer(Context context) : base(context)
        {
        }

        public PhoneHudFlipperContainer(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected override void AdditionalInit(Context context, IAttributeSet attrs)
        {
            var constraintLayoutParams = indicator.LayoutParameters as ConstraintLayout.LayoutParams;
            // If the indicator is not inside a ConstraintLayout, the guidelines keep the position
            // set in their layouts.
            if (constraintLayoutParams != null)
            {
                ApplyBias(firstFlipper, constraintLayoutParams.VerticalBias);
                ApplyBias(secondFlipper, constraintLayoutParams.VerticalBias);
            }
        }

        private void ApplyBias(BaseFlipperItem flipper, float indicatorBias)
        {
            // Each flipper item's layout has to contain a Guideline with the id guideline.
            var guideline = flipper.FindViewById<Guideline>(Resource.Id.guideline);
            var constraintLayoutParams = guideline.LayoutParameters as ConstraintLayout.LayoutParams;
            if (constraintLayoutParams != null)
            {
                // A vertical bias of 0.3 becomes a guide percent of 0.3, placing the guideline 30%
                // along the item.
                constraintLayoutParams.GuidePercent = indicatorBias;
                // Assigning the params back is what makes the view take the change and lay itself
                // out again.
                guideline.LayoutParameters = constraintLayoutParams;
            }
        }
    }

}
