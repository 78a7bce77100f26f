/*
 * Builds the flat string dictionary of device, app and user settings that is passed to a web view.
 * GetBaseConfigsExcluding awaits the required settings, then the optional ones filtered by an
 * OptionalConfigs flags value, and merges the two. Each value comes from a computed private
 * property that reads an injected service when the dictionary is built, so every call reflects the
 * current state. Wire key names come from two lookup tables indexed by enum member, and feature
 * flags travel as a single JSON string value.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using Acr;
using fenreVio.Analytics;
using fenreVio.Api;
using fenreVio.Extensions;
using ModernHttpClient;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Plugin.DeviceInfo;
using Shire.Core.ShireMvx;
using Wolf.Core.Webview;
using Shire.Core.Extensions;
using Shire.Core.Services;
using Shire.Core.Util.Hardware;
using UnitConversion;
using fenreVio.Logger;
using Pelrenia.Core;
using Wolf.Core.Services.Theming;
using Wolf.Core.Source.Services.Culture;
using Wolf.Core.Util;
using fenreVio.Api.DataObjects;

namespace Wolf.Core.Services.WebView
{
    public class WebViewConfigService : IWebViewConfigService
    {
        private readonly IAppVersionService appVersionService;
        private readonly IDeviceInformation deviceInformation;
        private readonly IHardwareInfo hardwareInfo;
        private readonly IFenrevioApiService fenrevioApiService;
        private readonly ISettingsRouter settingsRouter;
        private readonly IFeatureFlagManager featureFlagManager;
        private readonly IThemeService themeService;
        private readonly IModalityChangeService modalityChangeService;
        private readonly IChangeLanguageService changeLanguageService;
        private readonly ICurrentConsoleService currentConsoleService;
        private readonly IWolfTrackingService trackingService;

        /// <summary>
        /// Falls back to an empty string when the version service or its info is missing.
        /// </summary>
        private string appVersion => appVersionService?.MainAppVersionInfo?.AppVersion ?? string.Empty;
        /// <summary>
        /// Each read calls GetToken again and returns a new task; it yields a null task when
        /// fenrevioApiService is null.
        /// </summary>
        private Task<string> bearerToken => fenrevioApiService?.GetToken();
        /// <summary>
        /// Only an explicit IsTablet of false gives Phone; a null deviceInformation makes the
        /// comparison false, so the result is Tablet.
        /// </summary>
        private string deviceType => deviceInformation?.IsTablet == false
                                     ? WebviewParamValues.Phone
                                     : WebviewParamValues.Tablet;
        /// <summary>
        /// A non-blank override wins; otherwise the current console type is requested with
        /// ConsoleType.HybridBike passed in. modalityChangeService is read without a null guard, so
        /// it must be supplied.
        /// </summary>
        private string equipmentType => modalityChangeService.HybridConsoleTypeOverride.IsNullOrWhitespace()
            ? currentConsoleService?.GetCurrentConsoleType(ConsoleType.HybridBike).ToString()
            : modalityChangeService.HybridConsoleTypeOverride;
        /// <summary>
        /// TrimEnd removes every trailing slash, so "api//" becomes "api"; only the service itself
        /// is null-guarded, so Environment must be set.
        /// </summary>
        private string gatewayUrl => fenrevioApiService?.Environment.BaseGatewayAPIUrl.TrimEnd('/');
        /// <summary>
        /// Comparing with true turns a missing service or user into false before formatting, so
        /// this never passes null to WebviewParamValue.
        /// </summary>
        private string isVelleNiaUser => WebviewParamValues.WebviewParamValue(fenrevioApiService?.CurrentlyAuthenticatedUser?.IsVelleNiaUser == true);
        /// <summary>
        /// Same override rule as equipmentType: a non-blank HybridSoftwareNumberOverride replaces
        /// the device's own software number.
        /// </summary>
        private string softwareNumber => modalityChangeService.HybridSoftwareNumberOverride.IsNullOrWhitespace()
            ? deviceInformation?.SoftwareNumber.ToString()
            : modalityChangeService.HybridSoftwareNumberOverride;
        /// <summary>
        /// A missing deviceInformation or IsBuiltIn counts as false.
        /// </summary>
        private string isEmbedded => WebviewParamValues.WebviewParamValue(deviceInformation?.IsBuiltIn == true);
        private string isClub => WebviewParamValues.WebviewParamValue(currentConsoleService?.IsBuiltinClub == true);
        /// <summary>
        /// hardwareInfo is dereferenced directly, and the OS name is lowercased with invariant
        /// culture so the value does not depend on the device locale.
        /// </summary>
        private string platform => hardwareInfo.OperatingSystem.ToLowerInvariant();
        /// <summary>
        /// The value sent is the EnumMember text of the subscription type; anything other than
        /// Premium being true, including no signed-in user, gives the Free value.
        /// </summary>
        private string membershipType => fenrevioApiService?.CurrentlyAuthenticatedUser?.Premium == true
            ? User.SubscriptionTypes.Premium.GetAttribute<EnumMemberAttribute>().Value
            : User.SubscriptionTypes.Free.GetAttribute<EnumMemberAttribute>().Value;
        /// <summary>
        /// The headless bike theme forces StrengthMirror regardless of the chosen theme; otherwise
        /// a null themeService falls back to AppDefault.
        /// </summary>
        private string colorScheme => deviceInformation?.UseHeadlessBikeTheme == true
                                      ? Theme.StrengthMirror.GetEnumMemberAttributeValue()
                                      : (themeService?.CurrentTheme() ?? Theme.AppDefault).GetEnumMemberAttributeValue();
        private string isStrengthMirror => WebviewParamValues.WebviewParamValue(deviceInformation?.IsStrengthMirror == true);
        private string languageCode => changeLanguageService.WebviewLanguageCode;
        /// <summary>
        /// Each read starts GetIsMetric on the thread pool; settingsRouter is not null-guarded, so
        /// a missing router faults the task and the error surfaces where it is awaited.
        /// </summary>
        private Task<string> useMetricUnits => Task.Run(async () => WebviewParamValues.WebviewParamValue(await settingsRouter.GetIsMetric()));
        private string userId => fenrevioApiService?.CurrentlyAuthenticatedUserId;

        const string OrientationLandscape = "landscape";
        const string OrientationPortrait = "portrait";
        /// <summary>
        /// A strength mirror always reports portrait; other devices pass their own orientation,
        /// which is null when deviceInformation is missing.
        /// </summary>
        private string deviceOrientation => deviceInformation?.IsStrengthMirror == true ? OrientationPortrait : deviceInformation?.DeviceOrientation;

        /// <summary>
        /// Maps each required setting to its wire key; note that IsStrengthMirror goes out as
        /// "isVault". GetRequiredConfigs indexes every member, so removing an entry here raises
        /// KeyNotFoundException.
        /// </summary>
        private readonly IReadOnlyDictionary<RequiredConfigs, string> requiredConfigKeys = new Dictionary<RequiredConfigs, string>
        {
            [RequiredConfigs.AppVersion] = "appVersion",
            [RequiredConfigs.DeviceType] = "deviceType",
            [RequiredConfigs.SoftwareNumber] = "softwareNumber",
            [RequiredConfigs.Embedded] = "isEmbedded",
            [RequiredConfigs.ColorScheme] = "colorScheme",
            [RequiredConfigs.VelleNiaUser] = "isVelleNiaUser",
            [RequiredConfigs.Platform] = "platform",
            [RequiredConfigs.GatewayUrl] = "baseGatewayAPIUrl",
            [RequiredConfigs.UseMetricUnits] = "useMetricUnits",
            [RequiredConfigs.DeviceOrientation] = "deviceOrientation",
            [RequiredConfigs.IsClub] = "isClub",
            [RequiredConfigs.EquipmentType] = "equipmentType",
            [RequiredConfigs.IsStrengthMirror] = "isVault",
            [RequiredConfigs.Language] = "language",
            [RequiredConfigs.AvailableMemory] = "availableMemory",
            [RequiredConfigs.TotalMemory] = "totalMemory",
            [RequiredConfigs.LowMemoryThreshold] = "lowMemoryThreshold",
        };

        /// <summary>
        /// Wire keys for the settings a caller may exclude; its Count presizes the optional
        /// dictionary.
        /// </summary>
        private readonly IReadOnlyDictionary<OptionalConfigs, string> optionalConfigKeys = new Dictionary<OptionalConfigs, string>
        {
            [OptionalConfigs.UserId] = "userId",
            [OptionalConfigs.BearerToken] = "token",
            [OptionalConfigs.MembershipType] = "membershipType",
            [OptionalConfigs.IsFirstRun] = "isFirstRun",
            [OptionalConfigs.FeatureFlags] = "featureFlags",
        };

        /// <summary>
        /// Only stores the services; nothing is read until a config is built, so services can
        /// change state between construction and use.
        /// </summary>
        public WebViewConfigService(
            IAppVersionService appVersionService,
            IDeviceInformation deviceInformation,
            IHardwareInfo hardwareInfo,
            IFenrevioApiService fenrevioApiService,
            ISettingsRouter settingsRouter,
            IFeatureFlagManager featureFlagManager,
            IThemeService themeService,
            IModalityChangeService modalityChangeService,
            IChangeLanguageService changeLanguageService,
            IWolfTrackingService trackingService,
            ICurrentConsoleService currentConsoleService)
        {
            this.appVersionService = appVersionService;
            this.deviceInformation = deviceInformation;
            this.hardwareInfo = hardwareInfo;
            this.fenrevioApiService = fenrevioApiService;
            this.settingsRouter = settingsRouter;
            this.featureFlagManager = featureFlagManager;
            this.themeService = themeService;
            this.modalityChangeService = modalityChangeService;
            this.changeLanguageService = changeLanguageService;
            this.currentConsoleService = currentConsoleService;
            this.trackingService = trackingService;
        }

        /// <summary>
        /// Generates a set of base configs for webview
        /// </summary>
        /// <returns>A dictionary of configs</returns>
        public async Task<Dictionary<string, string>> GetBaseConfigsExcluding(OptionalConfigs excludeConfigs = OptionalConfigs.None)
        {
            // Required settings are gathered first and optional ones second, one after the other,
            // not in parallel.
            var requiredConfigs = await GetRequiredConfigs();
            var optionalConfigs = await GetOptionalConfigs(excludeConfigs);

            // The two key tables share no names, so ToDictionary meets no duplicate key; Union
            // removes only pairs identical in both key and value.
            var baseConfigs = requiredConfigs
                .Union(optionalConfigs)
                .ToDictionary(k => k.Key, v => v.Value);

            return baseConfigs;
        }

        private async Task<Dictionary<string, string>> GetRequiredConfigs()
        {
            // The initializer runs in order, awaiting the software number and unit setting inline.
            // GetOverrideSoftwareNumber receives softwareNumber after its own override check. The
            // three memory values read deviceInformation without a null guard.
            var baseConfigs = new Dictionary<string, string>
            {
                { requiredConfigKeys[RequiredConfigs.AppVersion], appVersion },
                { requiredConfigKeys[RequiredConfigs.DeviceType], deviceType },
                { requiredConfigKeys[RequiredConfigs.SoftwareNumber], await modalityChangeService.GetOverrideSoftwareNumber(softwareNumber) },
                { requiredConfigKeys[RequiredConfigs.Embedded], isEmbedded },
                { requiredConfigKeys[RequiredConfigs.ColorScheme], colorScheme },
                { requiredConfigKeys[RequiredConfigs.VelleNiaUser], isVelleNiaUser },
                { requiredConfigKeys[RequiredConfigs.Platform], platform },
                { requiredConfigKeys[RequiredConfigs.GatewayUrl], gatewayUrl },
                { requiredConfigKeys[RequiredConfigs.UseMetricUnits], await useMetricUnits },
                { requiredConfigKeys[RequiredConfigs.DeviceOrientation], deviceOrientation },
                { requiredConfigKeys[RequiredConfigs.IsClub], isClub },
                { requiredConfigKeys[RequiredConfigs.EquipmentType], modalityChangeService.GetOverrideConsoleType(equipmentType) },
                { requiredConfigKeys[RequiredConfigs.IsStrengthMirror], isStrengthMirror },
                { requiredConfigKeys[RequiredConfigs.Language], languageCode },
                { requiredConfigKeys[RequiredConfigs.AvailableMemory], deviceInformation.AvailableMemory.ToString() },
                { requiredConfigKeys[RequiredConfigs.TotalMemory], deviceInformation.TotalMemory.ToString() },
                { requiredConfigKeys[RequiredConfigs.LowMemoryThreshold], deviceInformation.LowMemoryThreshold.ToString() },
            };

            return baseConfigs;
        }

        private async Task<Dictionary<string, string>> GetOptionalConfigs(OptionalConfigs excludeConfigs)
        {
            // Only the exact All value takes this path, which returns before any property is read,
            // so no token is fetched.
            if (excludeConfigs == OptionalConfigs.All)
            {
                return new Dictionary<string, string>();
            }

            var optionalConfigs = new Dictionary<string, string>(optionalConfigKeys.Count);

            // Each member is tested with HasFlag, so None keeps everything; for example,
            // BearerToken | FeatureFlags leaves userId, membershipType and isFirstRun.
            if (!excludeConfigs.HasFlag(OptionalConfigs.UserId))
            {
                optionalConfigs.Add(optionalConfigKeys[OptionalConfigs.UserId], userId);
            }

            if (!excludeConfigs.HasFlag(OptionalConfigs.BearerToken))
            {
                // The token is awaited only when it is included, so excluding it avoids the token
                // fetch. A null fenrevioApiService gives a null task here, and awaiting it throws.
                optionalConfigs.Add(optionalConfigKeys[OptionalConfigs.BearerToken], await bearerToken);
            }

            if (!excludeConfigs.HasFlag(OptionalConfigs.MembershipType))
            {
                optionalConfigs.Add(optionalConfigKeys[OptionalConfigs.MembershipType], membershipType);
            }

            if (!excludeConfigs.HasFlag(OptionalConfigs.IsFirstRun))
            {
                // A missing tracking service or FirstRun value is reported as a first run.
                optionalConfigs.Add(optionalConfigKeys[OptionalConfigs.IsFirstRun], WebviewParamValues.WebviewParamValue(trackingService?.FirstRun ?? true));
            }

            if (!excludeConfigs.HasFlag(OptionalConfigs.FeatureFlags))
            {
                // The value is null when featureFlagManager is missing; the dictionary accepts
                // null values.
                optionalConfigs.Add(optionalConfigKeys[OptionalConfigs.FeatureFlags], GetFeatureFlagConfigs());
            }

            return optionalConfigs;
        }

        /// <summary>
        /// The flags the flag service knows by key (toggles, or values when not a toggle).
        /// </summary>
        static IEnumerable<FeatureFlags> AllFlags =>
            System.Enum.GetValues(typeof(FeatureFlags)).Cast<FeatureFlags>().Where(f => f.GetLaunchDarklyKey() != null).Distinct();

        /// <summary>
        /// Produces one JSON object keyed by each flag's GetLaunchDarklyKey value; toggles map to
        /// booleans, and other flags map to a parsed JSON object or their raw string.
        /// </summary>
        private string GetFeatureFlagConfigs()
        {
            if (featureFlagManager == null)
            {
                return null;
            }

            // Distinct works on enum values, not keys, so two flags sharing a key would make
            // ToDictionary throw ArgumentException.
            var featureFlags = AllFlags.ToDictionary(x => x.GetLaunchDarklyKey(), featureFlag =>
            {
                // The selector yields only two cases: toggles take the boolean path, and every
                // other flag takes the string path.
                switch (featureFlag.IsToggle() ? FeatureFlagType.BooleanDefaultFalse : FeatureFlagType.StringDefaultEmpty)
                {
                    case FeatureFlagType.BooleanDefaultFalse:
                        return featureFlagManager.IsFeatureEnabled(featureFlag, false) as object;
                    case FeatureFlagType.StringDefaultEmpty:
                    case FeatureFlagType.JsonDefinedReturnJsonObject:
                        // A missing string becomes empty before parsing is tried.
                        var featureFlagString = featureFlagManager.GetString(featureFlag) ?? string.Empty;
                        try
                        {
                            // Only a JSON object survives the cast: "{\"a\":1}" is embedded as a
                            // nested object, while "42" parses to a number and fails the cast, and
                            // "blue" fails to parse.
                            return (JObject)JsonConvert.DeserializeObject(featureFlagString) as object;
                        }
                        catch
                        {
                            // ignored
                        }

                        // The catch above lands here, so values like "42" or "blue" are sent as
                        // plain strings.
                        return featureFlagString;
                    case FeatureFlagType.IntDefaultZero:
                        return featureFlagManager.GetInt(featureFlag) as object;
                    default:
                        return string.Empty;
                }
            });

            // The whole map becomes one JSON string, for example {"flag-a":true,"flag-b":{"x":1}},
            // stored as the featureFlags value inside the string-only config dictionary.
            return JsonConvert.SerializeObject(featureFlags);
        }
    }
}
