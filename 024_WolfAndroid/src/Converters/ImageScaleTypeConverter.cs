/*
 * Maps the core's image scale enum one-to-one onto Android's ImageView.ScaleType, so a binding can
 * drive an image's scaling.
 */
using System;
using System.Globalization;
using Android.Widget;
using MvvmCross.Platform.Converters;
using Wolf.Core.Util;

namespace Wolf.Android.Converters
{
    /// <summary>The core's image scale type to Android's.</summary>
    public class ImageScaleTypeConverter : MvxValueConverter<ImageScaleType, ImageView.ScaleType>
    {
        protected override ImageView.ScaleType Convert(ImageScaleType value, Type targetType, object parameter, CultureInfo culture)
        {
            switch (value)
            {
                case ImageScaleType.Center: return ImageView.ScaleType.Center;
                case ImageScaleType.CenterCrop: return ImageView.ScaleType.CenterCrop;
                case ImageScaleType.CenterInside: return ImageView.ScaleType.CenterInside;
                case ImageScaleType.FitEnd: return ImageView.ScaleType.FitEnd;
                case ImageScaleType.FitStart: return ImageView.ScaleType.FitStart;
                // This is the same mode; only the capitalisation of the Android name differs.
                case ImageScaleType.FitXY: return ImageView.ScaleType.FitXy;
                case ImageScaleType.Matrix: return ImageView.ScaleType.Matrix;
                // Any value not listed above falls back to FitCenter instead of throwing.
                default: return ImageView.ScaleType.FitCenter;
            }
        }
    }
}
