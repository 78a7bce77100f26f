/*
 * Configures the Android dev environment by passing two fixed string-fragment arrays, one for the
 * client id and one for the client secret, plus raygunInfo to WolfDevEnvironment.
 */
using Wolf.Core.Util.WolfEnvironments;

namespace Wolf.Android.Util.WolfEnvironments
{
    public class WolfDevAndroidEnvironment : WolfDevEnvironment
    {
        private static readonly string[] ClientIdObfuscatedStrings = { "d254cgg4d9c4e", "6d2731165d62;", "6bae6;:`5`57`", "=" };
        private static readonly string[] ClientSecretObfuscatedStrings = { "7gc846g92g78e", "06aa7:305g76c", "720665:6:ab:2", "1" };

        /// <summary>
        /// Both arrays are static and shared by every instance.
        /// </summary>
        public WolfDevAndroidEnvironment(IRaygunInfo raygunInfo) : base(ClientIdObfuscatedStrings, ClientSecretObfuscatedStrings, raygunInfo) { }
    }
}
