/*
 * Decides, frame by frame, whether a toolbox frame shows for the current toolbox mode. The binding
 * passes the frame itself as the converter parameter, and each mode matches exactly one frame
 * type.
 */
using Android.Views;
using MvvmCross.Platform.Converters;
using Wolf.Android.Controls;
using System;
using System.Globalization;
using Wolf.Core.ViewModels.DrawMap;

namespace Wolf.Android
{
    /// <summary>
    /// Determines the visibility of the toolbox frames based on the mode of the Toolbox.
    /// </summary>
    class ToolBoxModeDisplayConverter : MvxValueConverter<DrawMapViewModel.ToolBoxMode, ViewStates>
    {
        protected override ViewStates Convert(DrawMapViewModel.ToolBoxMode value, Type targetType, object parameter, CultureInfo culture)
        {
            switch (value)
            {
                // SearchBar shows only a DrawMapSearchBar, SectionDraw only a DrawMapToolBox and
                // TrackEdit only a DrawMapLeftMenu.
                case DrawMapViewModel.ToolBoxMode.SearchBar: return (parameter is DrawMapSearchBar) ? ViewStates.Visible : ViewStates.Gone;
                case DrawMapViewModel.ToolBoxMode.SectionDraw: return (parameter is DrawMapToolBox) ? ViewStates.Visible : ViewStates.Gone;
                case DrawMapViewModel.ToolBoxMode.TrackEdit: return (parameter is DrawMapLeftMenu) ? ViewStates.Visible : ViewStates.Gone;
            }
            // Any other mode hides every frame, and so does a null parameter or one of a different
            // type.
            return ViewStates.Gone;
        }
    }
}
