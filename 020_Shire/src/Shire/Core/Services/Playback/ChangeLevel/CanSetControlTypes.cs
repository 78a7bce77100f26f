/*
 * Answers, for a metric or a console bit field, whether the console accepts a set command for it,
 * using four flags fixed at construction. Both overloads map the same four cases onto the same
 * four flags, and anything else is false.
 */
using static Shire.Core.FitPro.Console.MetricChange;
using Pelrenia.FitPro1.Bits;

namespace Shire.Core.Services.Playback.ChangeLevel
{
    /// <summary>
    /// Which of the four scalable controls (speed, gear, resistance, incline) the console lets the
    /// app set; any other metric or field counts as not settable.
    /// </summary>
    public class CanSetControlTypes
    {
        private readonly bool canSetKph;
        private readonly bool canSetGear;
        private readonly bool canSetResistance;
        private readonly bool canSetIncline;

        public CanSetControlTypes(bool canSetKph, bool canSetGear, bool canSetResistance, bool canSetIncline)
        {
            this.canSetKph = canSetKph;
            this.canSetGear = canSetGear;
            this.canSetResistance = canSetResistance;
            this.canSetIncline = canSetIncline;
        }

        /// <summary>
        /// Grade maps to the incline flag. Example: new CanSetControlTypes(true, false, false,
        /// true).CanSet(MetricType.Grade) is true, and any metric outside the four cases falls
        /// through to false.
        /// </summary>
        public bool CanSet(MetricType metricType)
        {
            switch (metricType)
            {
                case MetricType.Kph:
                    return canSetKph;
                case MetricType.Gear:
                    return canSetGear;
                case MetricType.Resistance:
                    return canSetResistance;
                case MetricType.Grade:
                    return canSetIncline;
            }

            return false;
        }

        /// <summary>
        /// Mirrors the MetricType overload for bit fields; when a flag is added, both switches need
        /// the new case.
        /// </summary>
        public bool CanSet(BitField bitField)
        {
            switch (bitField)
            {
                case BitField.Kph:
                    return canSetKph;
                case BitField.Gear:
                    return canSetGear;
                case BitField.Resistance:
                    return canSetResistance;
                case BitField.Grade:
                    return canSetIncline;
            }

            return false;
        }
    }
}
