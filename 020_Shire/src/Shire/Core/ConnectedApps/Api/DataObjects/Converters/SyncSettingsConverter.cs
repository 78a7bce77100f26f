/*
 * Lets Json.NET read the ISyncSettings interface. ReadJson loads the object and Create picks a
 * concrete class from the keys present. The serializer then fills that instance from the same
 * JSON.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Shire.Core.ConnectedApps.Api.DataObjects.Converters
{
	public class SyncSettingsConverter : JsonConverter
	{
		public override bool CanConvert(Type objectType)
		{
			return typeof(ISyncSettings).IsAssignableFrom(objectType);
		}

		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			var jsonObject = JObject.Load(reader);
			var target = Create(objectType, jsonObject);
			serializer.Populate(jsonObject.CreateReader(), target);
			return target;
		}

		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			serializer.Serialize(writer, value);
		}

		private ISyncSettings Create(Type objectType, JObject jsonObject)
		{
			// toThirdParty is checked first, so JSON with both keys becomes TwoWaySyncSettings.
			// JSON with neither key throws NotSupportedException. Keys must be in camel case.
			if (jsonObject["toThirdParty"] != null)
				return new TwoWaySyncSettings();

			if (jsonObject["fromThirdParty"] != null)
				return new OneWaySyncSettings();

			throw new NotSupportedException($"Not supported {nameof(ISyncSettings)} object: {jsonObject}");
		}
	}
}
