/*
 * Turns the zone widget's centre image enum into a drawable resource id with a switch. Each listed
 * value, including the trend arrows and the check, has its own drawable.
 */
using System;
using System.Globalization;
using MvvmCross.Platform.Converters;
using Wolf.Core.ViewModels.InWorkout.HRZones;

namespace Wolf.Android.Converters.InWorkout
{
    /// <summary>
    /// The heart-rate zone widget's centre image (where the pulse stands against the target zone) to its drawable;
    /// none gives no image.
    /// </summary>
    public class CenterImageToResourceIdConverter : MvxValueConverter<HRZoneUpdatingBaseViewModel.CenterImage, int>
    {
        protected override int Convert(HRZoneUpdatingBaseViewModel.CenterImage value, Type targetType, object parameter, CultureInfo culture)
        {
            switch (value)
            {
                case HRZoneUpdatingBaseViewModel.CenterImage.Up: return Resource.Drawable.ic_hr_zone_up;
                case HRZoneUpdatingBaseViewModel.CenterImage.TrendingUp: return Resource.Drawable.ic_hr_zone_trending_up;
                case HRZoneUpdatingBaseViewModel.CenterImage.Check: return Resource.Drawable.ic_hr_zone_check;
                case HRZoneUpdatingBaseViewModel.CenterImage.TrendingDown: return Resource.Drawable.ic_hr_zone_trending_down;
                case HRZoneUpdatingBaseViewModel.CenterImage.Down: return Resource.Drawable.ic_hr_zone_down;
                // Uses the same heart drawable as the badge, message and coaching notification
                // converters.
                case HRZoneUpdatingBaseViewModel.CenterImage.Heart: return Resource.Drawable.heart;
                // Any value not listed yields 0, which is never a valid resource id and here
                // stands for no image.
                default: return 0;
            }
        }
    }
}
