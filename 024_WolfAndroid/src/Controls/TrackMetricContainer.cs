/*
 * Creates a vertical label-over-value pair in code and exposes both text views, so callers set
 * their text and styling directly.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Widget;

namespace Wolf.Android.Controls
{
    /// <summary>
    /// One metric under the in-workout track: a label above its value, stacked vertically.
    /// </summary>
    [Register("wolf.android.controls.TrackMetricContainer")]
    public class TrackMetricContainer : LinearLayout
    {
        /// <summary>
        /// Only Initialize sets these, so both stay null for a container built from a Java
        /// reference.
        /// </summary>
        public TextView Label { get; private set; }
        public TextView Value { get; private set; }

        public TrackMetricContainer(Context context) : base(context)
        {
            Initialize(context);
        }

        public TrackMetricContainer(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize(context);
        }

        protected TrackMetricContainer(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        private void Initialize(Context context)
        {
            Orientation = Orientation.Vertical;
            Label = new TextView(context);
            Value = new TextView(context);
            // Label is added first, so it sits above the value; both views wrap their content.
            AddView(Label, new LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent));
            AddView(Value, new LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent));
        }
    }
}
