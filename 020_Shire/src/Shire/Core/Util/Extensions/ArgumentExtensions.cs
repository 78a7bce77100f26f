using System;

namespace Shire.Core.Util.Extensions
{
    public static class ArgumentExtensions
    {
        /// <summary>
        /// Throws ArgumentNullException naming the parameter when the value is null.
        /// </summary>
        public static void ThrowIfNull<T>(this T value, string parameterName) where T : class
        {
            if (value == null) throw new ArgumentNullException(parameterName);
        }
    }
}
