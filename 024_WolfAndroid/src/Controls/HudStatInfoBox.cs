/*
 * Shows a metric group on a tile by inflating its layout and copying the group's label and first
 * metric into two text views. Setting MetricGroup removes the handlers from the old group,
 * attaches them to the new one only if the tile was bound, and refreshes in both cases.
 * BindProperties subscribes to the label's Changed event and the metric's PropertyChanged event,
 * and UnbindProperties removes the same handlers. Dispose unbinds, so the group holds no handler
 * pointing back at a disposed view. Refresh is the only method that writes the text views.
 */
using System;
using System.ComponentModel;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Shire.Android.Controls;
using Wolf.Core.Services.WorkoutContainer.MetricGroups;

namespace Wolf.Android.Controls
{
    /// <summary>
    /// A stat tile of the tablet heads-up display: the metric group's label and its first metric's value. It follows
    /// the group's changes only while bound (BindProperties), so an inactive page does no work.
    /// </summary>
    [Register("wolf.android.controls.HudStatInfoBox")]
    public class HudStatInfoBox : RelativeLayout
    {
        private FenrevioTextView valueTextView, labelTextView;
        private IMetricGroup metricGroup;
        private bool isBound;

        public HudStatInfoBox(Context context) : base(context)
        {
            Initialize(context);
        }

        public HudStatInfoBox(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize(context);
        }

        /// <summary>
        /// When the tile is created from an existing Java peer, it inflates nothing, so both text
        /// views stay null and Refresh returns early.
        /// </summary>
        protected HudStatInfoBox(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public IMetricGroup MetricGroup
        {
            get => metricGroup;
            set
            {
                if (metricGroup == value)
                {
                    return;
                }

                // UnbindProperties clears isBound, so the old state is saved first and the new
                // group is bound only if the old one was.
                var wasBound = isBound;
                // This must run before the field changes, so the handlers come off the old group's
                // objects and not the new group's.
                UnbindProperties();
                metricGroup = value;
                if (wasBound)
                {
                    BindProperties();
                }
                Refresh();
            }
        }

        private void Initialize(Context context)
        {
            LayoutInflater.From(context).Inflate(Resource.Layout.view_stat_info_box, this, true);
            valueTextView = FindViewById<FenrevioTextView>(Resource.Id.valueTextView);
            labelTextView = FindViewById<FenrevioTextView>(Resource.Id.labelTextView);
        }

        /// <summary>
        /// Follows the group's label and first metric from now on.
        /// </summary>
        public void BindProperties()
        {
            // Binding twice would attach the handlers twice and refresh twice per change. With no
            // group there is nothing to follow, and isBound stays false.
            if (isBound || metricGroup == null)
            {
                return;
            }

            isBound = true;
            if (metricGroup.Label != null)
            {
                metricGroup.Label.Changed += OnGroupChanged;
            }
            // Only a metric that implements INotifyPropertyChanged is followed. Any other metric
            // keeps the value from the last refresh.
            if (metricGroup.Metric1 is INotifyPropertyChanged metric)
            {
                metric.PropertyChanged += OnMetricChanged;
            }
            Refresh();
        }

        /// <summary>
        /// Stops following the group; the tile keeps what it shows.
        /// </summary>
        public void UnbindProperties()
        {
            if (!isBound)
            {
                return;
            }

            isBound = false;
            if (metricGroup?.Label != null)
            {
                metricGroup.Label.Changed -= OnGroupChanged;
            }
            if (metricGroup?.Metric1 is INotifyPropertyChanged metric)
            {
                metric.PropertyChanged -= OnMetricChanged;
            }
        }

        private void OnGroupChanged(object sender, EventArgs e) => Refresh();

        private void OnMetricChanged(object sender, PropertyChangedEventArgs e) => Refresh();

        private void Refresh()
        {
            if (valueTextView == null || labelTextView == null)
            {
                return;
            }

            // Missing parts show as empty text rather than null.
            valueTextView.Text = metricGroup?.Metric1?.Metric ?? string.Empty;
            // The group's own label wins, then the first metric's label. For example, a group with
            // a null Label but a Metric1 label shows the metric's label.
            labelTextView.Text = metricGroup?.Label?.Value ?? metricGroup?.Metric1?.Label ?? string.Empty;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                UnbindProperties();
            }
            base.Dispose(disposing);
        }
    }
}
