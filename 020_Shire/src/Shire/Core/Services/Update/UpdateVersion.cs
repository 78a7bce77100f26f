/*
 * Holds a version as major, minor and a software number, each -1 when unknown, built only through
 * the Factory overloads. The string factory accepts "major", "major.minor" or
 * "major.minor.software", and the other overloads take integers or an update's version. CompareTo
 * orders by major and minor alone, ignoring the software number, while CheckVersionStrings
 * compares free-form strings through System.Version.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using fenreVio.Api.DataObjects;
using Shire.Core.Util.CreditCard;

namespace Shire.Core.Services.Update
{
    public class UpdateVersion : IVersion
    {
        public const int DefaultValue = -1;

        /// <summary>
        /// Lazily matches up to the first position not followed by a digit or dot, that is the
        /// leading run of digits and dots: "2.3.1-beta" yields "2.3.1", and a string starting with
        /// a letter yields an empty match.
        /// </summary>
        private const string VersionMatchExpression = @"^.*?(?![0-9\.])";

        public int SoftwareNumber { get; private set; } = -1;

        public int Major { get; private set; } = -1;

        public int Minor { get; private set; } = -1;

        private UpdateVersion()
        {
        }

        public static UpdateVersion Factory(BrainboardUpdate bb, int softwareNumber = UpdateVersion.DefaultValue)
        {
            // A null update gives null instead of throwing.
            if (bb != null)
                return Factory(bb.Version, softwareNumber);

            return null;
        }

        public static UpdateVersion Factory(int major, int minor, int softwareNumber = UpdateVersion.DefaultValue)
        {
            return new UpdateVersion
            {
                Major = major,
                Minor = minor,
                SoftwareNumber = softwareNumber
            };
        }

        public static UpdateVersion Factory(String str, int partNumber = UpdateVersion.DefaultValue)
        {
            str = StringHelper.RemoveWhiteSpace(str);

            if (string.IsNullOrWhiteSpace(str))
                return null;

            // Only digits, dots and hyphens pass; a part such as "1-2" gets through this check but
            // fails int.TryParse and becomes -1.
            if (!Regex.IsMatch(str, "^[0-9\\.-]*$"))
                return null;

            // Empty entries are dropped, so "1..2" parses as two parts, Major 1 and Minor 2.
            var arry = str.Split(new string[] { "." }, StringSplitOptions.RemoveEmptyEntries);

            if (arry == null)
                return null;

            var ints = arry.Select(x =>
            {
                int retVal;
                return int.TryParse(x, out retVal) ? retVal : -1;
            }).ToList();

            /// Three possible patterns
            /// 1.0
            /// 1.0.123
            /// 123
            switch (ints.Count)
            {
                // A lone number is taken as Major, so "123" gives Major 123 with Minor left at -1.
                case 1:
                    {
                        // Only major was present
                        return new UpdateVersion
                        {
                            Major = ints[0],
                            SoftwareNumber = partNumber
                        };
                    }
                case 2:
                    {
                        return new UpdateVersion
                        {
                            Major = ints[0],
                            Minor = ints[1],
                            SoftwareNumber = partNumber
                        };
                    }
                // The third part becomes SoftwareNumber and partNumber is ignored; "1.0.123" gives
                // Major 1, Minor 0, SoftwareNumber 123.
                case 3:
                    {
                        return new UpdateVersion
                        {
                            Major = ints[0],
                            Minor = ints[1],
                            SoftwareNumber = ints[2]
                        };
                    }
                default: return null;
            }
        }

        public static UpdateVersion Factory(int softwareNumber)
        {
            return UpdateVersion.Factory(UpdateVersion.DefaultValue, UpdateVersion.DefaultValue, softwareNumber);
        }

        /// <summary>
        /// Compares the two strings versions and returns if remote version is more recent.
        /// </summary>
        /// <param name="currentVersion">Current version.</param>
        /// <param name="remoteVersion">Remote version.</param>
        public static bool CheckVersionStrings(string currentVersion, string remoteVersion)
        {
            // The result is true when the current string's version is lower than the remote one.
            // Any failure returns false, such as a null input or a single-component match like
            // "5", which System.Version rejects.
            try
            {
                Regex regex = new Regex(VersionMatchExpression);
                string version1 = regex.Match(currentVersion).ToString();
                string version2 = regex.Match(remoteVersion).ToString();

                Version remote = new Version(version1);
                Version local = new Version(version2);

                return (remote < local);
            }
            catch
            {
                return false;
            }
        }

        public override string ToString()
        {
            // Unknown parts print as -1, so Factory(7) gives "-1.-1.7".
            return string.Format("{0}.{1}.{2}", Major, Minor, SoftwareNumber);
        }

        public int CompareTo(IVersion other)
        {
            // Returns -1 when this is newer or other is null, 0 when major and minor match, and 1
            // when other is newer; 2.1 compared with 2.3 gives 1.
            if (other == null)
                return -1;

            if (this.Major > other.Major)
                return -1;

            if (this.Major == other.Major && this.Minor > other.Minor)
                return -1;

            if (this.Major == other.Major && this.Minor == other.Minor)
                return 0;

            return 1;
        }
    }
}
