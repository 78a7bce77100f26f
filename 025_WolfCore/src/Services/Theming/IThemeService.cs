using System;
using System.Runtime.Serialization;

namespace Wolf.Core.Services.Theming
{
    /// <summary>
    /// The EnumMember strings are the serialized values, so changing one breaks stored or sent
    /// themes.
    /// </summary>
    public enum Theme
    {
        [EnumMember(Value = "default")]
        Default,
        [EnumMember(Value = "light")]
        Light,
        [EnumMember(Value = "dark")]
        Dark,
        /// <summary>
        /// Serialized as "vault" even though the member is named StrengthMirror.
        /// </summary>
        [EnumMember(Value = "vault")]
        StrengthMirror,
        [EnumMember(Value = "rainbow")]
        Rainbow,
        [EnumMember(Value = "headlessBike")]
        StrengthHeadlessBike,
        AppDefault,
        DarkPower,
        [EnumMember(Value = "headlessBike")]
        HeadlessBike = StrengthHeadlessBike
    }

    public interface IThemeService : IDisposable
    {
        /// <summary>
        /// Gets an observable which disposes and recreates itself on the Application theme value changing.
        /// </summary>
        /// <remarks>This disposal mechanism is due to how Splat's AppTheme property functions, where the subscription
        /// dies throughout the lifecycle of the app when a new value is happens.</remarks>
        IObservable<Theme> WhenAppThemeChanged { get; }

        /// <summary>
        /// Setting this likely goes with NotifyAppThemeChanged so subscribers are told.
        /// </summary>
        Theme AppTheme { get; set; }

        /// <summary>
        /// Controls theme switching only for the StrengthMirror colour scheme.
        /// </summary>
        bool EnableStrengthMirrorColorSchemeSwitching { get; set; }

        /// <summary>
        /// Gets the current theme.
        /// </summary>
        Theme CurrentTheme();

        /// <summary>
        /// Notifies interested parties that the app theme setting has changed.
        /// </summary>
        void NotifyAppThemeChanged(Theme newTheme);

        /// <summary>
        /// Dark variants can include more than Dark alone.
        /// </summary>
        bool IsCurrentThemeDarkVariant();

        /// <summary>
        /// Gets or sets CurrentWebViewUrl.
        /// Can used when you need to update theme colour.
        /// </summary>
        /// <value>The current web view URL.</value>
        string CurrentWebViewUrl { get; set; }
    }
}
