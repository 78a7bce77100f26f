/*
 * Shows a view only while the bound list wrapper holds a value: a null wrapper or a null Value
 * both give Gone.
 */
using Android.Views;
using MvvmCross.FieldBinding;
using MvvmCross.Platform.Converters;
using System;
using System.Globalization;

namespace Wolf.Core.Converters
{
    public class INCListNullVisibilityGoneValueConverter<T> : MvxValueConverter<INCList<T>, ViewStates>
    {
        protected override ViewStates Convert(INCList<T> value, Type targetType, object parameter, CultureInfo culture)
        {
            // An empty but non-null Value still counts as present and gives Visible.
            if (value?.Value != null)
            {
                return ViewStates.Visible;
            }
            else
            {
                return ViewStates.Gone;
            }
        }
    }
}
