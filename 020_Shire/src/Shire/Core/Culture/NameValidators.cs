using System.Text.RegularExpressions;

namespace Shire.Core.Culture
{
	/// <summary>
	/// Per-region rules for first and last names; each regex is anchored to match the whole string.
	/// </summary>
	public static class NameValidators
	{
		/// <summary>
		/// Letters and CJK ideographs only, no spaces; the star also lets an empty string match.
		/// </summary>
		public static NameValidator ChinaNameValidator = new NameValidator
		{
			Validator = new Regex("^[a-zA-Z\\p{IsCJKUnifiedIdeographs}]*$"),
			FirstNameMaxLength = 3,
			LastNameLength = 3
		};

		/// <summary>
		/// Must start with a letter; later characters may be letters, digits, space, straight or
		/// curly apostrophes, dash or dot.
		/// </summary>
		public static NameValidator DefaultNameValidator = new NameValidator
		{
			// allowed combination of upper/lower case characters alphanumeric and may use space, apostrophe(‘’), dash, and dot
			Validator = new Regex("^[a-zA-Z][a-zA-Z0-9 ‘’'\\-.]*$"),
			FirstNameMaxLength = 25,
			LastNameLength = 30
		};
	}

	public class NameValidator
	{
		public Regex Validator { get; set; }

		public int FirstNameMaxLength { get; set; }

		public int LastNameLength { get; set; }
	}
}
