using System.Reflection;

namespace Shire.Core.FitPro.Console
{
    /// <summary>
    /// The console details a user's equipment carries to and from the server: a plain copy of a
    /// console's info, which (unlike the console's own info object) serializes and deserializes.
    /// </summary>
    public class ConsoleInfoFromJson
    {
        public int ModelNumber { get; set; }
        public int PartNumber { get; set; }
        public int SoftwareVersion { get; set; }
        public int HardwareVersion { get; set; }
        public string FirmwareVersion { get; set; }
        public int SerialNumber { get; set; }
        public string Name { get; set; }
        public string BrainboardSerialNumber { get; set; }
        public int MasterLibraryVersion { get; set; }
        public int MasterLibraryBuild { get; set; }
        public double MaxKph { get; set; }
        public double MinKph { get; set; }
        public double MaxIncline { get; set; }
        public double MinIncline { get; set; }
        public double MaxResistanceLevel { get; set; }

        /// <summary>
        /// Copies the properties above, by name, from any console info (this assembly sees none of
        /// the console info interfaces); a property the source lacks stays at its default.
        /// </summary>
        public static ConsoleInfoFromJson ConsoleInfoToConsoleInfoJson(object consoleInfo)
        {
            if (consoleInfo == null)
                return null;

            var json = new ConsoleInfoFromJson();
            foreach (var property in typeof(ConsoleInfoFromJson).GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                var source = consoleInfo.GetType().GetProperty(property.Name, BindingFlags.Public | BindingFlags.Instance);
                if (source != null && source.PropertyType == property.PropertyType)
                    property.SetValue(json, source.GetValue(consoleInfo));
            }
            return json;
        }
    }
}
