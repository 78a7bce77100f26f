using System;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;

namespace fenreVio.Extensions
{
	public static class EnumExtensions
	{
		/// <summary>
		/// The attribute of the given type on the enum value's field, or null when it has none
		/// (or the value names no field, as for combined flags).
		/// </summary>
		public static TAttribute GetAttribute<TAttribute>(this Enum value) where TAttribute : Attribute
		{
			if (value == null)
			{
				return null;
			}

			var field = value.GetType().GetField(value.ToString(), BindingFlags.Public | BindingFlags.Static);
			return field?.GetCustomAttributes(typeof(TAttribute), false).OfType<TAttribute>().FirstOrDefault();
		}

		/// <summary>
		/// The value of the enum value's <see cref="EnumMemberAttribute"/> (the name the API uses),
		/// or its name when it has none.
		/// </summary>
		public static string GetEnumMemberAttributeValue(this Enum value)
		{
			return value.GetAttribute<EnumMemberAttribute>()?.Value ?? value?.ToString();
		}
	}
}
