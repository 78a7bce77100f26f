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
    public class StringToDrawableConverter : MvxValueConverter<string, int>, IDisposable
    {
        Context context;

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

        /// <summary>Drops the context, as the cells that own a converter do when they are disposed.</summary>
        public void Dispose() => context = null;
    }
}
