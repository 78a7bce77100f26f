using System;
using System.Globalization;
using MvvmCross.Platform.Converters;

namespace Shire.Core.Converters
{
    /**
     * Converts a Boolean to a display message for an error. The message is taken from the
     * converter parameter.
     */
    public class ErrorBoolToMessageValueConverter : MvxValueConverter<bool, string>
    {
        protected override string Convert(bool value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value)
            {
                // Throws when the value is true and no parameter was given, since the message
                // comes only from the parameter.
                return parameter.ToString();
            }
            return null;
        }
    }
}
