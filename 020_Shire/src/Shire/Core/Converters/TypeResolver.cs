/*
 * Reads a bool from either an NC<bool> wrapper or a boxed bool. A null input gives defaultValue.
 */
using System.Reactive.Disposables;

namespace Shire.Core.Converters
{
    public static class TypeResolver
    {
        public static bool GetBool(object obj, bool defaultValue = false)
        {
            var result = defaultValue;
            var notifyBool = obj as MvvmCross.FieldBinding.NC<bool>;
            if (notifyBool != null)
            {
                result = notifyBool.Value;
            }
            else if (obj != null)
            {
                // Any other non-null type throws InvalidCastException.
                result = (bool)obj;
            }
            return result;
        }
    }
}
