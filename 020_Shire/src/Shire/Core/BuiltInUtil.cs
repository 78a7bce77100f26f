using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using fenreVio.Files;
using fenreVio.Logger;
using PCLStorage;

namespace Shire.Core
{
    /// <summary>
    /// Version checks for app updates and software-number checks for update folders. Every failure
    /// is logged and returns false rather than throwing.
    /// </summary>
    public static class BuiltInUtil
    {
        private const string RemoveInvalidVersionCharactersExpression = " ?\\(.*?\\)|([^0-9.])";

        private const string EnsureNETVersionCompatibleExpression = "^(?:[^\\d]*?)(?<VERSION>(\\d+\\.){0,3}\\d+)";

        private const string IgnoreVersion = "9.9.9.9999";

        /// <summary>
        /// Checks the version strings.
        /// https://stackoverflow.com/questions/14234609/compare-versions-in-c-sharp
        /// </summary>
        /// <returns><c>true</c>, if version strings was compared, <c>false</c> otherwise.</returns>
        /// <param name="currentVersion">Current version.</param>
        /// <param name="remoteVersion">Remote version.</param>
        public static bool CheckVersionStrings(string currentVersion, string remoteVersion)
        {
            try
            {
                // Either side equal to IgnoreVersion turns the check off, so no update is
                // reported.
                if (currentVersion == IgnoreVersion || remoteVersion == IgnoreVersion)
                {
                    Log.Info("UpdateCheck", $"Ignoreing update for app: CurrentVersion: {currentVersion} RemoteVersion: {remoteVersion}");
                    return false;
                }

                // Both strings are cleaned the same way so that suffixes do not make
                // System.Version throw. Example: "2.3.1 (45)" becomes "2.3.1".
                var cleansedCurrentVersion = CleanVersionString(currentVersion);
                var cleansedLatestVersion = CleanVersionString(remoteVersion);

                // A single number such as "5", or an empty cleaned string, makes the constructor
                // throw. The catch then reports no update.
                var localVer = new Version(cleansedCurrentVersion);
                var latestVer = new Version(cleansedLatestVersion);

                // True only when the remote version is strictly newer. Equal versions give false.
                return localVer < latestVer;
            }
            catch (Exception ex)
            {
                Log.Error("UpdateCheck", $"Could not compare versions: {ex.Message}", ex);
                return false;
            }
        }

        private static string CleanVersionString(string version)
        {
            var regex = new Regex(RemoveInvalidVersionCharactersExpression);
            var match = regex.Replace(version, string.Empty);

            regex = new Regex(EnsureNETVersionCompatibleExpression);
            string extractedVersion = regex.Match(match).Groups["VERSION"].ToString();

            return extractedVersion;
        }
            
        /// <summary>
        /// Determines whether this instance is valid software number the specified softwareNumbers softwareNumber updateFolder.
        /// </summary>
        /// <returns><c>true</c> if this instance is valid software number the specified softwareNumbers softwareNumber updateFolder; otherwise, <c>false</c>.</returns>
        /// <param name="softwareNumbers">Software numbers.</param>
        /// <param name="softwareNumber">Software number.</param>
        /// <param name="updateFolder">Update folder.</param>
        public static bool IsValidSoftwareNumber(IFolder updateFolder, List<int> softwareNumbers, int softwareNumber)
        {
            // Both checks must pass. The folder check runs first, so a folder mismatch skips the
            // list check and its log line.
            return PerformSoftwareNumberCheckOnUpdateFolder(updateFolder, softwareNumber) && IsValidSoftwareNumberInList(softwareNumbers, softwareNumber);
        }

        /// <summary>
        /// Determines whether this instance is valid software number in list the specified softwareNumbers softwareNumber.
        /// SoftwareNumber List is the updatexml/SoftwareNumbers element content
        /// </summary>
        /// <returns><c>true</c> if this instance is valid software number in list the specified softwareNumbers softwareNumber; otherwise, <c>false</c>.</returns>
        /// <param name="SoftwareNumbers">Software number list.</param>
        /// <param name="SoftwareNumber">Software number.</param>
        public static bool IsValidSoftwareNumberInList(List<int> softwareNumbers, int softwareNumber)
        {
            Log.Info("UpdateCheck", $"Checking if SoftwareNumbers contains {softwareNumber}");
            // A null list counts as valid. Only a list that is present can reject a number.
            return softwareNumbers?.Contains(softwareNumber) ?? true;
        }


        /// <summary>
        /// Returns true if software number found in update folder name.
        /// </summary>
        /// <param name="softwareNumber"></param>
        /// <returns></returns>
        private static bool PerformSoftwareNumberCheckOnUpdateFolder(IFolder updateFolder, int softwareNumber)
        {
            Log.Info("UpdateCheck", $"Checking if update folder name contains {softwareNumber}");
            try
            {
                // Takes the text after the last underscore, or the whole name if there is none. A
                // name ending in an underscore, or a non-numeric suffix, makes Convert.ToInt32
                // throw, and the check returns false.
                var updateFolderSoftwareNumber = updateFolder.Name.Substring(updateFolder.Name.LastIndexOf('_') + 1);
                Log.Info("UpdateCheck", "Software number from update folder: " + updateFolderSoftwareNumber);
                return softwareNumber == Convert.ToInt32(updateFolderSoftwareNumber);
            }
            catch (Exception ex)
            {
                Log.Error("UpdateCheck", "Error finding software number from update folder: " + ex.Message);
                return false;
            }
        }
    }
}
