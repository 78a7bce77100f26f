using System;
using System.Globalization;
using System.Reflection;

namespace Wolf.Core.Services.WebView
{
    /// <summary>
    /// A property's value as the text the pages read: invariant-culture numbers, enum names, null as null.
    /// </summary>
    public static class PropertyValueExtensions
    {
        public static string GetPropertyValueAsString(this object obj, PropertyInfo property)
        {
            var value = property?.GetValue(obj);
            return value is IFormattable formattable ? formattable.ToString(null, CultureInfo.InvariantCulture) : value?.ToString();
        }
    }
}
