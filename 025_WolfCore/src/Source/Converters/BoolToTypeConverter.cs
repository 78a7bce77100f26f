/*
 * A one-way binding converter that maps true and false to two values fixed at construction, such
 * as two colors or visibility states.
 */
using System;
using System.Globalization;
using MvvmCross.Platform.Converters;

namespace Wolf.Core.Source.Converters
{
    public class BoolToTypeConverter<T> : MvxValueConverter<bool, T>
    {
        private T OnTrue { get; }
        private T OnFalse { get; }

        public BoolToTypeConverter(T onTrue, T onFalse)
        {
            OnTrue = onTrue;
            OnFalse = onFalse;
        }

        protected override T Convert(bool value, Type targetType, object parameter, CultureInfo culture)
        {
            return value ? OnTrue : OnFalse;
        }
    }
}
