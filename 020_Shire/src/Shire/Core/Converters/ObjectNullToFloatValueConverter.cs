/*
 * Returns hasValue for any non-null value and noValue for null. Both are fixed at construction,
 * and the defaults are 1.0 and 0.0.
 */
using System;
using System.Globalization;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform.Converters;
using MvvmCross.Platform.IoC;

namespace Shire.Core.Converters
{
    [MvxUnconventional]
    public class ObjectNullToFloatValueConverter : IMvxValueConverter
    {
        public readonly float noValue;
        public readonly float hasValue;

        /// <summary>
        /// hasValue comes first here, the reverse of the field order, so new
        /// ObjectNullToFloatValueConverter(0.5f) yields 0.5 for values and 0 for null.
        /// </summary>
        public ObjectNullToFloatValueConverter(float hasValue = 1.0f, float noValue = 0.0f)
        {
            this.noValue = noValue;
            this.hasValue = hasValue;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value != null
                ? hasValue
                : noValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
