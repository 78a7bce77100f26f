using System;

namespace Shire.Core.Util.Extensions
{
    public static class ArgumentExtensions
    {
        /// <summary>
        /// Throws ArgumentNullException naming the parameter when the value is null; else gives the value back (callers
        /// assign it: field = value.ThrowIfNull(nameof(value))).
        /// </summary>
        public static T ThrowIfNull<T>(this T value, string parameterName) where T : class
        {
            if (value == null) throw new ArgumentNullException(parameterName);
            return value;
        }
    }
}
