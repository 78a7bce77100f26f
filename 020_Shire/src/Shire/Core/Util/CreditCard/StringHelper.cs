/*
 * Strips every whitespace character from a string and keeps all other characters in their original
 * order.
 */
using System.Linq;

namespace Shire.Core.Util.CreditCard
{

    static class StringHelper
    {
        public static string RemoveWhiteSpace(this string input)
        {
            return new string(input.ToCharArray().Where(c => !char.IsWhiteSpace(c)).ToArray());
        }
    }
}
