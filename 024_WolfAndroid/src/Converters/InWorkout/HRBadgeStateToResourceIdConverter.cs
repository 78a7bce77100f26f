using System;
using System.Globalization;
using MvvmCross.Platform.Converters;
using Wolf.Core.ViewModels.InWorkout.Widgets;

namespace Wolf.Android.Converters.InWorkout
{
    /// <summary>
    /// The heart-rate badge's state to its icon: a heart while a monitor is read, the pulse icon while ActivePulse
    /// drives the workout, the disconnected heart otherwise; none gives no icon.
    /// </summary>
    public class HRBadgeStateToResourceIdConverter : MvxValueConverter<HRBadgeState, int>
    {
        protected override int Convert(HRBadgeState value, Type targetType, object parameter, CultureInfo culture)
        {
            switch (value)
            {
                case HRBadgeState.None: return 0;
                case HRBadgeState.Found: return Resource.Drawable.heart;
                case HRBadgeState.ActivePulseOn: return Resource.Drawable.icon_pace_heart_rate_icon;
                default: return Resource.Drawable.hr_badge_disconnected;
            }
        }
    }
}
