using System;
using System.Globalization;
using MvvmCross.Platform.Converters;
using Wolf.Core.ViewModels.InWorkout.Pages;

namespace Wolf.Android.Converters.InWorkout
{
    /// <summary>
    /// The map page's current view (street view, map, satellite, cycle) to one view button's icon: its selected icon
    /// while it is the button's own view, its unselected one otherwise.
    /// </summary>
    public class MapViewButtonSelectionConverter : MvxValueConverter<MapViewOption, int>
    {
        private readonly int unselectedResource;
        private readonly int selectedResource;
        private readonly MapViewOption option;

        public MapViewButtonSelectionConverter(int unselectedResource, int selectedResource, MapViewOption option)
        {
            this.unselectedResource = unselectedResource;
            this.selectedResource = selectedResource;
            this.option = option;
        }

        protected override int Convert(MapViewOption value, Type targetType, object parameter, CultureInfo culture)
            => value == option ? selectedResource : unselectedResource;
    }
}
