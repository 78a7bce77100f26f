using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using fenreVio.Logger;

namespace Shire.Core.Analytics
{
    /// <summary>
    /// Google analytics' naming rules: a name starts with a letter and holds only letters, digits and
    /// underscores (user property names at most 24 characters, parameter names at most 40); the prefixes
    /// "firebase_", "google_" and "ga_" are reserved. Text values are cut to 36 characters (user properties)
    /// and 100 (parameters).
    /// </summary>
    public static class GoogleAnalyticsUtils
    {
        public const int MaxUserPropertyNameLength = 24;
        public const int MaxUserPropertyValueLength = 36;
        public const int MaxParameterNameLength = 40;
        public const int MaxParameterValueLength = 100;

        static readonly Regex NamePattern = new Regex("^[A-Za-z][A-Za-z0-9_]*$");
        static readonly string[] ReservedPrefixes = { "firebase_", "google_", "ga_" };

        public static bool IsValidName(string name, int maxLength)
        {
            if (string.IsNullOrEmpty(name) || name.Length > maxLength || !NamePattern.IsMatch(name))
            {
                return false;
            }

            foreach (var prefix in ReservedPrefixes)
            {
                if (name.StartsWith(prefix, StringComparison.Ordinal))
                {
                    return false;
                }
            }

            return true;
        }

        public static void ValidateUserPropertyName(string name)
        {
            if (!IsValidName(name, MaxUserPropertyNameLength))
            {
                throw new ArgumentException($"Invalid user property name '{name}'", nameof(name));
            }
        }

        public static string NormalizeUserPropertyValue(string value) => Truncate(value, MaxUserPropertyValueLength);

        /// <summary>
        /// The properties with valid names, text values cut to length. An invalid name throws when
        /// throwIfInvalid, else that property is left out (and logged).
        /// </summary>
        public static IDictionary<string, object> NormalizeProperties(IDictionary<string, object> properties, bool throwIfInvalid)
        {
            var normalized = new Dictionary<string, object>();
            if (properties == null)
            {
                return normalized;
            }

            foreach (var property in properties)
            {
                if (!IsValidName(property.Key, MaxParameterNameLength))
                {
                    if (throwIfInvalid)
                    {
                        throw new ArgumentException($"Invalid parameter name '{property.Key}'", nameof(properties));
                    }

                    Log.Error("Analytics", $"{nameof(GoogleAnalyticsUtils)}: parameter '{property.Key}' left out: invalid name");
                    continue;
                }

                normalized[property.Key] = property.Value is string text ? Truncate(text, MaxParameterValueLength) : property.Value;
            }

            return normalized;
        }

        static string Truncate(string value, int maxLength) => value != null && value.Length > maxLength ? value.Substring(0, maxLength) : value;
    }
}
