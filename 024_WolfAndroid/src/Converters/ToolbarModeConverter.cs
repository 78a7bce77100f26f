using System;
using System.Globalization;
using MvvmCross.Platform.Converters;
using static Wolf.Core.ViewModels.MainToolbarViewModel;

namespace Wolf.Android.Converters
{
    /// <summary>
    /// The toolbar section's icon (a drawable resource id); the section's colour and alpha show whether it is selected.
    /// </summary>
    public class ToolbarModeConverter : MvxValueConverter<ToolbarMode, int>
    {
        private readonly ToolbarMode mode;
        private readonly int iconResource;

        public ToolbarModeConverter(ToolbarMode mode, int iconResource)
        {
            this.mode = mode;
            this.iconResource = iconResource;
        }

        protected override int Convert(ToolbarMode value, Type targetType, object parameter, CultureInfo culture) => iconResource;
    }
}
