using System;
using System.Globalization;
using MvvmCross.Platform.Converters;
using Wolf.Core.ViewModels.InWorkout.HRZones;

namespace Wolf.Android.Converters.InWorkout
{
    /// <summary>
    /// The heart-rate zone widget's status message image (a heart once the pulse is read, a clock while it counts down)
    /// to its drawable.
    /// </summary>
    public class MessageImageToResourceIdConverter : MvxValueConverter<HRZoneUpdatingBaseViewModel.MessageImage, int>
    {
        protected override int Convert(HRZoneUpdatingBaseViewModel.MessageImage value, Type targetType, object parameter, CultureInfo culture)
        {
            switch (value)
            {
                case HRZoneUpdatingBaseViewModel.MessageImage.Heart: return Resource.Drawable.heart;
                case HRZoneUpdatingBaseViewModel.MessageImage.Clock: return Resource.Drawable.clock;
                default: return 0;
            }
        }
    }
}
