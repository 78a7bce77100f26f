using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using System.Globalization;
using static fenreVio.Api.DataObjects.Workout;

namespace fenreVio.Api.Util
{
    /// <summary>
    /// Use for parsing datetimes as a Unix Timestamp. 
    /// </summary>
    internal class UnixTimeConverter : DateTimeConverterBase
    {
        protected static readonly DateTime _epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // Null values and dates before 1970 are both written as the number 0.
            if (value == null || (DateTime) value < _epoch)
            {
                writer.WriteValue(0);
                return;
            }
            // Milliseconds since epoch, rounded: 1970-01-01 00:00:01.5 UTC gives "1500". Written
            // as a string, unlike UnixTimeConverterLong. The value's Kind is not checked, so a
            // local time is treated as if it were UTC.
            double tsEpoch = Math.Round(((DateTime) value - _epoch).TotalMilliseconds);
            writer.WriteValue(tsEpoch.ToString());
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.Value == null)
            {
                return null;
            }

            if (reader.Value is long value)
            {
                // some just return 0 as the time, but this is the same as "unknown" time, so just return
                // epoch.
                if (value <= 0)
                {
                    return _epoch;
                }
            }

            // Only long or string tokens are handled; any other token type makes this cast throw,
            // which NullableUnixTimeConverter turns into null.
            var tsEpoch = reader.Value is long ? (long) reader.Value : Convert.ToInt64((string) reader.Value);
            return (_epoch.AddMilliseconds(tsEpoch));
        }
    }

    /// <summary>
    /// Long values from the backend will sometimes be interpreted as strings, or numbers,
    /// so this handles both situations
    /// </summary>
    internal class UnixTimeConverterLong : UnixTimeConverter
    {
        /// <summary>
        /// Same rules as the base writer, but emits the milliseconds as a number, e.g. 1500 instead
        /// of "1500".
        /// </summary>
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (value == null || (DateTime)value < _epoch)
            {
                writer.WriteValue(0);
                return;
            }

            double tsEpoch = Math.Round(((DateTime)value - _epoch).TotalMilliseconds);
            writer.WriteValue((long)tsEpoch);
        }
    }

    internal class YearMonthDayConverter : IsoDateTimeConverter
    {
        public YearMonthDayConverter()
        {
            base.DateTimeFormat = "yyyy-MM-dd";
        }
    }

    /// <summary>
    /// Use to read decimals received from the back end as doubles.  They sometimes end up with an overflow that is placed lower in the object
    /// throwing off calculations.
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
                // Reading through decimal first keeps the parsed digits before the conversion; the
                // result is boxed as a double even though the target type is decimal.
                decimal value = token.ToObject<decimal>();
                return decimal.ToDouble(value);
            }
            else if (token.Type == JTokenType.Null && objectType == typeof(decimal?))
            {
                // A JSON null on a decimal? property stays null; null on a plain decimal falls
                // through and throws.
                return null;
            }

            throw new JsonSerializationException("Unexpected token type: " + token.Type);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            writer.WriteValue(value);
        }
    }

    internal class TimeSpanConverter : JsonConverter
    {
        /// <summary>
        /// 23 * 60 + 59 = 1439 minutes, the largest time expressible as "HH:mm".
        /// </summary>
        private const int MaxAllowedMinutes = ((23 * 60) + 59);
        private const string MaxTimeString = "23:59";
        private const string MinTimeString = "00:00";

        public override bool CanConvert(Type objectType)
        {
            // Claims every type, so this must only be applied by attribute to TimeSpan members,
            // never added to global serializer settings.
            return true;
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            string val = reader.Value as string;
            if (string.IsNullOrEmpty(val))
            {
                return TimeSpan.FromSeconds(0);
            }

            // Only the exact "HH:mm" form parses, e.g. "07:30" gives 7h30m; "7:30" or seconds
            // throw a FormatException.
            return DateTime.ParseExact(val, "HH:mm", CultureInfo.InvariantCulture).TimeOfDay;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            var ts = (TimeSpan)value;

            // Values are clamped to the range "00:00" to "23:59"; seconds are dropped, so 90
            // seconds writes "00:01".
            if (ts.TotalMinutes <= 0)
            {
                writer.WriteValue(MinTimeString);
                return;
            }

            if (ts.TotalMinutes >= MaxAllowedMinutes)
            {
                writer.WriteValue(MaxTimeString);
                return;
            }

            var strVal = ts.ToString("hh\\:mm");
            writer.WriteValue(strVal);
        }
    }

    /// <summary>
    /// When saving we need to save our files in aac format due to a bug in the play api
    /// but when we read back it is natively m4a.
    /// </summary>
    internal class AacToM4aConverter : JsonConverter
    {
        private const string AacExtension = ".aac";
        private const string M4aExtension = ".m4a";

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            var url = value as string;
            // A blank value is written as null, so the property still has a value.
            if (string.IsNullOrWhiteSpace(url))
            {
                writer.WriteNull();
                return;
            }

            // Replace changes every occurrence, not only the file extension, e.g. a ".m4a" inside
            // a folder name too.
            writer.WriteValue(url.Replace(M4aExtension, AacExtension));
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            var url = reader.Value as string;
            if (string.IsNullOrWhiteSpace(url))
            {
                return null;
            }

            return url.Replace(AacExtension, M4aExtension);
        }

        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(string);
        }
    }

    internal class NullableUnixTimeConverter : UnixTimeConverter
    {
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            try
            {
                return base.ReadJson(reader, objectType, existingValue, serializer);
            }
            catch (Exception)
            {
                // Any read failure, such as a non-numeric string, becomes null, so the target
                // property must be nullable.
                return null;
            }
        }
    }

    internal class WorkoutContextConverter : StringEnumConverter
    {
        private const string OnDemandStr = "ondemand";
        private const string ScheduledLiveStr = "scheduledLive";
        private const string ScheduledPreStr = "scheduledPre";

        /// <summary>
        /// Any context other than the two scheduled ones, including unknown values, is written as
        /// "ondemand".
        /// </summary>
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            var val = (WorkoutContext) value;
            switch (val)
            {
                case WorkoutContext.ScheduledPre:
                    writer.WriteValue(ScheduledPreStr);
                    break;
                case WorkoutContext.ScheduledLive:
                    writer.WriteValue(ScheduledLiveStr);
                    break;
                default:
                    writer.WriteValue(OnDemandStr);
                    break;
            }
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // String matching is case-sensitive, and unknown or missing strings read as OnDemand.
            var val = reader.Value as string;
            switch (val)
            {
                case ScheduledLiveStr:
                    return WorkoutContext.ScheduledLive;
                case ScheduledPreStr:
                    return WorkoutContext.ScheduledPre;
                default:
                    return WorkoutContext.OnDemand;
            }
        }
    }

    /// <summary>
    ///  WV1-961 B Explicitly serialize values that maybe on the cloning list (private in StatGroup) such as Hiit Calories - don't serialize values manished
    ///  by the Api
    /// </summary>
    public class StatGroupConverter : StringEnumConverter
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // The group is serialized to a JSON string nested inside the outer document, using
            // default settings rather than the caller's serializer settings.
            writer.WriteValue(JsonConvert.SerializeObject(value));
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            var val = reader.Value as string;
            return JsonConvert.DeserializeObject<DataObjects.ActivityLog.StatGroup>(val);
        }
    }
}
