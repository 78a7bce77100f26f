/*
 * A stat tile showing an icon, a formatted number and a unit label, whose text comes from
 * extension methods on the StatInfoLabelType read from XML. Init inflates the layout, requires
 * android:src, sizes and tints the icon, then shows the type's blank value and non-metric label.
 * Setting Value reformats the number, and the label is recomputed when IsMetric changes or, for
 * DurationLowKey, when Value changes. The Value, text, image and IsMetric setters return early
 * when nothing changed, so repeated updates leave the views alone.
 */
#region

using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using MathNet.Numerics;
using fenreVio.Extensions.Android;
using Splat;
using Wolf.Core.Controls;
using Wolf.Core.ControlModels;

#endregion

namespace Wolf.Android.Controls
{
    public class StatInfoBox : RelativeLayout
    {
        private const int DefaultPrecision = 5;

        public StatInfoLabelType LabelType { get; private set; }
        private Shire.Android.Controls.FenrevioTextView valueTextView, labelTextView;
        private ImageView imageView;

        #region Properties

        private string formattedValue;
        private string formattedLabel;
        private double _value;
        private int _imageResId;
        private bool _isMetric;

        public double Value 
        {
            get { return _value; }
            set 
            {
                // The comparison works to DefaultPrecision decimal places; because _value starts
                // at 0, assigning 0 first leaves the blank value on screen.
                if (Precision.AlmostEqual(_value, value, DefaultPrecision)) return;

                _value = value;

                FormattedValue = LabelType.GetFormattedValue(value);

                // Only the duration label depends on the value itself, as hours versus shorter, so
                // only it is refreshed here.
                if (LabelType == StatInfoLabelType.DurationLowKey) HandleLabelUpdate();
            }
        }

        public string FormattedValue
        {
            get => formattedValue;
            private set
            {
                if (value.Equals(formattedValue)) return;

                formattedValue = value;
                valueTextView.Text = formattedValue;
            }
        }

        public string FormattedLabel
        {
            get => formattedLabel;
            set
            {
                // Text set here is replaced whenever HandleLabelUpdate runs, which happens on an
                // IsMetric change or a DurationLowKey value change.
                if (value.Equals(formattedLabel)) return;

                formattedLabel = value;
                labelTextView.Text = formattedLabel;
            }
        }

        public int ImageResId
        {
            get => _imageResId;
            set
            {
                if (_imageResId == value) return;

                _imageResId = value;
                imageView.SetImageResource(_imageResId);
            }
        }

        public bool IsMetric
        {
            get => _isMetric;
            set 
            {
                // _isMetric starts false, matching the GetLabel(false, false) call in Init, so
                // setting false first does not relabel.
                if (_isMetric == value) return;

                _isMetric = value;
                HandleLabelUpdate();

            }
        }

        #endregion

        #region Methods

        private void HandleLabelUpdate()
        {
            // These five types keep the label set at init; every other type is relabelled from the
            // metric flag.
            if (LabelType == StatInfoLabelType.None ||
                LabelType == StatInfoLabelType.Time ||
                LabelType == StatInfoLabelType.Heart ||
                LabelType == StatInfoLabelType.Generic ||
                LabelType == StatInfoLabelType.VrEnvironment) return;

            bool isHourDuration = false;

            // Example: 3599 keeps the shorter label, and 3600 switches to the hour label.
            if (LabelType == StatInfoLabelType.DurationLowKey) isHourDuration = _value >= 3600;

            FormattedLabel = LabelType.GetLabel(_isMetric, isHourDuration);
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Runtime wrapper constructor; Init is skipped and the child view fields stay null.
        /// </summary>
        public StatInfoBox(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public StatInfoBox(Context context, IAttributeSet attrs) : base(context, attrs) { Init(context, attrs); }
        public StatInfoBox(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) { Init(context, attrs); }

        private void Init(Context context, IAttributeSet attrs)
        {
            LayoutInflater.From(context).Inflate(Resource.Layout.view_stat_info_box, this, true);

            valueTextView = FindViewById<Shire.Android.Controls.FenrevioTextView>(Resource.Id.valueTextView);
            labelTextView = FindViewById<Shire.Android.Controls.FenrevioTextView>(Resource.Id.labelTextView);
            imageView = FindViewById<ImageView>(Resource.Id.imageView);

            var ta = context.ObtainStyledAttributes(attrs, Resource.Styleable.StatInfoBox);

            try
            {
                LabelType = (StatInfoLabelType)ta.GetInt(Resource.Styleable.StatInfoBox_labelType, (int)StatInfoLabelType.None);

                // The imageView id is passed as the default, so getting it back is taken to mean
                // android:src was not set, and construction fails.
                var resId = ta.GetResourceId(Resource.Styleable.StatInfoBox_android_src, Resource.Id.imageView);

                if (resId == Resource.Id.imageView) // @ID/imageView
                    throw new ArgumentException("Please specify 'android:src' for StatInfoBox via xml layout!");

                ImageResId = resId;

                var imageSize = ta.GetDimensionPixelSize(Resource.Styleable.StatInfoBox_imageSize, 0);

                // Without imageSize the icon height becomes 0 pixels; only the height is set from
                // this attribute.
                imageView.LayoutParameters.Height = imageSize;

                imageView.ClearColorFilter();
                imageView.SetColorFilter(Wolf.Core.Controls.Colors.StatInfoBoxImageColor.ToNative());

                var blankValue = LabelType.GetBlankValue();

                FormattedValue = blankValue;
                FormattedLabel = LabelType.GetLabel(false, false);
            }
            finally
            {
                ta?.Recycle();
            }
        }

        public void HideLabel()
        {
            labelTextView.Visibility = ViewStates.Gone;
        }

        #endregion
    }
}
