/*
 * Defines two bit-flag sets naming web view config values, one optional and one required, and a
 * service that returns base configs as a string dictionary. Each flag is its own power of two, so
 * flags combine with bitwise OR and are tested with AND. For example, AuthenticatedUserFlags is 1
 * | 2 | 4 = 7.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Wolf.Core.Services.WebView
{
    
    [Flags]
    public enum OptionalConfigs
    {
        UserId = 1 << 0,
        BearerToken = 1 << 1,
        MembershipType = 1 << 2,
        IsFirstRun = 1 << 3,
        FeatureFlags = 1 << 4,
        /// <summary>
        /// All is -1, which has every bit set in two's complement, so it contains each flag,
        /// including any added later.
        /// </summary>
        All = -1,
        None = 0,

        // Combinations
        AuthenticatedUserFlags = UserId | BearerToken | MembershipType
    }

    [Flags]
    public enum RequiredConfigs
    {
        AppVersion = 1 << 0,
        DeviceType = 1 << 1,
        SoftwareNumber = 1 << 2,
        Embedded = 1 << 3,
        ColorScheme = 1 << 4,
        VelleNiaUser = 1 << 5,
        Platform = 1 << 6,
        GatewayUrl = 1 << 7,
        UseMetricUnits = 1 << 8,
        DeviceOrientation = 1 << 9,
        IsClub = 1 << 10,
        EquipmentType = 1 << 11,
        IsStrengthMirror = 1 << 12,
        Language = 1 << 13,
        AvailableMemory = 1 << 14,
        TotalMemory = 1 << 15,
        LowMemoryThreshold = 1 << 16
    }

    /// <summary>
    /// The excludeConfigs mask defaults to 0, the value of None. Passing AuthenticatedUserFlags,
    /// which is 7, names the user id, bearer token and membership type flags together.
    /// </summary>
    public interface IWebViewConfigService
    {
        /// <summary>
        /// Includes the following configs:
        ///     AppVersion
        ///     DeviceType
        ///     SoftwareNumber
        ///     Embedded
        ///     IsClub
        ///     EquipmentType
        ///     VelleniaUser
        ///     UseMetricUnits
        ///     ColorScheme
        ///     Platform
        ///     GatewayUrl
        ///     (optional) userid
        ///     (optional) BearerToken
        ///     (optional) MembershipType
        ///     IsFirstRun
        /// </summary>
        Task<Dictionary<string, string>> GetBaseConfigsExcluding(OptionalConfigs excludeConfigs = 0);
    }
}
