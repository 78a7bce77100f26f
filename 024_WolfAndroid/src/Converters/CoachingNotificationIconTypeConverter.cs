using System;
using System.Globalization;
using MvvmCross.Platform.Converters;
using Shire.Core.Services.Howl;

namespace Wolf.Android.Converters
{
    /// <summary>
    /// A coaching notification's trigger to its header icon: the heart for active pulse, the notification icon for
    /// the others.
    /// </summary>
    public class CoachingNotificationIconTypeConverter : MvxValueConverter<HowlTriggerType, int>
    {
        protected override int Convert(HowlTriggerType value, Type targetType, object parameter, CultureInfo culture)
            => value == HowlTriggerType.ActivePulse ? Resource.Drawable.heart : Resource.Drawable.ic_notif;
    }
}
