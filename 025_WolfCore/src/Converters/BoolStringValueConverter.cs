/*
 * Turns a bool into one of two strings that are fixed when the converter is built, so one class
 * can serve many on/off labels.
 */
using System;
using System.Globalization;
using MvvmCross.Binding;
using MvvmCross.Platform.Converters;
using MvvmCross.Platform.IoC;

namespace Wolf.Core.Converters
{
    /// <summary>
    /// The marker keeps MvvmCross from registering this type by naming convention; it has no
    /// parameterless constructor, so it must be created and registered by hand.
    /// </summary>
    [MvxUnconventional]
    public class BoolStringValueConverter : MvxValueConverter<bool, string>
    {
        private readonly string setString;
        private readonly string clearString;

        public BoolStringValueConverter(string setString, string clearString)
        {
            this.setString = setString;
            this.clearString = clearString;
        }

        protected override string Convert(bool value, Type targetType, object parameter, CultureInfo culture)
        {
            return value ? setString : clearString;
        }
    }
}
