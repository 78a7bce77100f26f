using System;
using System.Globalization;
using Android.Views;
using MvvmCross.Platform.Converters;

namespace Shire.Android.Converters
{
    /// <summary>
    /// A value to a view's visibility: shown when the value holds (true, a non-empty string, a non-zero number, any
    /// other object), Gone when it does not (false, null, "", 0). With invert, the other way round.
    /// </summary>
    public class VisibilityGoneValueConverter : IMvxValueConverter
    {
        readonly bool invert;

        public VisibilityGoneValueConverter(bool invert = false)
        {
            this.invert = invert;
        }

        protected virtual ViewStates HiddenState => ViewStates.Gone;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return IsTrue(value) != invert ? ViewStates.Visible : HiddenState;
        }

        /// <summary>
        /// A shown view gives true (false with invert).
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is ViewStates state ? (state == ViewStates.Visible) != invert : (object)MvvmCross.Binding.MvxBindingConstant.UnsetValue;
        }

        internal static bool IsTrue(object value)
        {
            switch (value)
            {
                case null:
                    return false;
                case bool b:
                    return b;
                case string s:
                    return s.Length > 0;
                case IConvertible c when value.GetType().IsPrimitive || value is decimal:
                    return c.ToDouble(CultureInfo.InvariantCulture) != 0;
                default:
                    return true;
            }
        }
    }
}
