using System.Text.RegularExpressions;

namespace Wolf.Core.WebView
{
    /// <summary>
    /// Turns a serialized list of key/value pairs ([{"Key":"k","Value":"v"}, ...]) into the
    /// "k":"v" form, so that a caller can mask the values of sensitive keys before logging it.
    /// </summary>
    public static class JsonObfuscator
    {
        public static string PrepareJsonForLogging(string json, string keyPrefix, string keyValueSeparator, string valuePattern, string valueSuffix)
        {
            if (string.IsNullOrEmpty(json))
                return json;
            var pair = new Regex("\\{\"Key\":\"(?<key>" + valuePattern + ")\",\"Value\":(?:\"(?<value>" + valuePattern + ")\"|null)\\}");
            return pair.Replace(json, m => keyPrefix + m.Groups["key"].Value + keyValueSeparator + m.Groups["value"].Value + valueSuffix);
        }
    }
}
