/*
 * Converts DateTime values to and from a count of milliseconds since 1970-01-01 UTC for Json.NET.
 * The base converter writes the count as a JSON string. UnixTimeConverterLong writes the same
 * count as a number. NullableUnixTimeConverter reads like the base but returns null whenever
 * reading throws.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Shire.Core.Api
{
    public class UnixTimeConverter : DateTimeConverterBase
    {
        protected static readonly DateTime _epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // A null value or an instant before the epoch is written as the number 0, not as a
            // string.
            if (value == null || (DateTime)value < _epoch)
            {
                writer.WriteValue(0);
                return;
            }
            // Example: 1.5 seconds past the epoch rounds to 1500 and is written as the string
            // "1500".
            var ms = Math.Round(((DateTime)value - _epoch).TotalMilliseconds);
            writer.WriteValue(ms.ToString());
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.Value == null) return null;
            // Zero or a negative number reads as the epoch itself. Any other value is added as
            // milliseconds, so 1500 reads as 00:00:01.5 UTC.
            if (reader.Value is long && (long)reader.Value <= 0) return _epoch;
            // A string token is parsed as a base-10 Int64, and a non-numeric string throws.
            var seconds = reader.Value is long ? (long)reader.Value : System.Convert.ToInt64((string)reader.Value);
            return _epoch.AddMilliseconds(seconds);
        }
    }

    public class UnixTimeConverterLong : UnixTimeConverter
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (value == null || (DateTime)value < _epoch)
            {
                writer.WriteValue(0);
                return;
            }
            var ms = Math.Round(((DateTime)value - _epoch).TotalMilliseconds);
            writer.WriteValue(ms);
        }
    }

    public class NullableUnixTimeConverter : UnixTimeConverter
    {
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            try
            {
                return base.ReadJson(reader, objectType, existingValue, serializer);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
