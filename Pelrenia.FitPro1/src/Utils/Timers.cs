/*
 * Shared static AverageTimer instances, one each for reads, value sends and firmware updates,
 * created when the class is first used.
 */
namespace Pelrenia.FitPro1.Utils
{
    public class Timers
    {
        public static readonly AverageTimer ReadTimer = new AverageTimer("ReadTimer", 100);
        public static readonly AverageTimer SendValueTimer = new AverageTimer("SendValueTimer", 25);
        public static readonly AverageTimer UpdateFirmwareTimer = new AverageTimer("UpdateFirmwareTimer", 1);
    }
}
