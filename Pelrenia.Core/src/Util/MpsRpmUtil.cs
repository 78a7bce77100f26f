using System;
using Pelrenia.Core.Console;

namespace Pelrenia.Core.Util
{
    /// <summary>
    /// The console's cadence-to-speed conversion: the wheel turns cadence times load, where the load is the gear on
    /// consoles that set gears and the resistance level on the others, never below the console's lowest level
    /// (nor 1). kph = rpm * load * 0.06, capped at the console's top speed when it has one. Example: 50 rpm at
    /// load 10 gives 30 kph, 8.33 m/s.
    /// </summary>
    public static class MpsRpmUtil
    {
        private const double KphPerRpmLoad = 0.06;

        public static double RpmToMps(IConsoleInfo consoleInfo, double rpm, double level)
        {
            var lowest = consoleInfo == null ? 1 : consoleInfo.CanSetGear ? consoleInfo.MinGear : consoleInfo.MinResistanceLevel;
            var load = Math.Max(level, Math.Max(lowest, 1));
            var kph = rpm * load * KphPerRpmLoad;
            if (consoleInfo != null && consoleInfo.MaxKph > 0)
            {
                kph = Math.Min(kph, consoleInfo.MaxKph);
            }
            return kph / 3.6;
        }
    }
}
