using fenreVio.Extensions;
using Org.BouncyCastle.Security;

namespace Shire.Core.FitPro.Equipment.DataObjects
{
    /// <summary>
    /// Extension for BuiltInType.
    /// </summary>
    public static class BuiltInTypeExtensions
    {
        /// <summary>
        /// Build up the user-friendly names depending on the type given.
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static string ToFriendlyString(this BuiltInType type)
        {
            // Only three types have custom names.
            switch (type)
            {
                case BuiltInType.NA:
                    return "Not Available";
                case BuiltInType.MTKArgon:
                    return "Argon - MTK";
                case BuiltInType.SamsungArgon:
                    return "Argon - Samsung";

                default:
                    // Every other type shows its enum member name.
                    return type.ToString();
            }
        }
    }
}
