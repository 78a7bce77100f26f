using System;
using System.Globalization;
using MvvmCross.Platform.Converters;
using Wolf.Core.ControlModels.SpinnerModels;

namespace Wolf.Android.Converters
{
    /// <summary>A heart-rate choice to the picker's value: its beats per minute, as the picker's options are written.</summary>
    public class HeartRateSpinnerModelValueConverter : MvxValueConverter<HeartRateSpinnerModel, string>
    {
        protected override string Convert(HeartRateSpinnerModel value, Type targetType, object parameter, CultureInfo culture)
            => value?.Bpm.ToString(culture) ?? string.Empty;
    }
}
