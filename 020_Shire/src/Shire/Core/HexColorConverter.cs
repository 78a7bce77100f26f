using System;
using Newtonsoft.Json;
using Shire.Core.Util;
#if __IOS__
using UIKit;
#endif

namespace Shire.Core {
	public class HexColorConverter : JsonConverter {
		public override bool CanConvert(Type objectType) {
			return objectType == typeof(string);
		}

		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) {
			var rgba = (System.Drawing.Color)value;
			writer.WriteValue(string.Format("#{0:X2}{1:X2}{2:X2}{3:X2}", rgba.R, rgba.G, rgba.B, rgba.A));
		}

		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer) {
			if (reader.Value == null) return null;
			return HexColorCache.Get((string)reader.Value);
		}
	}
}
