/*
 * Supplies Newtonsoft.Json converters between the API's wire formats and app types: Unix
 * millisecond timestamps and DateTime, yyyy-MM-dd dates, numeric tokens for decimal properties,
 * HH:mm strings and TimeSpan, and swapping between .aac and .m4a extensions. The timestamp
 * converters share UnixTimeConverter's epoch and reading logic; the Long variant changes only how
 * the value is written, and the Nullable variant turns any read failure into null.
 */
using System;
using System.Globalization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using Match = System.Text.RegularExpressions.Match;

namespace fenreVio.Api.Util
{
    /// <summary>
    /// Converts a unix timestamp in milliseconds, to a C# <see cref="DateTime"/>
    /// </summary>
    internal class UnixTimeConverter : DateTimeConverterBase
    {
        /// <summary>
        /// All timestamps are counted in milliseconds from this UTC instant.
        /// </summary>
        protected static readonly DateTime _epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // Null and pre-epoch values are written as the number 0, but every other value is
            // written as a string.
            if (value == null || (DateTime)value < _epoch)
            {
                writer.WriteValue(0);
                return;
            }

            // DateTime subtraction ignores Kind, so a local time is treated as if it were UTC.
            // Example: 1.5 s after the epoch gives 1500, which is written as "1500".
            var converter = Math.Round(((DateTime)value - _epoch).TotalMilliseconds);
            writer.WriteValue(converter.ToString());
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.Value == null) return null;

            // Zero and negative numbers give the epoch, but a negative string such as "-5" falls
            // through and gives a time 5 ms before it.
            if (reader.Value is long && (long)reader.Value <= 0) return _epoch;

            // Only long and string tokens are handled; a JSON float makes the string cast throw,
            // and a non-numeric string makes Convert.ToInt64 throw. Example: 86400000 gives
            // 1970-01-02 00:00 UTC.
            var tokenValue = reader.Value is long ? (long)reader.Value : Convert.ToInt64((string)reader.Value);

            return _epoch.AddMilliseconds(tokenValue);
        }
    }

    /// <summary>
    ///  Writes a unix timestamp in milliseconds as <see cref="long"/>, converted from a C# <see cref="DateTime"/>
    /// <see cref="UnixTimeConverter"/>"/>
    /// </summary>
    internal class UnixTimeConverterLong : UnixTimeConverter
    {
        /// <summary>
        /// Same rounding as the base class, but the value is written as a JSON number: 1.5 s after
        /// the epoch gives 1500, not "1500".
        /// </summary>
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (value == null || (DateTime)value < _epoch)
            {
                writer.WriteValue(0);
                return;
            }

            var converter = Math.Round(((DateTime)value - _epoch).TotalMilliseconds);
            writer.WriteValue((long)converter);
        }
    }

    /// <summary>
    ///  Converts a C# <see cref="DateTime"/> to a API consumable "Year,Month,Day"
    /// </summary>
    internal class YearMonthDayConverter : IsoDateTimeConverter
    {
        public YearMonthDayConverter()
        {
            // Used for both writing and parsing, so 2020-03-07 travels as "2020-03-07" with no
            // time part.
            DateTimeFormat = "yyyy-MM-dd";
        }
    }

    /// <summary>
    /// Resolves inconsistencies between the api sending back long or decimal and the app expecting double.
    /// </summary>
    internal class DecimalRounder : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(decimal) || objectType == typeof(decimal?);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            JToken token = JToken.Load(reader);
            if (token.Type == JTokenType.Float || token.Type == JTokenType.Integer)
            {
                // The boxed result is a double, not a decimal: token 12 gives 12.0.
                return Decimal.ToDouble(token.ToObject<decimal>());
            }
            if (token.Type == JTokenType.Null && objectType == typeof(decimal?))
            {
                // A JSON null gives 0.0 for a nullable decimal, not null.
                return default(double);
            }
            // Quoted numbers such as "1.5" and any other token types end up here.
            throw new JsonSerializationException("Unexpected token type: " + token.Type);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            writer.WriteValue(value);
        }
    }

    /// <summary>
    ///  Special compatiblity converter to deserialize from `HH:mm` and to serialize to `HH:mm` as string with a timespan value
    /// </summary>
    internal class TimeSpanConverter : JsonConverter
    {
        /// <summary>
        /// 23 × 60 + 59, the minute count of MaxTimeString.
        /// </summary>
        const int MaxAllowedMinutes = 1439;
        const string MaxTimeString = "23:59";
        const string MinTimeString = "00:00";

        public override bool CanConvert(Type objectType)
        {
            // Accepts any type, but ReadJson returns a TimeSpan and WriteJson casts to one
            // regardless.
            return true;
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            var value = reader.Value as string;
            // "07:30" gives 7 h 30 min; null or an empty string gives zero; text not in HH:mm
            // format makes ParseExact throw.
            return string.IsNullOrEmpty(value) ? TimeSpan.FromSeconds(0) : DateTime.ParseExact(value, "HH:mm", CultureInfo.InvariantCulture).TimeOfDay;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            var converted = (TimeSpan)value;
            // Zero and negative spans are both written as "00:00".
            if (converted.TotalMinutes <= 0)
            {
                writer.WriteValue(MinTimeString);
                return;
            }
            // Values are clamped at the top: 25 h and 23:59:30 (1439.5 minutes) both give "23:59".
            if (converted.TotalMinutes >= MaxAllowedMinutes)
            {
                writer.WriteValue(MaxTimeString);
                return;
            }
            // Seconds are dropped, not rounded: 7:30:45 gives "07:30".
            var parsed = converted.ToString(@"hh\:mm");
            writer.WriteValue(parsed);
        }
    } 

    internal class AacToM4aConverter : JsonConverter
    {
        const string AacExtension = ".aac";
        const string M4aExtension = ".m4a";

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            var stringVal = value as string;
            // For a blank value null is written, so the property still has a value.
            if (string.IsNullOrWhiteSpace(stringVal))
            {
                writer.WriteNull();
                return;
            }
            // Replace swaps every occurrence in the string, not only a trailing extension:
            // "clip.m4a" is sent as "clip.aac".
            writer.WriteValue(stringVal.Replace(M4aExtension, AacExtension));
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            var stringVal = reader.Value as string;
            // The reverse swap on reading, so "clip.aac" arrives as "clip.m4a"; blank or
            // non-string values give null.
            return string.IsNullOrWhiteSpace(stringVal) ? null : stringVal.Replace(AacExtension, M4aExtension);
        }

        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(string);
        }
    }

    internal class NullableUnixTimeConverter : UnixTimeConverter
    {
        /// <summary>
        /// Any exception from the base read, such as one for a non-numeric string or a float token,
        /// gives null instead of failing the whole deserialization.
        /// </summary>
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
