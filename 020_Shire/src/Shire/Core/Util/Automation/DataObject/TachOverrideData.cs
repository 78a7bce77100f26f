/*
 * Holds a tach override flag with rpm, kph and interval values, without any validation.
 */
namespace Shire.Core.Util.Automation.DataObject
{
    public class TachOverrideData
    {
        public bool OverrideTach { get; set; }
        public int Rpms { get; set; }
        public int Kph { get; set; }
        public int TimeBetweenTachs { get; set; }
    }
}
