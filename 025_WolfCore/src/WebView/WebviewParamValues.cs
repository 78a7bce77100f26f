namespace Wolf.Core.Webview {

    /// <summary>
    /// Values passed to the embedded web pages under the keys of <see cref="WebviewParams"/>: the device's
    /// type and orientation, and flags as the lower-case text the pages read.
    /// </summary>
    public static class WebviewParamValues {
        public const string Phone = "phone";
        public const string Tablet = "tablet";
        public const string Landscape = "landscape";
        public const string Portrait = "portrait";

        public static string WebviewParamValue(bool value) {
            return value ? "true" : "false";
        }

        public static string WebviewParamValue(bool? value) {
            return WebviewParamValue(value == true);
        }
    }

    public static class WebviewParamValueExtensions {
        public static string WebviewParamValue(this bool value) {
            return WebviewParamValues.WebviewParamValue(value);
        }

        /// <summary>
        /// The page's flag under the key is "false".
        /// </summary>
        public static bool IsValueFalse(this System.Collections.Generic.IDictionary<string, string> parameters, string key) {
            return parameters != null && parameters.TryGetValue(key, out var value)
                && string.Equals(value, WebviewParamValues.WebviewParamValue(false), System.StringComparison.OrdinalIgnoreCase);
        }
    }
}
