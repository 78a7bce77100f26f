/*
 * A spinner item for a theme, captioned with the display name that ThemeNameStringConverter gives
 * for that theme.
 */
using Wolf.Core.Converters.Settings;
using Wolf.Core.Services.Theming;

namespace Wolf.Core.ControlModels.SpinnerModels
{
    public class ThemeSpinnerModel : FenrevioSpinnerModel
    {
        public Theme Theme { get; }

        public ThemeSpinnerModel(int index, Theme theme) : base(index, "")
        {
            Theme = theme;
            Caption = ThemeNameStringConverter.GetNameForTheme(theme);
        }
    }
}
