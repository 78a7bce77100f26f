/*
 * Assigns a new value to a field-binding wrapper only when it differs from the current one.
 */
using MvvmCross.FieldBinding;

namespace Shire.Core.Util.Extensions
{
    public static class INCExtensions
    {
        public static void SafeUpdateValue<T>(this INC<T> nc, T newValue)
        {
            // A null current value makes this test false, so the assignment runs even when null is
            // set again.
            if (nc.Value?.Equals(newValue) ?? false) { return; } 
            nc.Value = newValue;
        }
    }
}
