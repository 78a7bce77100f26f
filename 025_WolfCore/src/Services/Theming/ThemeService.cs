/*
 * Chooses the app's visual theme from device traits, a feature flag and a persisted in-workout
 * theme choice, and relays theme changes to subscribers. The constructor loads two persisted
 * values from the blob cache synchronously. Their setters write them back through Flush.
 * CurrentTheme applies a fixed priority and uses AppTheme only as the last fallback. Setters never
 * raise WhenAppThemeChanged, so callers must call NotifyAppThemeChanged themselves.
 */
using System;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using fenreVio.Logger;
using Shire.Core.Services;
using Shire.Core.ShireMvx;
using fenreVio.Api.Util;

namespace Wolf.Core.Services.Theming
{
    public class ThemeService : IThemeService, IDisposable
    {
        private readonly IDeviceInformation deviceInfo;
        private readonly IFeatureFlagManager featureFlagManager;
        private readonly IBlobCacheService cacheService;
        /// <summary>
        /// Theme.Default means no choice is stored, and AppTheme then derives a theme from the
        /// device.
        /// </summary>
        private Theme _inWorkoutTheme;
        private bool _enableStrengthMirrorColorSchemeSwitching;

        public IObservable<Theme> WhenAppThemeChanged => _whenAppThemeChanged?.AsObservable();

        private Subject<Theme> _whenAppThemeChanged = new Subject<Theme>();

        public Theme AppTheme
        {
            get
            {
                // With no stored choice, headless bike wins over mirror, and anything else is
                // Light.
                if (_inWorkoutTheme == Theme.Default)
                {
                    if (deviceInfo.UseHeadlessBikeTheme)
                    {
                        return Theme.StrengthHeadlessBike;
                    }

                    if (deviceInfo.IsStrengthMirror)
                    {
                        return Theme.StrengthMirror;
                    }

                    return Theme.Light;
                }

                return _inWorkoutTheme;
            }
            set
            {
                _inWorkoutTheme = value;
                // Stores and flushes on every set, even when the value is unchanged.
                cacheService.Flush(_inWorkoutTheme, nameof(_inWorkoutTheme), nameof(ThemeService));
            }
        }

        public bool EnableStrengthMirrorColorSchemeSwitching
        {
            get => _enableStrengthMirrorColorSchemeSwitching;
            set
            {
                // Flushes only on an actual change.
                if (value != _enableStrengthMirrorColorSchemeSwitching)
                {
                    _enableStrengthMirrorColorSchemeSwitching = value;
                    cacheService.Flush(_enableStrengthMirrorColorSchemeSwitching, nameof(_enableStrengthMirrorColorSchemeSwitching), nameof(ThemeService));
                }
            }
        }

        public ThemeService(IDeviceInformation deviceInfo, IFeatureFlagManager featureFlagManager, IBlobCacheService cacheService)
        {
            this.deviceInfo = deviceInfo;
            this.featureFlagManager = featureFlagManager;
            this.cacheService = cacheService;

            // Blocks on .Result, so construction waits for both cache reads to finish.
            _inWorkoutTheme = cacheService.GetFromCache<Theme>(nameof(_inWorkoutTheme), nameof(ThemeService), "", false, Theme.Default).Result;
            _enableStrengthMirrorColorSchemeSwitching = cacheService.GetFromCache<bool>(nameof(_enableStrengthMirrorColorSchemeSwitching), nameof(ThemeService), "", false, false).Result;
        }

        /// <summary>
        /// Priority example: a mirror device with switching on, the flag on, and a tablet reaches
        /// AppTheme. A stored Dark theme returns Dark; a stored Default returns StrengthMirror.
        /// </summary>
        public Theme CurrentTheme()
        {
            if(deviceInfo.UseHeadlessBikeTheme)
                return Theme.StrengthHeadlessBike;

            if (deviceInfo.IsStrengthMirror && !EnableStrengthMirrorColorSchemeSwitching)
                return Theme.StrengthMirror;

            if (featureFlagManager?.IsFeatureEnabled(FeatureFlags.WolfColorSchemeFeature) != true)
                return Theme.Light;

            if (!deviceInfo.IsTablet)
            {
                return Theme.Light;
            }

            return AppTheme;
        }

        public string CurrentWebViewUrl { get; set; }

        public void NotifyAppThemeChanged(Theme newTheme)
        {
            _whenAppThemeChanged?.OnNext(newTheme);
        }

        public bool IsCurrentThemeDarkVariant()
        {
            var currentTheme = CurrentTheme();
            // StrengthMirror counts as a dark variant alongside Dark.
            return currentTheme == Theme.Dark || currentTheme == Theme.StrengthMirror;
        }

        public void Dispose()
        {
            _whenAppThemeChanged?.Dispose();
            // After this, WhenAppThemeChanged returns null and NotifyAppThemeChanged does nothing.
            _whenAppThemeChanged = null;
        }
    }
}
