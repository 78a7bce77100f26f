// Stand-in for MvvmCross 5.x MvvmCross.Core.Platform simple property dictionaries: objects flattened to
// string dictionaries (navigation parameters) and read back, with the string conversions both ways.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using MvvmCross.Core.ViewModels;

namespace MvvmCross.Core.Platform
{
    public static class MvxSimplePropertyDictionaryExtensionMethods
    {
        /// <summary>
        /// The public readable properties of simple type (strings, numbers, enums, Guid, dates),
        /// as invariant strings. A dictionary of strings is copied; a bundle gives its data.
        /// </summary>
        public static IDictionary<string, string> ToSimplePropertyDictionary(this object input)
        {
            if (input == null)
                return new Dictionary<string, string>();
            // A dictionary of strings comes back as a new copy in this stub, where MvvmCross
            // returns the same instance.
            if (input is IDictionary<string, string> dictionary)
                return new Dictionary<string, string>(dictionary);
            if (input is IMvxBundle bundle)
                return new Dictionary<string, string>(bundle.Data);

            var result = new Dictionary<string, string>();
            foreach (var property in input.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                // Properties of other types are skipped silently here, where MvvmCross writes a
                // trace line for each one it skips.
                if (!property.CanRead || property.GetIndexParameters().Length > 0 || !IsSimple(property.PropertyType))
                    continue;
                // Values become invariant-culture strings here (dates in round-trip form), where
                // MvvmCross takes each value's own ToString().
                result[property.Name] = ToStringValue(property.GetValue(input));
            }
            return result;
        }

        /// <summary>Builds the type through its parameterless constructor and sets the writable properties the data names.</summary>
        public static object Read(IDictionary<string, string> data, Type type)
        {
            var result = Activator.CreateInstance(type);
            foreach (var property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (!property.CanWrite || property.GetIndexParameters().Length > 0 || !IsSimple(property.PropertyType))
                    continue;
                if (data != null && data.TryGetValue(property.Name, out var text))
                    property.SetValue(result, FromStringValue(text, property.PropertyType));
            }
            return result;
        }

        public static bool IsSimple(Type type)
        {
            var underlying = Nullable.GetUnderlyingType(type) ?? type;
            return underlying.IsPrimitive || underlying.IsEnum || underlying == typeof(string) || underlying == typeof(decimal)
                   || underlying == typeof(Guid) || underlying == typeof(DateTime) || underlying == typeof(DateTimeOffset)
                   || underlying == typeof(TimeSpan);
        }

        public static string ToStringValue(object value)
        {
            switch (value)
            {
                case null:
                    return null;
                case DateTime dateTime:
                    return dateTime.ToString("o", CultureInfo.InvariantCulture);
                case DateTimeOffset dateTimeOffset:
                    return dateTimeOffset.ToString("o", CultureInfo.InvariantCulture);
                case IFormattable formattable:
                    return formattable.ToString(null, CultureInfo.InvariantCulture);
                default:
                    return value.ToString();
            }
        }

        public static object FromStringValue(string text, Type type)
        {
            var underlying = Nullable.GetUnderlyingType(type);
            if (text == null)
                return type.IsValueType && underlying == null ? Activator.CreateInstance(type) : null;
            if (underlying != null)
                return text.Length == 0 ? null : FromStringValue(text, underlying);
            if (type == typeof(string))
                return text;
            if (type.IsEnum)
                return Enum.Parse(type, text, true);
            if (type == typeof(Guid))
                return Guid.Parse(text);
            if (type == typeof(DateTime))
                return DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            if (type == typeof(DateTimeOffset))
                return DateTimeOffset.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            if (type == typeof(TimeSpan))
                return TimeSpan.Parse(text, CultureInfo.InvariantCulture);
            return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }
    }
}
