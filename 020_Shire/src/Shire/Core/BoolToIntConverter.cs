/*
 * Maps a bool to one of two integers chosen at construction, and maps it back, for MvvmCross
 * bindings.
 */
using System;
using System.Globalization;
using MvvmCross.Platform.Converters;

namespace Shire.Core
{
    public class BoolToIntConverter : MvxValueConverter<bool, int>
    {
        private readonly int onTrue;
        private readonly int onFalse;
        public BoolToIntConverter(int onTrue, int onFalse)
        {
            this.onTrue = onTrue;
            this.onFalse = onFalse;
        }

        protected override int Convert(bool val, Type targetType, object parameter, CultureInfo culture)
        {
            return !val ? onFalse : onTrue;
        }

        protected override bool ConvertBack(int val, Type targetType, object parameter, CultureInfo culture)
        {
            // Only an exact match with onTrue reads back as true, so with (1, 0) a bound value of
            // 7 converts back to false.
            return val == onTrue;
        }
    }
}
