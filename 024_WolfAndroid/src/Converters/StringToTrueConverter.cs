using System;
using System.Globalization;
using MvvmCross.Platform.Converters;

namespace Wolf.Android.Converters
{
    /// <summary>
    /// True once the string holds something (e.g. a web view's url is known), false while it is null or empty.
    /// </summary>
    public class StringToTrueConverter : MvxValueConverter<string, bool>
    {
        protected override bool Convert(string value, Type targetType, object parameter, CultureInfo culture)
        {
            return !string.IsNullOrEmpty(value);
        }
    }
}
