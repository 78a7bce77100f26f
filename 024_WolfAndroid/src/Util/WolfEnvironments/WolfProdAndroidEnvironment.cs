/*
 * Configures the Android prod environment by passing two fixed string-fragment arrays, for the
 * client id and client secret, plus raygunInfo to WolfProdEnvironment.
 */
using Wolf.Core.Util.WolfEnvironments;

namespace Wolf.Android.Util.WolfEnvironments
{
    public class WolfProdAndroidEnvironment : WolfProdEnvironment
    {
        private static readonly string[] ClientIdObfuscatedStrings = { "85e714bb978bd", "7637:cf5:c154", "`3;:2eg`bbfaa", "3" };
        private static readonly string[] ClientSecretObfuscatedStrings = { "eb65b94`cb264", ":6c:adg6fcc;d", "2b70a165:51e:", "`" };

        /// <summary>
        /// Both arrays are static and shared by every instance.
        /// </summary>
        public WolfProdAndroidEnvironment(IRaygunInfo raygunInfo) : base(ClientIdObfuscatedStrings, ClientSecretObfuscatedStrings, raygunInfo) { }
    }
}
