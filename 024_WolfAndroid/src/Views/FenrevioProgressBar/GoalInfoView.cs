/*
 * A vertical layout showing one goal statistic as a title, a formatted value, a unit label and an
 * icon, all driven by a GoalInfoType. Construction inflates goal_info_layout into itself and reads
 * the valueType XML attribute to pick the type. It then applies that type and shows the
 * formatter's blank text until SetValue is called.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Orientation = Android.Widget.Orientation;
using Shire.Android.Controls;

namespace Wolf.Android.Views.FenrevioProgressBar
{
    public class GoalInfoView : LinearLayout
    {
        private GoalInfoType valueType;
        private FenrevioTextView titleTextView;
        private FenrevioTextView labelTextView;
        private FenrevioTextView valueTextView;
        private ImageView imageView;

        public GoalInfoView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            Init(context, attrs);
        }

        public GoalInfoView(Context context, IAttributeSet attrs, int defStyle)
            : base(context, attrs, defStyle)
        {
            Init(context, attrs);
        }

        private void Init(Context context, IAttributeSet attrs)
        {
            Orientation = Orientation.Vertical;

            LayoutInflater.From(context).Inflate(Resource.Layout.goal_info_layout, this, true);

            var a = context.ObtainStyledAttributes(attrs, Resource.Styleable.GoalInfoView);
            // Without a valueType attribute the default 0 selects GoalInfoType.Time; the typed
            // array is recycled right after this single read.
            valueType = GoalInfoType.From(a.GetInt(Resource.Styleable.GoalInfoView_valueType, 0));
            a.Recycle();

            titleTextView = FindViewById<FenrevioTextView>(Resource.Id.goal_info_title);
            valueTextView = FindViewById<FenrevioTextView>(Resource.Id.goal_info_value);
            labelTextView = FindViewById<FenrevioTextView>(Resource.Id.goal_info_label);
            imageView = FindViewById<ImageView>(Resource.Id.goal_info_image);

            SetValueType(valueType);
            SetBlankValue();
        }

        public void SetBlankValue()
        {
            // Shows the placeholder text that the current type's formatter defines for having no
            // value.
            valueTextView.Text = valueType.ValueFormat.BlankValue;
        }

        public void SetValue(double value)
        {
            // Formats through the current type's formatter, so the same number reads differently
            // for Time (seconds formatter) and Calories (integer formatter).
            valueTextView.Text = valueType.ValueFormat.Format(value, 0);
        }

        public void SetLabel(int labelResId)
        {
            labelTextView.SetText(labelResId);
        }

        /// <summary>
        /// A label set here lasts only until SetValueType runs again, which resets it to the type's
        /// Label.
        /// </summary>
        public void SetLabel(string label)
        {
            labelTextView.Text = label;
        }

        public void SetValueType(GoalInfoType type)
        {
            valueType = type;
            titleTextView.Text = valueType.Title;
            labelTextView.Text = valueType.Label;
            imageView.SetImageResource(valueType.ImageResId);

            var lp = (LinearLayout.LayoutParams)imageView.LayoutParameters;
            // Scales the type's height dimension by 1.5 when the isSmallScreen resource is true. A
            // 40 px dimension becomes 60 px there and stays 40 px elsewhere; the cast truncates
            // fractions, so 25 px becomes 37.
            lp.Height = (int)(Resources.GetDimensionPixelSize(valueType.ImageHeightResId) * (Resources.GetBoolean(Resource.Boolean.isSmallScreen) ? 1.5 : 1));
            imageView.LayoutParameters = lp;

        }
    }
}
