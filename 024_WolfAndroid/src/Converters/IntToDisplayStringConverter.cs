using System;
using System.Globalization;
using MvvmCross.Platform.Converters;

namespace Wolf.Android.Converters
{
    /// <summary>
    /// A count as the user reads it (e.g. the number of ratings): digits grouped in the culture's way.
    /// </summary>
    public class IntToDisplayStringConverter : MvxValueConverter<int, string>
    {
        protected override string Convert(int value, Type targetType, object parameter, CultureInfo culture)
        {
            return value.ToString("N0", culture ?? CultureInfo.CurrentCulture);
        }
    }
}
