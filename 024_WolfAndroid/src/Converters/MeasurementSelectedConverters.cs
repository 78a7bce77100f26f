using System;
using System.Globalization;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using AndroidX.Core.Content;
using MvvmCross.Platform.Converters;
using Splat;
using Wolf.Core.Controls;

namespace Wolf.Android.Converters
{
    /// <summary>
    /// The unit setting (IsMetric) to the look of one measurement box: the box made with true (US standard) is the
    /// selected one while IsMetric is false, the one made with false (metric) while it is true.
    /// </summary>
    public abstract class BaseMeasurementSelectedConverter<T> : MvxValueConverter<bool, T>, IDisposable
    {
        protected Context context;
        private readonly bool isUsStandardBox;

        protected BaseMeasurementSelectedConverter(Context context, bool isUsStandardBox)
        {
            this.context = context;
            this.isUsStandardBox = isUsStandardBox;
        }

        protected override T Convert(bool isMetric, Type targetType, object parameter, CultureInfo culture)
            => Convert(isMetric != isUsStandardBox);

        protected abstract T Convert(bool selected);

        /// <summary> The view is done with it: the context is let go. </summary>
        public void Dispose() => context = null;
    }

    /// <summary>The box's background: the selected or the unselected measurement button.</summary>
    public class MeasurementSelectedConverter : BaseMeasurementSelectedConverter<Drawable>
    {
        public MeasurementSelectedConverter(Context context, bool isUsStandardBox) : base(context, isUsStandardBox)
        {
        }

        protected override Drawable Convert(bool selected)
            => ContextCompat.GetDrawable(context, selected ? Resource.Drawable.bg_button_measurement_selected : Resource.Drawable.bg_button_measurement_unselected);
    }

    /// <summary>The box's text colour: white on the selected box, grey on the other.</summary>
    public class MeasurementSelectedTextColorConverter : BaseMeasurementSelectedConverter<Color>
    {
        public MeasurementSelectedTextColorConverter(Context context, bool isUsStandardBox) : base(context, isUsStandardBox)
        {
        }

        protected override Color Convert(bool selected)
            => selected ? Color.White : Colors.FenrevioTextGrey.ToNative();
    }
}
