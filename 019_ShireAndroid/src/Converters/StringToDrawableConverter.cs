using System;
using System.Globalization;
using Android.Content;
using MvvmCross.Platform.Converters;

namespace Shire.Android.Converters
{
    /// <summary>
    /// A drawable's name (as the view model gives it) to its resource id in the app's package; 0 when there is no
    /// drawable of that name.
    /// </summary>
    public class StringToDrawableConverter : MvxValueConverter<string, int>
    {
        readonly Context context;

        public StringToDrawableConverter(Context context)
        {
            this.context = context;
        }

        protected override int Convert(string value, Type targetType, object parameter, CultureInfo culture)
        {
            if (string.IsNullOrEmpty(value) || context?.Resources == null)
                return 0;
            return context.Resources.GetIdentifier(value, "drawable", context.PackageName);
        }
    }
}
