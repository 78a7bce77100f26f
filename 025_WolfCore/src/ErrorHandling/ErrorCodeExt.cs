/*
 * Turns an error code into a localized label and its number, returning an empty string for
 * int.MinValue.
 */
using Shire.Core.Source.ErrorHandling;
using Wolf.Core.Resources;

namespace Wolf.Core.ErrorHandling
{
    public static class ErrorCodeExt
    {
        public static string HumanReadable(this ErrorCode errorCode) =>
            (int)errorCode != int.MinValue ? $"{AppStrings.error_code}: {(int)errorCode}" : string.Empty;
    }
}
