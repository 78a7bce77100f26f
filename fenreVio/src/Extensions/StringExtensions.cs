using System;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace fenreVio.Extensions
{
	public static class StringExtensions
	{
		private static readonly Regex EmailRegex = new Regex(@"^[^@\s]+@[^@\s]+\.[^@\s.]{2,}$", RegexOptions.Compiled);

		/// <summary>
		/// Usernames are letters, digits, '.', '_' and '-', starting with a letter or digit.
		/// </summary>
		private static readonly Regex UsernameRegex = new Regex(@"^[A-Za-z0-9][A-Za-z0-9._-]*$", RegexOptions.Compiled);

		public const int MinimumUsernameLength = 4;
		private const int MaximumUsernameLength = 30;

		private const int ActivationCodeGroupLength = 4;
		private const int ActivationCodeLength = 16;

		public static bool IsNotNullOrWhiteSpace(this string value) => !string.IsNullOrWhiteSpace(value);

		public static bool IsNullOrWhiteSpace(this string value) => string.IsNullOrWhiteSpace(value);

		/// <summary>
		/// string.Format with the string as format.
		/// </summary>
		public static string Fmt(this string format, params object[] args) => string.Format(format, args);

		public static bool IsValidEmail(this string value)
		{
			return !string.IsNullOrWhiteSpace(value) && EmailRegex.IsMatch(value.Trim());
		}

		public static bool IsValidUsername(this string value)
		{
			return value != null
				&& value.Length >= MinimumUsernameLength
				&& value.Length <= MaximumUsernameLength
				&& UsernameRegex.IsMatch(value);
		}

		/// <summary>
		/// The string with count digits '0' appended, so a short username reaches a minimum
		/// length.
		/// </summary>
		public static string LengthenByXChars(this string value, int count)
		{
			return count > 0 ? (value ?? string.Empty) + new string('0', count) : value;
		}

		/// <summary>
		/// A username made from the part of the email before '@', keeping only the characters a
		/// username may have, lengthened to minimumLength when shorter.
		/// </summary>
		public static string UsernameFromEmail(string email, int minimumLength)
		{
			if (string.IsNullOrWhiteSpace(email))
			{
				return null;
			}

			var local = email.Trim().Split('@')[0];
			var username = new string(local.Where(c => c < 128 && (char.IsLetterOrDigit(c) || c == '.' || c == '_' || c == '-')).ToArray())
				.TrimStart('.', '_', '-');
			if (username.Length > MaximumUsernameLength)
			{
				username = username.Substring(0, MaximumUsernameLength);
			}

			return username.Length < minimumLength ? username.LengthenByXChars(minimumLength - username.Length) : username;
		}

		/// <summary>
		/// Upper-case letters and digits of the input in groups of four joined by '-', at most
		/// sixteen of them: "abcd1234ef" becomes "ABCD-1234-EF".
		/// </summary>
		public static string ToFormattedActivationCode(this string value)
		{
			if (value == null)
			{
				return null;
			}

			var chars = value.Where(char.IsLetterOrDigit).Select(c => char.ToUpper(c, CultureInfo.InvariantCulture)).Take(ActivationCodeLength).ToArray();
			var result = new StringBuilder();
			for (var i = 0; i < chars.Length; i++)
			{
				if (i > 0 && i % ActivationCodeGroupLength == 0)
				{
					result.Append('-');
				}

				result.Append(chars[i]);
			}

			return result.ToString();
		}

		/// <summary>
		/// A complete activation code: sixteen letters or digits, dashes allowed between groups.
		/// </summary>
		public static bool IsValidActivationCode(this string value)
		{
			if (value == null)
			{
				return false;
			}

			var plain = value.Replace("-", string.Empty);
			return plain.Length == ActivationCodeLength && plain.All(char.IsLetterOrDigit);
		}
	}
}
