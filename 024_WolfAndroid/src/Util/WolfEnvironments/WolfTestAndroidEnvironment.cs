/*
 * Configures the Android test environment by passing two fixed string-fragment arrays, for the
 * client id and client secret, plus raygunInfo to WolfTestEnvironment.
 */
using Wolf.Core.Util.WolfEnvironments;

namespace Wolf.Android.Util.WolfEnvironments
{
    public class WolfTestAndroidEnvironment : WolfTestEnvironment
    {
        private static readonly string[] ClientIdObfuscatedStrings = { "4cc88egge``9`", ":c01;`5;d2`;1", "ga4634072137b", "7" };
        private static readonly string[] ClientSecretObfuscatedStrings = { "b39644g8bb40b", "23g;;a00d21g1", "15a35006:3543", "6" };

        /// <summary>
        /// Both arrays are static and shared by every instance.
        /// </summary>
        public WolfTestAndroidEnvironment(IRaygunInfo raygunInfo) : base(ClientIdObfuscatedStrings, ClientSecretObfuscatedStrings, raygunInfo) { }
    }
}
