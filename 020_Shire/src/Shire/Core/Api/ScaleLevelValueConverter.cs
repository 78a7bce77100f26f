/*
 * JSON converters for workout payloads. ScaledConverterHelper maps signed scale levels to names
 * such as minus_2, zero and plus_3, and back again. ScaledLevelValueConverter applies it to single
 * int levels, and ScaledWorkoutControlsConverter applies it to control lists keyed by level.
 * NumberIntConverter reads numbers and numeric strings through decimal into the requested type,
 * and TolerantStringEnumConverter falls back to a fixed enum value when the base parse fails.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Shire.Core.Api
{
	public static class ScaledConverterHelper
	{
        /// <summary>
        /// Example: -2 gives minus_2, 3 gives plus_3 and 0 gives zero.
        /// </summary>
        public static string ScaleLevelToName(int level)
        {
            if (level < 0)
            {
                return $"minus_{Math.Abs(level)}";
            }

            if (level > 0)
            {
                return $"plus_{level}";
            }

            return "zero";
        }

        /// <summary>
        /// Inverse of ScaleLevelToName, defaulting to 0. The name zero splits into one part and
        /// returns 0, plus_3 gives 3 and minus_2 gives -2. Any first part other than minus gives a
        /// positive value, and a name with more than one underscore returns 0.
        /// </summary>
        public static int ScaleNameToLevel(string name)
        {
            var levelName = name.Split('_');

            if(levelName.Count() != 2)
            {
                return 0;
            }

            try
            {
                var value = Convert.ToInt32(levelName[1]);

                if (levelName[0].Equals("minus"))
                {
                    value *= -1;
                }

                return value;
            }
            catch (Exception exception)
            {
                // A non-numeric second part such as plus_x makes Convert.ToInt32 throw
                // FormatException. The exception is logged here and the method falls through to
                // return 0.
                fenreVio.Logger.Log.Error("Api", "Unable to parse scaled name: " + name + ". " + exception.Message, exception);
            }

            return 0;
        }
    }

	public class ScaledLevelValueConverter : JsonConverter
	{
		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
            // Casts value straight to int, so only boxed ints may reach this converter.
            writer.WriteValue(ScaledConverterHelper.ScaleLevelToName((int)value));
		}

		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			if (reader.TokenType == JsonToken.String)
			{
				return ScaledConverterHelper.ScaleNameToLevel((string) reader.Value);
			}

			// Any non-string token, including numbers and null, reads as level 0.
			return 0;
		}

		public override bool CanConvert(Type objectType)
		{
			return objectType == typeof(int);
		}
	}

	public class ScaledWorkoutControlsConverter : JsonConverter
	{
		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			var controls = (Dictionary<int, List<fenreVio.Api.DataObjects.Workout.Control>>)value;

            writer.WriteStartObject();

            foreach (var pair in controls)
            {
                // Level 0 entries are left out of the written object.
                if (pair.Key != 0)
                {
                    writer.WritePropertyName(ScaledConverterHelper.ScaleLevelToName(pair.Key));
                    serializer.Serialize(writer, controls[pair.Key]);
                }
            }

            writer.WriteEndObject();
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			var controls = new Dictionary<int, List<fenreVio.Api.DataObjects.Workout.Control>>();

			if (reader.TokenType == JsonToken.StartObject)
			{
                // Loads the whole object so that each property name can be turned into a level
                // before its list is read with the same serializer.
                var o = JObject.Load(reader);
                
                foreach (var propertyPair in o.Properties())
                {
                    var key = ScaledConverterHelper.ScaleNameToLevel(propertyPair.Name);
                    var value = o[propertyPair.Name];
                    // Dictionary.Add throws ArgumentException when two property names resolve to
                    // the same level, for example zero and an unparsable name that also falls back
                    // to 0.
                    controls.Add(key, value.ToObject<List<fenreVio.Api.DataObjects.Workout.Control>>(serializer));
                }
                
			}
			
			return controls;
		}

		public override bool CanConvert(Type objectType)
		{
			return objectType == typeof(Dictionary<int, List<fenreVio.Api.DataObjects.Workout.Control>>);
		}
	}

    // Number converter
    public class NumberIntConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return
                objectType== typeof(decimal) ||
                objectType == typeof(decimal?) ||
                objectType == typeof(string);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // Numbers and numeric strings both pass through decimal first, e.g. "12.5" and 12.5
            // both become 12.5m.
            JToken token = JToken.Load(reader);
            if (token.Type == JTokenType.Float || token.Type == JTokenType.String || token.Type == JTokenType.Integer)
            {
                decimal d = token.ToObject<decimal>();

                if (objectType == typeof(decimal) || objectType == typeof(decimal?))
                {
                    return d;
                }

                if (objectType == typeof(int))
                {
                    // decimal.ToInt32 and the other integer conversions drop the fraction toward
                    // zero, so 12.9 becomes 12, and they throw OverflowException when the value is
                    // out of range.
                    return decimal.ToInt32(d);
                }
                if (objectType == typeof(long))
                {
                    return decimal.ToInt64(d);
                }
                if (objectType == typeof(uint))
                {
                    return decimal.ToUInt32(d);
                }
                if (objectType == typeof(ulong))
                {
                    return decimal.ToUInt64(d);
                }
                if (objectType == typeof(float))
                {
                    return decimal.ToSingle(d);
                }
                if (objectType == typeof(double))
                {
                    return decimal.ToDouble(d);
                }

            }
            // Null is accepted only for decimal?; every other unmatched case throws.
            if (token.Type == JTokenType.Null && objectType == typeof(decimal?))
            {
                return null;
            }
            throw new JsonSerializationException("Unexpected token type: " + token.Type.ToString());
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            writer.WriteValue(value);
        }
    }

    public class TolerantStringEnumConverter : Newtonsoft.Json.Converters.StringEnumConverter
    {
        private readonly int _defaultValue;

        public TolerantStringEnumConverter()
        {
        }

        public TolerantStringEnumConverter(int defaultValue)
        {
            _defaultValue = defaultValue;
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            try
            {
                return base.ReadJson(reader, objectType, existingValue, serializer);
            }
            catch
            {
                // Parses the default as a numeric string, so the result is the enum value with
                // that underlying number even if no member defines it. With the parameterless
                // constructor this value is 0.
                return Enum.Parse(objectType, _defaultValue.ToString());
            }
        }
    }
}
