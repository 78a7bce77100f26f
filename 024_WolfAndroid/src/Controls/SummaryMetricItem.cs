/*
 * Shows a value, a unit and a label, with text sizes and margins taken from styled XML attributes
 * on the SummaryMetricItem styleable. Each attribute-aware constructor inflates the layout and
 * applies those attributes. Setting Value to blank hides all three parts, and setting real text
 * shows them.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Shire.Android.Controls;

namespace Wolf.Android.Controls
{
    public class SummaryMetricItem : global::Android.Widget.LinearLayout
    {
        /// <summary>
        /// The JNI constructor doesn't call Initialize, so the text views stay null in this path.
        /// </summary>
        public SummaryMetricItem(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public SummaryMetricItem(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize(context, attrs);
        }

        public SummaryMetricItem(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Initialize(context, attrs);
        }

        public SummaryMetricItem(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
            Initialize(context, attrs);
        }

        public string Value {
            get => valueText.Text;
            set
            {
                // A null, empty or whitespace value hides the unit and label too, so none of the
                // three takes up space. The old text stays in valueText, and the getter still
                // returns it.
                if (string.IsNullOrWhiteSpace(value)) {
                    valueText.Visibility = ViewStates.Gone;
                    unitText.Visibility = ViewStates.Gone;
                    labelText.Visibility = ViewStates.Gone;
                } else {
                    valueText.Text = value;
                    valueText.Visibility = ViewStates.Visible;
                    unitText.Visibility = ViewStates.Visible;
                    labelText.Visibility = ViewStates.Visible;
                }

            }
        }

        /// <summary>
        /// Units and Label only change text. Their visibility follows the most recent Value
        /// assignment.
        /// </summary>
        public string Units {
            get => unitText.Text;
            set => unitText.Text = value;
        }

        public string Label {
            get => labelText.Text;
            set => labelText.Text = value;
        }

        NoPaddingTextView valueText, unitText, labelText;

        void Initialize(Context context, IAttributeSet attrs)
        {
            LayoutInflater.FromContext(Context).Inflate(Resource.Layout.summary_metric_item, this, true);

            valueText = FindViewById<NoPaddingTextView>(Resource.Id.main_value);
            unitText = FindViewById<NoPaddingTextView>(Resource.Id.units);
            labelText = FindViewById<NoPaddingTextView>(Resource.Id.label);

            // Reads the custom attributes from XML. The TypedArray has to be recycled, which the
            // finally block does even if applying a size throws.
            var style = context.ObtainStyledAttributes(attrs, Resource.Styleable.SummaryMetricItem);
            try
            {
                // Sizes are applied in pixels because GetDimensionPixelSize has already converted
                // the dimension. When an attribute is missing, the default of -1 is used.
                valueText.SetTextSize(global::Android.Util.ComplexUnitType.Px, (float)style.GetDimensionPixelSize(Resource.Styleable.SummaryMetricItem_itemValueSize, -1));
                unitText.SetTextSize(global::Android.Util.ComplexUnitType.Px, (float)style.GetDimensionPixelSize(Resource.Styleable.SummaryMetricItem_itemUnitsSize, -1));
                // Inside this class, LayoutParams refers to LinearLayout.LayoutParams. The cast
                // only works if the child views carry that type of params after inflation.
                var unitMarginStart = style.GetDimensionPixelSize(Resource.Styleable.SummaryMetricItem_itemUnitMarginStart, -1);
                ((LayoutParams)unitText.LayoutParameters).MarginStart = unitMarginStart;

                labelText.SetTextSize(global::Android.Util.ComplexUnitType.Px, (float)style.GetDimensionPixelSize(Resource.Styleable.SummaryMetricItem_itemLabelSize, -1));
                var labelMarginTop = style.GetDimensionPixelSize(Resource.Styleable.SummaryMetricItem_itemLabelMarginTop, -1);
                ((LayoutParams)labelText.LayoutParameters).TopMargin = labelMarginTop;
            }
            finally
            {
                style?.Recycle();
            }
        }
    }
}
