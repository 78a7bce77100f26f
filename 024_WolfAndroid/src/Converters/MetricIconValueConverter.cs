using System;
using System.Globalization;
using MvvmCross.Platform.Converters;
using Shire.Android.Util;
using Wolf.Core;
using Wolf.Core.Converters;

namespace Wolf.Android.Converters
{
    /// <summary>
    /// A metric's icon to its drawable resource id (the icon's name as the core names it, looked up in
    /// the app's drawables; 0 when there is none).
    /// </summary>
    public class MetricIconValueConverter : MvxValueConverter<IconType, int>
    {
        private readonly MetricIconNameValueConverter names = new MetricIconNameValueConverter();

        protected override int Convert(IconType value, Type targetType, object parameter, CultureInfo culture)
        {
            var name = names.Convert(value, typeof(string), parameter, culture) as string;
            if (string.IsNullOrEmpty(name))
                return 0;
            return ImageUtil.GetImageResourceFromName(global::Android.App.Application.Context, name);
        }
    }
}
