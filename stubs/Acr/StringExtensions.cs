// Stands in for the string extensions of the Acr library (not served here), written from its callers.
namespace Acr
{
    public static class StringExtensions
    {
        /// <summary>True for a null or empty string.</summary>
        public static bool IsEmpty(this string value)
        {
            return string.IsNullOrEmpty(value);
        }
    }
}
