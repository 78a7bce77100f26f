/*
 * Key names for web view parameters. Each constant's value, not its name, is the key text, and for
 * several the two differ, such as Embedded giving "isEmbedded" and GatewayUrl giving
 * "baseGatewayAPIUrl". As const fields, the values are copied into callers at compile time, so a
 * changed value takes effect only once those callers are rebuilt. The namespace is
 * Wolf.Core.Webview, which C# treats as distinct from Wolf.Core.WebView because names are
 * case-sensitive.
 */
namespace Wolf.Core.Webview {

    public static class WebviewParams {
        public const string AppVersion = "appVersion";
        public const string ColorScheme = "colorScheme";
        public const string DeviceOrientation = "deviceOrientation";
        public const string DeviceType = "deviceType";
        public const string Embedded = "isEmbedded";
        public const string EquipmentType = "equipmentType";
        public const string FeatureFlags = "featureFlags";
        public const string GatewayUrl = "baseGatewayAPIUrl";
        public const string MethodName = "methodName";
        public const string NewData = "newData";
        /// <summary>
        /// The key text differs from the constant name here, so search for the string when tracing
        /// it.
        /// </summary>
        public const string IsStrengthMirror = "isVault";
        public const string VelleNiaUser = "isVelleNiaUser";
        public const string Platform = "platform";
        public const string SoftwareNumber = "softwareNumber";
        public const string UseMetricUnits = "useMetricUnits";
        public const string UserId = "userId";
        /// <summary>
        /// Only the key name is stored here; the token and client secret values are supplied
        /// elsewhere.
        /// </summary>
        public const string Token = "token";
        public const string Verbose = "verbose";
        public const string IsClub = "isClub";
        public const string MembershipType = "membershipType";
        public const string IsFirstRun = "isFirstRun";
        public const string Language = "language";
        public const string AppName = "appName";
        public const string ClientId = "clientId";
        public const string ClientSecret = "clientSecret";
        public const string BaseUrl = "baseUrl";
        public const string MoesifAppId = "moesifAppId";
        public const string IsBuiltIn = "isBuiltIn";
        public const string IsFirstTime = "isFirstTime";
        public const string FacebookAppId = "facebookAppId";
        public const string MediaType = "mediaType";
        public const string UserType = "userType";
        public const string DeviceName = "deviceName";
        public const string AvailableMemory = "availableMemory";
        public const string TotalMemory = "totalMemory";
        public const string LowMemoryThreshold = "lowMemoryThreshold";
        public const string DeepLink = "deepLink";
    }
}
