/*
 * Supplies Json.NET converters for four kinds of value. One wraps a raw value in a generic
 * field-binding type from MvvmCross and unwraps it again. One accepts only numeric or null tokens
 * for decimals. One maps TimeSpan values to and from "HH:mm" strings, limited to a single day. One
 * swaps audio file extensions between the wire form and the app form. The converters keep no state
 * and do not depend on each other.
 */
namespace Shire.Core.Api
{
    using Newtonsoft.Json;
    using System;

    public class FieldBindingConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return true;

        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // Takes the first generic argument of the target type, so objectType must be a closed
            // generic such as NC<int>. A non-generic type throws IndexOutOfRangeException here.
            var type = objectType.GenericTypeArguments[0];
            var returnType = typeof(MvvmCross.FieldBinding.NC<>).MakeGenericType(type);
            // Converts the raw token to the wrapped type. For example, a long 5 from the reader
            // becomes an int 5 for NC<int>. A null token with a value-type argument makes
            // ChangeType throw.
            var converted = Convert.ChangeType(reader.Value, type);
            // dynamic lets Value be set on the wrapper even though its closed type is only known
            // at run time.
            dynamic obj = System.Activator.CreateInstance(returnType);
            obj.Value = converted;
            return obj;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // Only the inner Value is written, so the wrapper serializes as a bare primitive.
            var fb = (dynamic)value;
            writer.WriteValue(fb.Value);
        }
    }

    internal class DecimalRounder : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return (objectType == typeof(decimal) || objectType == typeof(decimal?));
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            var jsonDecimal = Newtonsoft.Json.Linq.JToken.Load(reader);
            // Integer tokens are accepted as well as floats, so 5 and 5.0 both read as 5m. A
            // string token such as "5" falls through to the exception.
            if (jsonDecimal.Type == Newtonsoft.Json.Linq.JTokenType.Float || (jsonDecimal.Type == Newtonsoft.Json.Linq.JTokenType.Integer))
            {
                return jsonDecimal.ToObject<decimal>();
            }
            else if ((jsonDecimal.Type == Newtonsoft.Json.Linq.JTokenType.Null) && (objectType == typeof (decimal?)))
            {
                return null;
            }

            throw new JsonSerializationException("Unexpected token type: " + jsonDecimal.Type);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            writer.WriteValue(value);
        }
    }

    //NOTE: This should only be used with the Timespan object otherwise there will be an exception. Which is what we want because this should not be used with Timespan collections
    internal class TimeSpanConverter : JsonConverter
    {
        /// <summary>
        /// Equals 1439 minutes, the last minute of a day.
        /// </summary>
        const int MaxAllowedMinutes = 23 * 60 + 59;
        const string MaxTimeString = "23:59";
        const string MinTimeString = "00:00";

        public override bool CanConvert(Type objectType) {
            return true;
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            string timeString = reader.Value as string;
            
            //Had to include null line because you program can send the value as null for some reason
            return string.IsNullOrEmpty(timeString) ? TimeSpan.FromSeconds(0) : DateTime.ParseExact(timeString, "HH:mm", System.Globalization.CultureInfo.InvariantCulture).TimeOfDay;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)     {
            var obj = (TimeSpan)value;

            // Zero or negative spans are written as "00:00".
            if (obj.TotalMinutes <= 0)
            {
                writer.WriteValue(MinTimeString);
                return;
            }

            // Spans of 23:59 or more, including whole days, are written as "23:59". Because of
            // this, days never reach the format below.
            if (obj.TotalMinutes >= MaxAllowedMinutes)
            {
                writer.WriteValue(MaxTimeString);
                return;
            }

            // hh is the span's hours component (0-23), not a 12-hour clock. Seconds are dropped,
            // so 9h05m40s is written as "09:05".
            var timeString = obj.ToString("hh\\:mm");

            writer.WriteValue(timeString);
        }
    }

    internal class AacToM4aConverter : JsonConverter
    {
        const string AacExtension = ".aac";
        const string M4aExtension = ".m4a";

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) {
            var dataString = value as string;
            if (string.IsNullOrWhiteSpace(dataString)) { writer.WriteNull(); return; }

            // Writing turns .m4a into .aac and reading does the reverse, so a round trip restores
            // the value. Replace affects every occurrence, not only a trailing suffix.
            writer.WriteValue(dataString.Replace(M4aExtension, AacExtension));
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer) {
            string dataString = reader.Value as string;
            return !string.IsNullOrWhiteSpace(dataString) ? dataString.Replace(AacExtension, M4aExtension) : null;
        }

        public override bool CanConvert(Type objectType) {
            return objectType == typeof(string);
        }
    }
}
