// Stand-in for MvvmCross 5.x MvvmCross.Plugins.Visibility converters (MvxVisibilityValueConverter,
// MvxInvertedVisibilityValueConverter, MvxInvertedInvisibilityValueConverter): a truthy value shows, a falsy one
// collapses (or hides); the native value comes
// from the platform's IMvxNativeVisibility.
using System;
using System.Globalization;
using MvvmCross.Platform;
using MvvmCross.Platform.Converters;
using MvvmCross.Platform.UI;

namespace MvvmCross.Plugins.Visibility
{
    public abstract class MvxBaseVisibilityValueConverter : IMvxValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var visibility = Convert(value, parameter, culture);
            return Mvx.TryResolve(out IMvxNativeVisibility native) ? native.ToNative(visibility) : visibility;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        protected abstract MvxVisibility Convert(object value, object parameter, CultureInfo culture);

        /// <summary>null, false, zero and the empty string are false; any other value is true.</summary>
        protected static bool IsATrueValue(object value)
        {
            switch (value)
            {
                case null:
                    return false;
                case bool b:
                    return b;
                case int i:
                    return i > 0;
                case long l:
                    return l > 0;
                case double d:
                    return d > 0;
                case string s:
                    return !string.IsNullOrEmpty(s);
                default:
                    return true;
            }
        }
    }

    public class MvxVisibilityValueConverter : MvxBaseVisibilityValueConverter
    {
        protected override MvxVisibility Convert(object value, object parameter, CultureInfo culture)
            => IsATrueValue(value) ? MvxVisibility.Visible : MvxVisibility.Collapsed;
    }

    public class MvxInvertedVisibilityValueConverter : MvxBaseVisibilityValueConverter
    {
        protected override MvxVisibility Convert(object value, object parameter, CultureInfo culture)
            => IsATrueValue(value) ? MvxVisibility.Collapsed : MvxVisibility.Visible;
    }

    /// <summary>A truthy value hides (keeping the space), a falsy one shows.</summary>
    public class MvxInvertedInvisibilityValueConverter : MvxBaseVisibilityValueConverter
    {
        protected override MvxVisibility Convert(object value, object parameter, CultureInfo culture)
            => IsATrueValue(value) ? MvxVisibility.Hidden : MvxVisibility.Visible;
    }
}
