/*
 * Tags for grouping log entries by area. As const fields, their values are copied into calling
 * assemblies at compile time, so a changed value needs those callers rebuilt.
 */
namespace Wolf.Core.Util.Logging {

    public static class WolfLogTags {
        public const string Branch = "Branch";
        public const string Dashboard = "Dashboard";
        public const string DemoMode = "DemoMode";
        public const string ModalityChangeService = "ModalityChangeService";
        public const string OneSignal = "OneSignal";
        public const string SecretSettings = "SecretSettings";
        public const string WebAuthenticator = "WebAuthenticator";
    }
}
