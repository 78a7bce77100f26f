/*
 * Validates and applies culture codes as CultureInfo, formats full names and initials from first
 * and last names, and hands out a NameValidator.
 */
using Shire.Core.Culture;
using System.Globalization;

namespace Shire.Core.Services.Culture
{
    public interface ICulture
    {
        bool ValidCultureCode(string cultureCode);
        CultureInfo CurrentCultureInfo();
        CultureInfo SetLocale(string cultureCode);
        string GetFormattedName(string firstName, string lastName);
        string GetFormattedInitials(string firstName, string lastName);
        NameValidator GetNameValidator();
    }
}
