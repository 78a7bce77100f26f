using System;
using System.Globalization;
using MvvmCross.Platform.Converters;
using static Wolf.Core.ViewModels.MainToolbarViewModel;

namespace Wolf.Android.Converters
{
    /// <summary>
    /// The toolbar section's icon and label colour: the selected one while the toolbar is in its mode, else the unselected one.
    /// </summary>
    public class ToolbarModeToColorConverter : MvxValueConverter<ToolbarMode, global::Android.Graphics.Color>
    {
        private readonly ToolbarMode mode;
        private readonly global::Android.Graphics.Color selected;
        private readonly global::Android.Graphics.Color unselected;

        public ToolbarModeToColorConverter(ToolbarMode mode, global::Android.Graphics.Color selectedColor, global::Android.Graphics.Color unselectedColor)
        {
            this.mode = mode;
            this.selected = selectedColor;
            this.unselected = unselectedColor;
        }

        protected override global::Android.Graphics.Color Convert(ToolbarMode value, Type targetType, object parameter, CultureInfo culture)
            => value == mode ? selected : unselected;
    }
}
