/*
 * Shows a view only for the MapView flags given when the converter is built.
 */
using Android.Views;
using MvvmCross.Platform.Converters;
using Mvx = MvvmCross.Platform.Mvx;
using System;
using System.Globalization;
using Wolf.Core.ViewModels.InWorkout.Pages;

namespace Wolf.Android
{
	public class MapViewVisibilityConverter : MvxValueConverter<MapView, ViewStates>
    {
        MapView _displayMapViews;

        public MapViewVisibilityConverter(MapView displayMapViews)
        {
            // The argument is ORed onto the field's default value, so the field ends up holding
            // exactly the flags that were passed in.
            _displayMapViews |= displayMapViews;
        }

        /// <summary>
        /// Visible when the bound value shares any flag with the configured set. For example,
        /// configured A|B with value B gives Visible, and value C gives Gone.
        /// </summary>
        protected override ViewStates Convert(MapView value, Type targetType, object parameter, CultureInfo culture) =>
			(_displayMapViews & value) != MapView.None ? ViewStates.Visible : ViewStates.Gone;
	}
}
