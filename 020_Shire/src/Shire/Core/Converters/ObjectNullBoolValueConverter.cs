/*
 * Maps null versus non-null to a Boolean, with the setting choosing which side is true;
 * ConvertBack always returns null.
 */
using System;
using System.Globalization;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform.Converters;
using MvvmCross.Platform.IoC;

namespace Shire.Core.Converters
{
    /// <summary>
    /// The attribute keeps MvvmCross's convention-based registration from picking up this class.
    /// </summary>
    [MvxUnconventional]
    public class ObjectNullBoolValueConverter : IMvxValueConverter
    {
        public enum NullConversionSetting
        {
            FalseIfNull,
            TrueIfNull
        }

        public NullConversionSetting ConversionSetting { get; set; }

        public ObjectNullBoolValueConverter(NullConversionSetting conversionSetting = NullConversionSetting.FalseIfNull)
        {
            ConversionSetting = conversionSetting;
        }

        object IMvxValueConverter.Convert(object value, Type targetType, object parameter,
            CultureInfo culture)
        {
            // With FalseIfNull, returnVal is false, so null gives false and any object gives true;
            // TrueIfNull flips both results.
            var returnVal = ConversionSetting == NullConversionSetting.TrueIfNull;
            return (value == null) ? returnVal : !returnVal;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
