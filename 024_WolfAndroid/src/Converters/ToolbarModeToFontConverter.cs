using System;
using System.Globalization;
using MvvmCross.Platform.Converters;
using Android.Graphics;
using static Wolf.Core.ViewModels.MainToolbarViewModel;

namespace Wolf.Android.Converters
{
    /// <summary>
    /// The toolbar section's label font: the selected one while the toolbar is in its mode, else the unselected one.
    /// </summary>
    public class ToolbarModeToFontConverter : MvxValueConverter<ToolbarMode, Typeface>
    {
        private readonly ToolbarMode mode;
        private readonly Typeface selected;
        private readonly Typeface unselected;

        public ToolbarModeToFontConverter(ToolbarMode mode, Typeface selectedFont, Typeface unselectedFont)
        {
            this.mode = mode;
            this.selected = selectedFont;
            this.unselected = unselectedFont;
        }

        protected override Typeface Convert(ToolbarMode value, Type targetType, object parameter, CultureInfo culture)
            => value == mode ? selected : unselected;
    }
}
