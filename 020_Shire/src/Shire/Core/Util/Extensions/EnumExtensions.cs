using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Reflection;

namespace Shire.Core.Util.Extensions
{
    /// <summary> Extension methods for Enum types. </summary>
    public static class EnumExtensions
    {
        /// <summary>
        /// Gets whether the set of input flags are inside the given flag. This method uses bitwise
        /// arithmetic to determine if any of the flags are in the input value. Enums represented as
        /// flags must use incremental powers of two for their values (1, 2, 4, 8, 16, 32), which
        /// allows a single enum value to represent multiple possible states. 
        /// </summary>
        /// <param name="value"> Current enum value. </param>
        /// <param name="flags"> Enum value with flags set to check in the input value. </param>
        /// <returns> True if any of the specified flags were set in value, False otherwise or if value is null. </returns>
        public static bool HasAnyFlag(this Enum value, Enum flags)
        {
            // Both sides go through Convert.ToInt32, so a flags argument of zero always gives
            // false. A null value gives false before any conversion.
            return (value != null && (Convert.ToInt32(value) & Convert.ToInt32(flags)) != 0);
        }

        /// <summary>
        /// Returns the EnumMemberAttribute value when there is one, otherwise ToString(). A
        /// combined flags value or an undefined number has no matching field, so it falls back to
        /// ToString().
        /// </summary>
        public static string ToEnumMemberAttrValue(this Enum enums)
        {
            var memInfo = enums.GetType().GetRuntimeField(enums.ToString());
            var attributes = memInfo?.GetCustomAttributes(false).OfType<EnumMemberAttribute>();
            EnumMemberAttribute attribute = attributes?.FirstOrDefault();

            if (attribute is null)
            {
                return enums.ToString();
            }

            return attribute.Value;
        }
    }
}
