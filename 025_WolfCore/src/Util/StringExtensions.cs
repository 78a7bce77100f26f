/*
 * Adds string extensions for null and whitespace checks, invariant-culture formatting, and
 * conversion to Base64 or dashed hex bytes.
 */
using System;

namespace Wolf.Core.Util
{
	public static class StringExtensions
	{
		public static bool IsNullOrEmpty(this string value) => string.IsNullOrEmpty(value);

		/// <summary>
		/// string.Format with the invariant culture, for log lines.
		/// </summary>
		public static string InvariantFormat(this string format, params object[] args) => string.Format(System.Globalization.CultureInfo.InvariantCulture, format, args);

		public static bool IsNullOrWhitespace(this string value) => string.IsNullOrWhiteSpace(value);

		public static bool HasValue(this string value) => !value.IsNullOrWhitespace();

		/// <summary>
		/// Encodes the UTF-8 bytes, so "hi" gives "aGk=".
		/// </summary>
		public static string Base64Encode(this string plainText)
		{
			var plainTextBytes = System.Text.Encoding.UTF8.GetBytes(plainText);
			return Convert.ToBase64String(plainTextBytes);
		}

		/// <summary>
		/// Null comes back as null; otherwise each char becomes one ASCII byte written as two hex
		/// digits, with dashes between bytes, so "AB" gives "41-42".
		/// </summary>
		public static string ToAsciiHexString(this string value)
		{
			if (value == null)
			{
				return null;
			}

			return BitConverter.ToString(System.Text.Encoding.ASCII.GetBytes(value));
		}
	}
}
