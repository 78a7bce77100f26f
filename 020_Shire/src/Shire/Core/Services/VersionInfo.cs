/*
 * Holds the app version text, build number and optional branch name given at construction.
 */
using System.Linq;

namespace Shire.Core.Services
{
    public class VersionInfo
    {
		public const string BranchIdKey = "com.fenrevio.wolf.branch";

        public string AppVersion { get; }

        public int BuildNumber { get; }

        public string Branch { get; } 

		/// <summary>
		/// Joins version and build with a dot; for example, "4.1" and 302 give "4.1.302".
		/// </summary>
		public string FullAppVersion
        {
            get { return string.Join(".", AppVersion, BuildNumber.ToString()); }
        }

        public VersionInfo(string appVersion, int buildNumber, string branch = null)
        {
            AppVersion = appVersion;
            BuildNumber = buildNumber;
            Branch = branch;
        }
    }
}
