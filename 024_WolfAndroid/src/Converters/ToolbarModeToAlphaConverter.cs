using System;
using System.Globalization;
using MvvmCross.Platform.Converters;
using static Wolf.Core.ViewModels.MainToolbarViewModel;

namespace Wolf.Android.Converters
{
    /// <summary>
    /// The toolbar section's alpha: the selected one while the toolbar is in its mode, else the unselected one.
    /// </summary>
    public class ToolbarModeToAlphaConverter : MvxValueConverter<ToolbarMode, float>
    {
        private readonly ToolbarMode mode;
        private readonly float selected;
        private readonly float unselected;

        public ToolbarModeToAlphaConverter(ToolbarMode mode, float selectedIcon, float unselectedIcon)
        {
            this.mode = mode;
            this.selected = selectedIcon;
            this.unselected = unselectedIcon;
        }

        protected override float Convert(ToolbarMode value, Type targetType, object parameter, CultureInfo culture)
            => value == mode ? selected : unselected;
    }
}
