using System;
using System.Globalization;
using MvvmCross.Platform.Converters;

namespace Wolf.Android.Converters
{
    /// <summary>A flag to a number (a scale, an alpha): trueValue while it is set, defaultValue otherwise.</summary>
    public class BoolToFloatConverter : MvxValueConverter<bool, float>
    {
        private readonly float defaultValue;
        private readonly float trueValue;

        public BoolToFloatConverter(float defaultValue, float trueValue)
        {
            this.defaultValue = defaultValue;
            this.trueValue = trueValue;
        }

        protected override float Convert(bool value, Type targetType, object parameter, CultureInfo culture)
            => value ? trueValue : defaultValue;
    }
}
