/*
 * Compares two versions. They are compatible when their software numbers are equal, and an unknown
 * number (DefaultValue) yields acceptUnknown instead. v1 is an upgrade when v2.CompareTo(v1)
 * returns 1, which for UpdateVersion means v1 has the higher major or minor; in debug, any
 * difference counts.
 */
using System;

namespace Shire.Core.Services.Update
{
    public static class IVersionExtensions
    {
        public static bool IsCompatibleWith(this IVersion v1, IVersion v2, Boolean acceptUnknown = false)
        {
            if (acceptUnknown)
            {
                if (v1.SoftwareNumber == UpdateVersion.DefaultValue || v2.SoftwareNumber == UpdateVersion.DefaultValue)
                    return true;
            }

            if (!acceptUnknown)
            {
                if (v1.SoftwareNumber == UpdateVersion.DefaultValue || v2.SoftwareNumber == UpdateVersion.DefaultValue)
                    return false;
            }

            return v1.SoftwareNumber == v2.SoftwareNumber;
        }

        public static bool IsAnUpgradeFrom(this IVersion v1, IVersion v2, bool isDebug = false)
        {
            if (isDebug)
            {
                if (v1.CompareTo(v2) != 0)
                    return true;
            }

            return v2.CompareTo(v1) == 1;
        }
    }
}
