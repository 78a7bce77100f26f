/*
 * Inverts a Boolean in both directions, so a two-way round trip returns the value it started with.
 */
using System;
using System.Globalization;
using MvvmCross.Platform.Converters;

namespace Shire.Core.Converters
{
    public class NegateBoolValueConverter : MvxValueConverter<bool, bool>
    {
        protected override bool Convert(bool value, Type targetType, object parameter, CultureInfo culture)
        {
            return !value;
        }

        protected override bool ConvertBack(bool value, Type targetType, object parameter, CultureInfo culture)
        {
            return !value;
        }
    }
}
