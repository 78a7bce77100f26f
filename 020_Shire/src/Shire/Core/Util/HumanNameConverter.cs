using System;
using System.Linq;

namespace Shire.Core.Util
{
    /// <summary>
    /// Splits and checks people's names as typed in one field or in first/last fields.
    /// </summary>
    public static class HumanNameConverter
    {
        /// <summary>
        /// The first word is the first name and the rest, spaces collapsed, the last name; a single
        /// word gives an empty last name, and null or blank input two empty names.
        /// </summary>
        public static (string FirstName, string LastName) ConvertFullNameToFirstLastName(string fullName)
        {
            var words = (fullName ?? string.Empty).Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                return (string.Empty, string.Empty);

            return (words[0], string.Join(" ", words.Skip(1)));
        }

        /// <summary>
        /// Both names must be given, and each must hold at least one letter and only letters, spaces,
        /// apostrophes, hyphens and periods.
        /// </summary>
        public static bool IsValidFirstLast(string firstName, string lastName)
        {
            return IsValidName(firstName) && IsValidName(lastName);
        }

        static bool IsValidName(string name)
        {
            return !string.IsNullOrWhiteSpace(name)
                && name.Any(char.IsLetter)
                && name.All(c => char.IsLetter(c) || c == ' ' || c == '\'' || c == '-' || c == '.');
        }
    }
}
