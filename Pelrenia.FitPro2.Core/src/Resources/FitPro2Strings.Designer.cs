using System.Globalization;
using System.Resources;

namespace Pelrenia.FitPro2.Core.Resources
{
    /// <summary>
    /// The strings of FitPro2Strings.resx.
    /// </summary>
    internal class FitPro2Strings
    {
        private static ResourceManager resourceManager;

        internal static ResourceManager ResourceManager =>
            resourceManager ?? (resourceManager = new ResourceManager("Pelrenia.FitPro2.Core.Resources.FitPro2Strings", typeof(FitPro2Strings).Assembly));

        internal static CultureInfo Culture { get; set; }

        internal static string drive_motor_error_description => ResourceManager.GetString("drive_motor_error_description", Culture);
    }
}
