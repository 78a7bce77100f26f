using System;
using System.Globalization;
using MvvmCross.Platform.Converters;

namespace Shire.Android.Converters
{
    /// <summary>
    /// A flag to one of two numbers (resource ids, visibility values ...): the first for true, the second for false.
    /// </summary>
    public class BoolToIntConverter : MvxValueConverter<bool, int>
    {
        readonly int trueValue;
        readonly int falseValue;

        public BoolToIntConverter(int trueValue, int falseValue)
        {
            this.trueValue = trueValue;
            this.falseValue = falseValue;
        }

        protected override int Convert(bool value, Type targetType, object parameter, CultureInfo culture)
        {
            return value ? trueValue : falseValue;
        }
    }
}
