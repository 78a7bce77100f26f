using System;
using System.Globalization;
using Android.App;
using MvvmCross.Platform.Converters;
using Wolf.Android.Services.Theme;
using Wolf.Core.Services.Theming;

namespace Wolf.Android.Views.Settings.Maintenance
{
    /// <summary>
    /// A maintenance row's status text colour (ARGB, as BaseSettingsItem binds it): the highlight colour while its
    /// action can run, grey (lighter on the dark theme) while it cannot.
    /// </summary>
    public class UpdateStatusToColorValueConverter : MvxValueConverter<bool, int>
    {
        protected readonly IAndroidThemeService themeService;

        public UpdateStatusToColorValueConverter(IAndroidThemeService themeService)
        {
            this.themeService = themeService;
        }

        protected bool IsDark => themeService?.CurrentTheme() == Theme.Dark;

        protected static int ColorOf(int colorResId) => Application.Context.Resources.GetColor(colorResId, null).ToArgb();

        protected override int Convert(bool value, Type targetType, object parameter, CultureInfo culture)
            => value ? ColorOf(Resource.Color.fenrevio_blue) : ColorOf(IsDark ? Resource.Color.lightest_gray : Resource.Color.grey_secondaryTextColor);
    }

    /// <summary>
    /// The "clear demo assets" row's title colour: the theme's text colour while there are assets to clear, grey
    /// while there are none.
    /// </summary>
    public class RdmAssetStatusToColorValueConverter : UpdateStatusToColorValueConverter
    {
        public RdmAssetStatusToColorValueConverter(IAndroidThemeService themeService) : base(themeService)
        {
        }

        protected override int Convert(bool value, Type targetType, object parameter, CultureInfo culture)
            => value ? ColorOf(IsDark ? Resource.Color.fenrevio_white : Resource.Color.fenrevio_black)
                     : ColorOf(IsDark ? Resource.Color.lightest_gray : Resource.Color.grey_secondaryTextColor);
    }
}
