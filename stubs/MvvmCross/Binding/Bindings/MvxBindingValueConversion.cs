// Stand-in for MvvmCross 5.x automatic value conversion in bindings: a value made fit for the type it is set on
// (text for a string, numbers between numeric types, enums from text, null for a value type's default).
using System;
using System.Globalization;

namespace MvvmCross.Binding.Bindings
{
    public static class MvxBindingValueConversion
    {
        public static object ToType(object value, Type type)
        {
            if (type == null || type == typeof(object))
                return value;
            if (value == null)
                return type.IsValueType && Nullable.GetUnderlyingType(type) == null ? Activator.CreateInstance(type) : null;
            if (type.IsInstanceOfType(value))
                return value;

            var underlying = Nullable.GetUnderlyingType(type) ?? type;
            if (underlying == typeof(string))
                return System.Convert.ToString(value, CultureInfo.CurrentCulture);
            try
            {
                if (underlying.IsEnum)
                    return value is string text ? Enum.Parse(underlying, text, true) : Enum.ToObject(underlying, value);
                if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(underlying))
                    return System.Convert.ChangeType(value, underlying, CultureInfo.CurrentCulture);
            }
            catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException || e is ArgumentException)
            {
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }
            return value;
        }
    }
}
