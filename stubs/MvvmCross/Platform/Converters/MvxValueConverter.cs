// Stand-in for MvvmCross 5.x MvvmCross.Platform.Converters value converters (IMvxValueConverter,
// MvxValueConverter<TFrom, TTo>): typed Convert/ConvertBack behind the object interface bindings use.
using System;
using System.Globalization;
using MvvmCross.Binding;

namespace MvvmCross.Platform.Converters
{
    public interface IMvxValueConverter
    {
        object Convert(object value, Type targetType, object parameter, CultureInfo culture);

        object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
    }

    public abstract class MvxValueConverter<TFrom, TTo> : IMvxValueConverter
    {
        /// <summary>
        /// MvvmCross wraps the cast and the typed Convert in a catch-all that returns UnsetValue.
        /// Here only a failed cast gives UnsetValue, and exceptions from Convert,
        /// NotImplementedException included, reach the caller. ConvertBack works the same way.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!TryCast(value, out TFrom from))
                return MvxBindingConstant.UnsetValue;
            return Convert(from, targetType, parameter, culture);
        }

        protected virtual TTo Convert(TFrom value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!TryCast(value, out TTo to))
                return MvxBindingConstant.UnsetValue;
            return ConvertBack(to, targetType, parameter, culture);
        }

        protected virtual TFrom ConvertBack(TTo value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        private static bool TryCast<T>(object value, out T result)
        {
            if (value is T typed)
            {
                result = typed;
                return true;
            }
            result = default(T);
            // null stands for the default of a reference or nullable type.
            return value == null && (!typeof(T).IsValueType || Nullable.GetUnderlyingType(typeof(T)) != null);
        }
    }
}
