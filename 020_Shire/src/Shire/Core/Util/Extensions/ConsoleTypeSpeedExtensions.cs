using Pelrenia.Core;

namespace Shire.Core.Util.Extensions
{
    public static class ConsoleTypeSpeedExtensions
    {
        /// <summary>
        /// A typical workout pace on this kind of machine, in kph (metric) or mph, used to estimate
        /// the distance of a timed workout or the pace of a drawn map.
        /// </summary>
        public static double EstimateWorkoutSpeed(this ConsoleType type, bool isMetric)
        {
            double kph;
            if (type.IsBike())
                kph = 24.0;
            else if (type.IsRower())
                kph = 10.0;
            else if (type.IsAerobicMachine())
                kph = 9.5;
            else
                kph = 8.0;
            return isMetric ? kph : kph / 1.609344;
        }
    }
}
